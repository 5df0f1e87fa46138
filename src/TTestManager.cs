/*
 * Runs a one-sample t-test from the UI. assesHypothesis reads the sample bin, computes t = (sample
 * mean - hypothesised mean) / (s/√n) with n - 1 degrees of freedom, and gets a one- or two-tailed
 * p-value from MathX.Student. It then shows t and p, compares p with the slider's significance
 * level, and passes the verdict to the results translator. getCriticalTValues sets numTails from
 * the dropdown and narrows the significance slider's range, so it must run before assesHypothesis
 * for a one-tailed test; numTails defaults to 2. setHypText refreshes the hypothesis labels and is
 * the only place in this class that enables the slider and run button. While enabled, the
 * component listens for "ResetTTest" to restore placeholder labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TTestManager : MonoBehaviour
{
    public OSTTSampleBin targetSampleBin;
    public WMG_Series _sampleSeries;

    [SerializeField]
    private OSTTResultsTranslator _resultsTranslator;
    [SerializeField]
    private OSTTTDistributionGenerator _tDistributionGenerator;
    [SerializeField]
    private CriticalTValueFinder _criticalTValueFinder;
    [SerializeField]
    private PValueManager _pValueManager;
    [SerializeField]
    private Dropdown _equalityDropdown;
    [SerializeField]
    private TextMeshProUGUI _nullHypMeanText;
    [SerializeField]
    private TextMeshProUGUI _alternativeHypMeanText;
    [SerializeField]
    private Slider _significanceLevelSlider;
    [SerializeField]
    private Button _runTTestButton;

    [SerializeField]
    private TextMeshProUGUI _tScoreText;
    [SerializeField]
    private TextMeshProUGUI _pValueText;

    private float _significanceLevel;
    private float _sampleMean;
    private float _populationMean;
    private float _standardDevOfSample;
    private int _sampleSize;
    private float _degreesOfFreedom;

    private float _tScore;
    private string equalitySign = string.Empty;

    [SerializeField]
    private int numTails = 2;

    /// <summary>
    /// Stays -1 until assesHypothesis computes a value, and is reset to -1 at the start of each
    /// run.
    /// </summary>
    private double _pValue = -1;

    public double PValue
    {
        get { return _pValue; }
    }

    public double TScore
    {
        get { return _tScore; }
    }
    

    private void OnEnable()
    {
        OSTTEventManager.StartListening("ResetTTest", resetHypText);
    }

    private void OnDisable()
    {
        OSTTEventManager.StopListening("ResetTTest", resetHypText);
    }

    private float getTScore(float sampleMean, float popMean, float sDev, int sampleSize)
    {
        // Worked example: mean 52, hypothesised mean 50, s 4, n 16 gives 2 / (4/4) = 2.
        return ((sampleMean - popMean) / (sDev / Mathf.Sqrt(sampleSize)));
    }

    public void assesHypothesis()
    {
        // The sign is the dropdown option's display text, later compared with "<" and "!=".
        equalitySign = _equalityDropdown.options[_equalityDropdown.value].text;
        _significanceLevel = _significanceLevelSlider.value;
        _sampleMean = targetSampleBin.meanLineManager.realMean;
        _populationMean = targetSampleBin.popMeanSlider.value;
        _standardDevOfSample = targetSampleBin.standardDeviation;
        _sampleSize = targetSampleBin.sample.Count;
        _tScore = getTScore(_sampleMean, _populationMean, _standardDevOfSample, _sampleSize);
        _degreesOfFreedom = _sampleSize - 1;

        // If numTails is neither 1 nor 2, neither branch runs and the p-value stays -1.
        _pValue = -1;
        if (numTails == 1)
        {
            // The one-tailed p-value is the area beyond t on the side of the sign: half of the value
            // returned for two tails when t lies on that side, one minus that half when it does not.
            _pValue = MathX.Student(_tScore, _degreesOfFreedom) / 2;
            // With t = 2 and ">", the test is false == true, so the half is kept; with "<" both
            // sides are true and the result becomes one minus the half.
            _pValue = (equalitySign == "<") == (_tScore > 0) ? 1 - _pValue : _pValue;
        }
        else if (numTails == 2)
        {
            _pValue = MathX.Student(_tScore, _degreesOfFreedom);
        }
        
        // Any numTails other than 2 uses the one-tailed display together with the sign.
        if (numTails == 2)
        {
            _pValueManager.showPValue2Tail(_tScore);
        }
        else
        {
            _pValueManager.showPValue1Tail(_tScore, equalitySign);
        }

        // t is rounded to two decimals and p to five: 0.0123456 displays as 0.01235.
        _tScoreText.text = "T-Score: " + Mathf.Round(_tScore * 100)/100;
        _pValueText.text = "P-Value: " + Mathf.Round((float)_pValue * 100000)/100000;

        // The comparison is strict, so a p-value equal to the significance level counts as not
        // significant.
        if (_pValue < _significanceLevel)
        {
            _resultsTranslator.getResultsData(true);
        }
        else
        {
            _resultsTranslator.getResultsData(false);
        }
        _resultsTranslator.showResultsPanel();
    }

    public void getCriticalTValues()
    {
        // This local hides the field, so the field assesHypothesis later overwrites is not touched
        // here.
        string equalitySign = _equalityDropdown.options[_equalityDropdown.value].text;
        _degreesOfFreedom = targetSampleBin.sample.Count - 1;

        // "!=" selects two tails with a slider range of 0.001–0.1; any other sign selects one tail
        // with a range of 0.005–0.05.
        if (equalitySign == "!=")
        {
            numTails = 2;
            _significanceLevelSlider.minValue = 0.001f;
            _significanceLevelSlider.maxValue = 0.1f;
            // Degrees of freedom are passed as an int: a sample of 20 gives 19.
            _criticalTValueFinder.showCriticalValue2Tail((int)_degreesOfFreedom, _significanceLevelSlider.value);
        }
        else
        {
            numTails = 1;
            _significanceLevelSlider.minValue = 0.005f;
            _significanceLevelSlider.maxValue = 0.05f;
            _criticalTValueFinder.showCriticalValue1Tail((int)_degreesOfFreedom, _significanceLevelSlider.value, equalitySign);
        }

    }

    public void setHypText()
    {
        // The hypothesised mean is rounded to two decimals, so 49.876 shows as 49.88 on both
        // labels.
        string nullHypMeanText = (Mathf.Round(targetSampleBin.popMeanSlider.value * 100) / 100).ToString();
        _nullHypMeanText.text = "= " + nullHypMeanText;
        _alternativeHypMeanText.text = _equalityDropdown.options[_equalityDropdown.value].text + " " + nullHypMeanText;
        setHypothesisFieldsInteractable();
    }

    /// <summary>
    /// Restores placeholder labels only; it does not disable the slider or run button.
    /// </summary>
    private void resetHypText()
    {
        _nullHypMeanText.text = "=";
        _alternativeHypMeanText.text = "!=";
    }

    private void setHypothesisFieldsInteractable()
    {
        _significanceLevelSlider.interactable = true;
        _runTTestButton.interactable = true;
    }

    public void matchAlternativeHypMeanText()
    {
        setHypText();
    }

    public void clearSupplementalGraphs()
    {
        // Sent through OSTTEventManager, so any listener registered there for that name reacts.
        OSTTEventManager.TriggerEvent("ClearSupplementalGraphs");
    }
    
}
