using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CLTTooltipPanel : TooltipPanel
{
    //NOTE, tooltips are inheriting from his class.  If you turn these on or off in the future you could cut off inheritance
    [SerializeField]
    private Toggle _firstDistributionToggle;/////

    /// <summary>
    /// Ties tooltip startup to the CLT event bus rather than the dice one.
    /// </summary>
    public override void OnEnable()
    {
        CLTEventManager.StartListening("StartTooltips", initTooltipPanel);
    }

    public override void OnDisable()
    {
        CLTEventManager.StopListening("StartTooltips", initTooltipPanel);
    }

}
