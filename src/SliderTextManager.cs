/*
 * Writes a slider's value into a main label and an optional popup label, rounded to numDecimals
 * places and followed by "%" when _isPercentage is set. setText runs on enable. Start stores the
 * starting value, rounded to a whole number, in origValue so Clear can return the slider to it.
 */
using UnityEngine;
using TMPro;

public class SliderTextManager : MonoBehaviour
{
    [SerializeField] UnityEngine.UI.Slider _slider;
    [SerializeField] TextMeshProUGUI _text;
    [SerializeField] TextMeshProUGUI _popupText;

    [SerializeField] float origValue;
    [SerializeField] bool _isPercentage;
    
    public virtual void OnEnable()
    {
        setText();
    }
    public virtual void OnDisable()
    {
            
    }

    [SerializeField] int numDecimals;
    float roundTo = 1;

    void Start()
    {
        origValue = Mathf.Round( _slider.value );
    }
    
    public void setText()
    {
        roundTo = Mathf.Pow( 10, numDecimals );
        // E.g. numDecimals 2 gives roundTo 100, so 3.14159 becomes Round(314.159) / 100 = 3.14;
        // numDecimals 0 rounds to whole numbers.
        float newValue = Mathf.Round( _slider.value * roundTo ) / roundTo;
        if ( _isPercentage )
        {
            _text.text = newValue.ToString() + "%";
            if ( _popupText )
                _popupText.text = newValue.ToString() + "%";
        }
        else
        {
            _text.text = newValue.ToString();
            if ( _popupText )
                _popupText.text = newValue.ToString();
        }
    }

    public void matchPopupText()
    {

    }

    public void Clear()
    {
        _slider.value = origValue;
    }
}
