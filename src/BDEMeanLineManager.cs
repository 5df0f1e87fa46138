/*
 * Keeps the mean line and its label for one bar graph. Each "GetPopulationMean" event clears the
 * mean graph and reruns the base calculation only while the toggle is on, and this class supplies
 * its own weighted mean. The toggle fades the label in or out over 0.1 s. Each toggle change is
 * written to the data log with its old and new state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BDEMeanLineManager : MeanLineManager
{
    bool initialMeanSymbolPosSet;
    [SerializeField] private Toggle _meanToggle;
    Color meanTextHiddenColor;
    [SerializeField] private Color meanTextOrigColor;
    [SerializeField] private SimDirector simDirector;

    public override void OnEnable()
    {        
        BDEEventManager.StartListening("GetPopulationMean", getPopulationMean);
        // The inspector colour is replaced by the text's current colour (unless the text is already
        // hidden, as on a re-enable with the toggle off), and the text starts hidden until the toggle
        // shows it.
        if (meanText.color.a > 0) meanTextOrigColor = meanText.color;
        meanText.color = Color.clear;
    }

    public override void OnDisable()
    {
        BDEEventManager.StopListening("GetPopulationMean", getPopulationMean);
    }

    /// <summary>
    /// The mean graph is cleared on every event, so with the toggle off it stays empty until the
    /// toggle is turned on again.
    /// </summary>
    public override void getPopulationMean()
    {
        resetGraph(_targetMeanGraph, _targetMeanSeries);

        if (_meanToggle.isOn)
        {
            base.getPopulationMean();
        }
    }

    /// <summary>
    /// Each bar's x is weighted by its height y. Example: bars (2,1) and (4,3) give weight 4 and
    /// weighted sum 2 + 12 = 14, so the mean is 3.5 and the value returned is 2.5. With every y at
    /// 0 the division is 0/0, which gives NaN, so the line is hidden, the mean becomes 0 and -1 is
    /// returned.
    /// </summary>
    public override float getGraphMean()
    {
        _sumOfWeightedValues = 0;
        _sumOfWeights = 0;

        for (int i = 0; i < _targetSeries.pointValues.Count; i++)
        {
            _sumOfWeights += _targetSeries.pointValues[i].y;
            _sumOfWeightedValues += (_targetSeries.pointValues[i].x * _targetSeries.pointValues[i].y);
        }

        _weightedMean = _sumOfWeightedValues / _sumOfWeights;
        if (!float.IsNaN(_weightedMean))
        {
            _hidingMeanLine = false;
        }
        else
        {
            _hidingMeanLine = true;
            _weightedMean = 0;
        }
        StartCoroutine(setMeanLine());
        _weightedMean = _weightedMean - 1;

        return _weightedMean;
    }

    public void toggleMeanLineAndSymbols()
    {
        if (_meanToggle.isOn)
        {
            LeanTween.value(meanText.gameObject, meanText.color, meanTextOrigColor, 0.1f).setOnUpdate((Color _c) =>
            {
                meanText.color = _c;
            });
            getPopulationMean();
        }
        else
        {
            LeanTween.value(meanText.gameObject, meanText.color, Color.clear, 0.1f).setOnUpdate((Color _c) =>
            {
                meanText.color = _c;
            });
            // The flag is set before hideMeanLines runs, so the base class sees the line as
            // hidden.
            _hidingMeanLine = true;
            hideMeanLines();
        }
    }

    public override void setMeanText()
    {
        // Two decimals: 2.347 becomes 234.7, rounds to 235 and shows as 2.35.
        float roundedMean = (Mathf.Round(_weightedMean * 100f) / 100f);
        meanText.text = roundedMean.ToString();
    }

    public void toggleMeanBtn()
    {
        if (_meanToggle.isOn)
        {
            GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, simDirector.gsWriter, "toggle_mean", "off", "on");
        }
        else
        {
            GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, simDirector.gsWriter, "toggle_mean", "on", "off");
        }
    }
}
