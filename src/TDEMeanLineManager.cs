using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mean line that draws only while the mean toggle is on, with mean text hidden until it is turned
/// on.
/// </summary>
public class TDEMeanLineManager : MeanLineManager
{
    private bool initialMeanSymbolPosSet = false;

    [SerializeField] Toggle _meanToggle;

    Color meanTextHiddenColor = Color.clear;
    [SerializeField] Color meanTextOrigColor = Color.clear;

    public override void OnEnable()
    {
        TDEEventManager.StartListening("GetPopulationMean", getPopulationMean);
        // Stores the inspector colour before hiding the text, so it can fade back later; a text
        // already hidden (a re-enable with the toggle off) keeps the colour stored before.
        if (meanText.color.a > 0) meanTextOrigColor = meanText.color;
        meanText.color = Color.clear;
    }

    public override void OnDisable()
    {
        TDEEventManager.StopListening("GetPopulationMean", getPopulationMean);
    }

    public override void getPopulationMean()
    {
        // The graph is reset each time, so a toggle set to off leaves it empty.
        resetGraph(_targetMeanGraph, _targetMeanSeries);

        if (_meanToggle.isOn)
            base.getPopulationMean();
    }

    public override float getGraphMean()
    {
        // The line stands at the point index; the mean is then mapped onto the x axis, as in
        // NDEMeanLineManager. The t points run 0..numGroups (one more than the groups), hence Count - 1.
        _weightedMean = base.getGraphMean().Remap(0, _targetSeries.pointValues.Count - 1, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);
        return _weightedMean;
    }

    public void toggleMeanLineAndSymbols()
    {
        if (_meanToggle.isOn)
        {
            LeanTween.value(meanText.gameObject, meanText.color, meanTextOrigColor, 0.1f).setOnUpdate((Color _c) => { meanText.color = _c; });
            getPopulationMean();
        }
        else
        {
            LeanTween.value(meanText.gameObject, meanText.color, meanTextHiddenColor, 0.1f).setOnUpdate((Color _c) => { meanText.color = _c; });
            // Hides the line without recalculating the mean.
            _hidingMeanLine = true;
            StartCoroutine(setMeanLine());
        }
    }
}
