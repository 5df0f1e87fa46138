/*
 * One legend row whose show and hide only change CanvasGroup alpha, so a hidden row keeps its
 * place in the layout; text and swatch color are set separately.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PieGraphLegendEntry : MonoBehaviour 
{
    [SerializeField] CanvasGroup _canvasGroup;
    [SerializeField] TextMeshProUGUI _entryText;
    [SerializeField] Image _colorSwab;

    public void show()
    {
        _canvasGroup.alpha = 1;
    }

    public void hide()
    {
        _canvasGroup.alpha = 0;
    }

    public void setEntryText(string text)
    {
        _entryText.text = text;
    }

    public void setEntryColor(Color color)
    {
        _colorSwab.color = color;
    }

}
