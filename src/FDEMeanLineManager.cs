using UnityEngine;
using UnityEngine.UI;
using DWMaths;

/// <summary>
/// Mean line manager for the F distribution tool; the mean text and line only show while the mean
/// toggle is on.
/// </summary>
public class FDEMeanLineManager: MeanLineManager
{
    bool initialMeanSymbolPosSet;
    
        [SerializeField] Toggle _meanToggle;

        Color meanTextHiddenColor;
        [SerializeField] Color meanTextOrigColor;


        // _________________ gameScribe 


        [SerializeField] SimDirector _simDirector;
   
    public override void OnEnable()
    {
        // Fired by the distribution generator after each regeneration, so the mean follows the
        // slider values.
        FDEEventManager.StartListening("GetPopulationMean", getPopulationMean);

        // Keeps the inspector colour so the toggle can fade back to it (unless the text is already
        // hidden, as on a re-enable with the toggle off), then hides the text until the toggle is
        // first turned on.
        if (meanText.color.a > 0) meanTextOrigColor = meanText.color;
        meanText.color = Color.clear;
    }

    public override void OnDisable()
    {
        FDEEventManager.StopListening("GetPopulationMean", getPopulationMean);
    }
    
    public override void getPopulationMean()
    {
        // The graph is cleared first so a stale mean line never stays when the toggle is off.
        resetGraph(_targetMeanGraph, _targetMeanSeries);
        
        if(_meanToggle.isOn)
                {
                    base.getPopulationMean();
                }
    }

        public override float getGraphMean()
    {
        // The line stands at the point index; the mean is then mapped onto the x axis, as in NDEMeanLineManager.
        _weightedMean = base.getGraphMean().Remap(0, _targetSeries.pointValues.Count, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);
        return _weightedMean;
    }

        public override void setMeanText()
    {
        // Rounds to one decimal place, e.g. 2.347 becomes 23.47, then 23, then 2.3.
        float roundedMean = Mathf.Round(_weightedMean * 10f) / 10f;
        meanText.text = roundedMean.ToString();
    }
    
        public void toggleMeanLineAndSymbols()
    {
        if(_meanToggle.isOn)
        {
            // Fades the text in over 0.1 seconds before recomputing the mean line.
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


            // Flag read by the base coroutine so it hides the line instead of drawing it.
            _hidingMeanLine = true;
                StartCoroutine(setMeanLine());
        }
    }
        
        /// <summary>
        /// Logs the toggle change with old and new values; it reads the toggle's state after the
        /// change, so isOn true logs "off" to "on".
        /// </summary>
        public void gsToggleMean()
        {
            if (_meanToggle.isOn) {
                GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, _simDirector.gsWriter, "toggle_mean", "off", "on");
            } else {
                GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, _simDirector.gsWriter, "toggle_mean", "on", "off");
            }
        }
}
