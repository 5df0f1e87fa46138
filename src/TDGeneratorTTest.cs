using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;

public class TDGeneratorTTest : TDistributionGenerator
{
    public TTestSampleMeanLineManager _tTestSampleMeanLineManager;
    public WMG_Axis_Graph _pValueGraph;
    public WMG_Series _pValueSeries;
    [SerializeField] TextMeshProUGUI _degreesOfFreedomText;
    bool _isFirstTime = true;

    /// <summary>
    /// Axis labels stay hidden until a distribution is generated, which turns them back on.
    /// </summary>
    public override void Start()
    {
        _targetGraph.yAxis.hideLabels = true;
        _targetGraph.xAxis.hideLabels = true;
    }

    public override void generateTDistribution()
    {
        setGraphGroups(_targetGraph, _targetSeries, numGroups);
        StartCoroutine(getLabels());
        StartCoroutine(setLabels(skipInterval));
        _targetGraph.yAxis.hideLabels = false;
        _targetGraph.xAxis.hideLabels = false;

        // erase existing settings
        distributionPVs.Clear();

        // Degrees of freedom is the sample size minus one, so a sample of 10 gives 9. A sample of
        // 1 gives 0, and the formula below then divides by zero.
        _degreesOfFreedom = _tTestSampleMeanLineManager.NSize - 1;

        // set text for how many degrees of freedom
        _degreesOfFreedomText.text = "Degrees of Freedom: " + _degreesOfFreedom.ToString();

        // calculate gamma values
        float numeratorGamma = (float)MathX.gamma((_degreesOfFreedom + 1) / 2);
        // Normalising constant of the t density, Γ((ν+1)/2) / (√(νπ)·Γ(ν/2)), computed once for
        // the whole curve.
        float denominatorGamma = Mathf.Sqrt(_degreesOfFreedom * Mathf.PI) * (float)MathX.gamma(_degreesOfFreedom / 2);
        float gammaValue = numeratorGamma / denominatorGamma;

        // loop through the points on the graph and generate a t-distribution
        float xValCount = 0;
        foreach (Vector2 point in _targetSeries.pointValues)
        {
            // add a point on the distribution
            float remapTValue = point.x.Remap(0, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);

            // Calculate the competed t-dstribution function
            float denominatorwithT = 1 + Mathf.Pow(remapTValue, 2) / _degreesOfFreedom;
            float exponent = (-1 * (_degreesOfFreedom + 1) / 2);
            float densityFactor = Mathf.Pow(denominatorwithT, exponent);
            float disValue = gammaValue * densityFactor;

            // Stores the point by index, not by t value, so it lines up with the group slots set
            // up above.
            distributionPVs.Add(new Vector2(xValCount, disValue));

            // increment the counter
            xValCount += 1;
        }

        // graph is changing shape concurrently -- so run this once more to catch the graph's shape change
        if (_isFirstTime == true)
        {
            // Runs only once. The graph resizes after the groups are set, so the curve is rebuilt
            // a moment later against the new point list.
            StartCoroutine(setListAgain());
        }

        // set the list with the t distribution values
        _targetSeries.pointValues.SetList(distributionPVs);
    }

    /// <summary>
    /// Clears the flag before waiting so the second pass cannot schedule a third.
    /// </summary>
    IEnumerator setListAgain()
    {
        _isFirstTime = false;
        // needs to wait for a second for the graph to refresh
        yield return new WaitForSeconds(0.1f);
        generateTDistribution();
    }

    /// <summary>
    /// Evaluates the t density at one group index, using float halves so odd degrees of freedom
    /// keep their .5.
    /// </summary>
    float getTDensity(float x, int degFreedom)
    {
        float numeratorGamma = (float)MathX.gamma((degFreedom + 1) / 2f);
        float denominatorGamma = Mathf.Sqrt(degFreedom * Mathf.PI) * (float)MathX.gamma(degFreedom / 2f);
        float gammaValue = numeratorGamma / denominatorGamma;

        float remapTValue = x.Remap(0, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);

        // Calculate the competed t-dstribution function
        float denominatorwithT = 1 + Mathf.Pow(remapTValue, 2) / degFreedom;
        float exponent = -1f * ((degFreedom + 1) / 2f);
        float densityFactor = Mathf.Pow(denominatorwithT, exponent);
        float disValue = gammaValue * densityFactor;

        return disValue;
    }

}
