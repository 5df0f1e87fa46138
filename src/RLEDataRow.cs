/*
 * A table row that switches its label backgrounds and texts between original and highlight colors.
 * While enabled, turnOffHighlight is subscribed to "TurnOffHighlights", so one trigger resets
 * every active row at once. turnOnHighlight is called from outside, as RLLDraggableGraphPoint
 * does.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RLEDataRow : MonoBehaviour 
{
    [SerializeField] Color _labelOrigColor;
    [SerializeField] Color _labelHighlightColor;
    [SerializeField] Color _textOrigColor;
    [SerializeField] Color _textHighlightColor;
    [SerializeField] Image[] _labelBackgrounds;
    [SerializeField] TextMeshProUGUI[] _texts;

    void OnEnable()
    {
        RLEEventManager.StartListening("TurnOffHighlights", turnOffHighlight);
    }

    void OnDisable()
    {
        RLEEventManager.StopListening("TurnOffHighlights", turnOffHighlight);
    }

    public void turnOnHighlight()
    {
        highlightBackgrounds();
        highlightText();
    }

    public void turnOffHighlight()
    {
        unhighlightBackgrounds();
        unhighlightText();
    }

    void highlightBackgrounds()
    {
        for (int i = 0; i < _labelBackgrounds.Length; i++)
        {
            _labelBackgrounds[i].color = _labelHighlightColor;
        }
    }

    void highlightText()
    {
        // The loop is bounded by _labelBackgrounds.Length. _texts must be at least that long, and
        // any extra texts are never recolored; the same holds in unhighlightText.
        for (int i = 0; i < _labelBackgrounds.Length; i++)
        {
            _texts[i].color = _textHighlightColor;
        }
    }

    void unhighlightBackgrounds()
    {
        for (int i = 0; i < _labelBackgrounds.Length; i++)
        {
            
            _labelBackgrounds[i].color = _labelOrigColor;
        }
    }

    void unhighlightText()
    {
        for (int i = 0; i < _labelBackgrounds.Length; i++)
        {
            _texts[i].color = _textOrigColor;
        }
    }
    
}
