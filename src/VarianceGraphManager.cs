/*
 * Fills three copies of a target histogram with only the bars within 1, 2 and 3 standard
 * deviations of the mean from _nDGeneratorNDisExp. It also hides or shows the target series'
 * points through a toggle. setAllVarianceGraphs runs when "SetAllVarianceGraphs" fires on
 * NDEEventManager, subscribed only while this component is enabled. Each graph is first reset to
 * the target's groups and x values with zero heights. When the standard deviation toggle is on,
 * setVariance then copies target heights into the bars whose x lies in range. toggleStDev logs
 * each flip through GameScribe with the old and new state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VarianceGraphManager : SupplementalGraph
{
    [SerializeField] private Toggle _standardDeviationToggle;
    [SerializeField] private int z; // Standard deviation multiplier
    // Standard Deviation Graph
    [SerializeField] private WMG_Axis_Graph _1SDGraph;
    [SerializeField] private WMG_Series _1SDSeries;
    [SerializeField] private WMG_Axis_Graph _2SDGraph;
    [SerializeField] private WMG_Series _2SDSeries;
    [SerializeField] private WMG_Axis_Graph _3SDGraph;
    [SerializeField] private WMG_Series _3SDSeries;
    [SerializeField] private NDGeneratorNDisExp _nDGeneratorNDisExp;
    [SerializeField] private SimDirector simDirector;

    /// <summary>
    /// Point colour saved when the target points are cleared; only setTargetGraphVisible reads it
    /// back.
    /// </summary>
    private Color _tsOrigColor;

    private void OnEnable()
    {
        NDEEventManager.StartListening("SetAllVarianceGraphs", setAllVarianceGraphs);
    }

    private void OnDisable()
    {
        NDEEventManager.StopListening("SetAllVarianceGraphs", setAllVarianceGraphs);
    }

    public void setAllVarianceGraphs()
    {
        if (_standardDeviationToggle.isOn)
        {
            // Graph 1: Mean, StandardDeviation, Z=1
            resetGraph(_1SDGraph, _1SDSeries);
            // Each graph is reset before filling, so bars from an earlier mean or deviation do not
            // remain.
            setVariance(_1SDSeries, 1);

            // Graph 2: Mean, StandardDeviation, Z=2
            resetGraph(_2SDGraph, _2SDSeries);
            setVariance(_2SDSeries, 2);

            // Graph 3: Mean, StandardDeviation, Z=3
            resetGraph(_3SDGraph, _3SDSeries);
            setVariance(_3SDSeries, 3);
        }
        else
        {
            // With the toggle off, all three graphs are left with zero-height bars.
            resetGraph(_1SDGraph, _1SDSeries);
            resetGraph(_2SDGraph, _2SDSeries);
            resetGraph(_3SDGraph, _3SDSeries);
        }
    }

    public void toggleStDev()
    {
        // When the toggle reads on, the target's points are made transparent and the log records
        // off to on; the else branch does the reverse.
        if (_standardDeviationToggle.isOn)
        {
            setTargetGraphInvisible();
            GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, simDirector.gsWriter,
                "toggle_stDev", "off", "on");
        }
        else
        {
            setTargetGraphVisible();
            GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, simDirector.gsWriter,
               "toggle_stDev", "on", "off");
        }
    }

    private void setTargetGraphInvisible()
    {
        // The colour is saved on every call, so the one restored is whatever was current at the
        // last hide.
        _tsOrigColor = _targetSeries.pointColor;
        _targetSeries.pointColor = Color.clear;
    }

    private void setTargetGraphVisible()
    {
        _targetSeries.pointColor = _tsOrigColor;
    }

    /// <summary>
    /// Graphs the value of the standard deviation based on the z variable.
    /// </summary>
    /// <param name="varianceSeries"></param> Variance graph series.
    /// <param name="z"></param> Z multiplier of standard deviation.
    private void setVariance(WMG_Series varianceSeries, int z)
    {
        // Floor and ceiling of Mean + StandardDeviation
        int _floor = Mathf.FloorToInt(_nDGeneratorNDisExp.Mean - (_nDGeneratorNDisExp.StandardDeviation * z));
        // Example: mean 50, deviation 10, z 2 gives floor 30 and ceiling 70. The loop then covers
        // x 30 to 70.
        int _ceiling = Mathf.CeilToInt(_nDGeneratorNDisExp.Mean + (_nDGeneratorNDisExp.StandardDeviation * z));

        // Highlight z standard deviations counting the x values
        for (int i = _floor; i <= _ceiling; i++)
        {
            float _pointPosition = i;

            _pointPosition = _pointPosition.Remap(_targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue, 0, _targetSeries.pointValues.Count);

            // Positions below 0, or at or above Count minus 0.5, are skipped, so rounding keeps
            // the index within 0 to Count minus 1. Example: with 50 points, 49.4 rounds to 49,
            // while 49.5 is dropped.
            if (_pointPosition >= 0 && _pointPosition < _targetSeries.pointValues.Count - 0.5f)
            {
                int _index = Mathf.RoundToInt(_pointPosition);

                // Bars outside the range keep the zero height set by resetGraph.
                varianceSeries.pointValues[_index] = _targetSeries.pointValues[_index];
            }
        }
    }

    public override void resetGraph(WMG_Axis_Graph thisGraph, WMG_Series thisSeries)
    {
        matchGraphMaxAxisValues(thisGraph);

        List<string> thisGraphGroupList = new List<string>();
        List<Vector2> varianceSeriesPointValues = new List<Vector2>();

        // One label and one zero-height point per target group; the target series needs at least
        // as many points as the target graph has groups.
        for (int i = 0; i < _targetGraph.groups.Count; i++)
        {
            thisGraphGroupList.Add(_targetGraph.groups[i]);
            varianceSeriesPointValues.Add(new Vector2(_targetSeries.pointValues[i].x, 0));
        }

        thisGraph.groups.SetList(thisGraphGroupList);
        thisSeries.pointValues.SetList(varianceSeriesPointValues);
    }
}
