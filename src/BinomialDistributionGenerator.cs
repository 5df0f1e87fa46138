/*
 * Fills a graph series with binomial probabilities, using a trial count and a success probability
 * read from two sliders. Start waits one frame, then 0.2 seconds, before the first generation.
 * Each generation rebuilds the groups, writes P(X = k) or zero into every point, and then raises
 * the GetPopulationMean event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BradaLor;
using UnityEngine.UI;

public class BinomialDistributionGenerator : DistributionGenerator
{
    [SerializeField] private Slider _numberOfTrialsSlider;
    [SerializeField] private Slider _probOfSuccessSlider;
    private int _numberOfTrials;
    private float _probSuccess;

    public override void Start()
    {
        StartCoroutine(delayedStart());
    }

    /// <summary>
    /// Group i gets a label computed by Remap from i against the x-axis minimum and maximum, and a
    /// point (i, 0) whose x is later read as k.
    /// </summary>
    public override void setGraphGroups(WMG_Axis_Graph graph, WMG_Series series, int numGroups)
    {
        List<string> tmpGroupNames = new List<string>();
        List<Vector2> groupAndVal = new List<Vector2>();
        for (float i = 0f; i < numGroups; i++)
        {
            float extrapolatedIndex = ExtensionMethods.Remap(i, 0f, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);

            tmpGroupNames.Add(extrapolatedIndex.ToString());
            groupAndVal.Add(new Vector2(i, 0f));
        }
        graph.groups.SetList(tmpGroupNames);
        series.pointValues.SetList(groupAndVal);
    }

    public override void generateDistribution()
    {
        generateBinomialDistribution();
    }

    private void generateBinomialDistribution()
    {
        distributionPVs = new List<Vector2>();

        setGraphGroups(_targetGraph, _targetSeries, numGroups);

        // get labels
        StartCoroutine(getLabels());
        StartCoroutine(setLabels(skipInterval));

        // These fields are read inside getBinomialVal, so they must be set before the loop.
        _numberOfTrials = (int)_numberOfTrialsSlider.value;
        _probSuccess = _probOfSuccessSlider.value;
        int index = 0;
        foreach (Vector2 groupAndVal in _targetSeries.pointValues)
        {
            // Each point's x equals its index, so this keeps k at or below the trial count n;
            // later groups get zero.
            if (index <= _numberOfTrialsSlider.value)
            {
                decimal value = getBinomialVal((int)groupAndVal.x);

                distributionPVs.Add(new Vector2(index + 1, (float)value));
            }
            else
            {
                distributionPVs.Add(new Vector2(index + 1, 0));
            }

            index++;
        }
        _targetSeries.pointValues.SetList(distributionPVs);

        // Only listeners registered under this name run; with none, nothing happens.
        BDEEventManager.TriggerEvent("GetPopulationMean");

    }

    private decimal getBinomialVal(int k)
    {
        // Example: n = 4, p = 0.5, k = 2 gives 6 × 0.25 × 0.25 = 0.375.
        return (decimal)choose(_numberOfTrials, k) * (decimal)Mathf.Pow(_probSuccess, k) * (decimal)Mathf.Pow(1 - _probSuccess, _numberOfTrials - k);
    }

    private int choose(int n, int k)
    {
        double result = 1;
        // Running product of (n−k+i)/i, e.g. n = 4, k = 2: 1×3/1 = 3, then 3×4/2 = 6; k = 0 gives
        // 1.
        for (int i = 1; i <= k; i++)
        {
            result *= n - (k - i);
            result /= i;
        }
        return (int)result;
    }

    private void matchGraphMaxAxisValues(WMG_Axis_Graph graph)
    {
        graph.xAxis.AxisMaxValue = _targetGraph.xAxis.AxisMaxValue;
        graph.yAxis.AxisMaxValue = _targetGraph.yAxis.AxisMaxValue;
    }

    IEnumerator delayedStart()
    {
        yield return null; // wait a frame, otherwise starts too early
        // base.Start runs before the 0.2-second wait, so it precedes the first generation.
        base.Start();
        StartCoroutine(delayedGenerateDistribution());
    }

    IEnumerator delayedGenerateDistribution()
    {
        yield return new WaitForSeconds(0.2f);
        generateDistribution();
    }
}
