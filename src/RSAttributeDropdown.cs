/*
 * Reads the label of the selected dropdown option and logs the menu choice through GameScribe. It
 * then passes that same label to the sample group and the population bin, so both pie graphs show
 * the chosen attribute.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RSAttributeDropdown : MonoBehaviour
{
    [SerializeField] private Dropdown _attributeDropdown;
    [SerializeField] private RSSamplesGroup _rsSamplesGroup;
    [SerializeField] private RSPopulationBin _rsPopulationBin;
    [SerializeField] private SimDirector _simDirector;

    public void setPieGraphs()
    {
        // GUIDANCE - GSC - SELECT_MENU_ITEM
        GameScribe.Sheet.jotDown(GScode.SELECT_MENU_ITEM, _simDirector.gsWriter, this.gameObject.name, _attributeDropdown.options[_attributeDropdown.value].text);
        _rsSamplesGroup.setAllSamplePieGraphData(_attributeDropdown.options[_attributeDropdown.value].text);
        _rsPopulationBin.setPieGraphData(_attributeDropdown.options[_attributeDropdown.value].text);
    }

    private void setPieGraphLegends()
    { 
    }
}
