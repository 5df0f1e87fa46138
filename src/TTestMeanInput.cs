/*
 * Copies the raw text of the null-hypothesis input field into the alternative-hypothesis label
 * whenever matchAlternativeHypMeanText is called.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TTestMeanInput : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _alternativeHypeMeanText;
    [SerializeField]
    private InputField _nullHypMeanInputField;

    public void matchAlternativeHypMeanText()
    {
        _alternativeHypeMeanText.text = _nullHypMeanInputField.text;
    }
}
