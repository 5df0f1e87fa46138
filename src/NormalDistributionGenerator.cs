/*
 * Fills the target series with a normal density curve scaled by sample size. Start waits one frame
 * before running the base Start, then starts delayed generation after 0.2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NormalDistributionGenerator : DistributionGenerator {

    [SerializeField]
    protected float _sampleSize;
    [SerializeField]
    protected float _mean;
    [SerializeField]
    protected float _variance;

    //Not a SerField because it's generated.
    protected float _standardDeviation;

    public float SampleSize { get { return _sampleSize; } }
    public float Mean { get { return _mean; } }
    public float Variance { get { return _variance; } }
    public float StandardDeviation { get { return _standardDeviation; } }

    public override void Start()
    {
        StartCoroutine(delayedStart());
    }

    public override void generateDistribution()
    {
        generateNormalDistribution(100f, 0f, 1);
    }

    #region Generate_Normal_Distribution

    /// <summary>
    /// Keeps each point's x and sets its y to sampleSize times the normal density at x, with x
    /// first remapped from 0..numGroups onto the axis range. For example, x = 0 with mean 0,
    /// variance 1 and a sample size of 100 gives about 39.9.
    /// </summary>
    public virtual void generateNormalDistribution(float sampleSize, float mean, float variance)
    {
        List<Vector2> points = new List<Vector2>();

        _sampleSize = sampleSize;
        _mean = mean;
        _variance = variance;
        _standardDeviation = Mathf.Sqrt(variance);

        float e = 2.7182818284590451f;
        float exponent = 0f;
        float coefficient = 1 / (_standardDeviation * Mathf.Sqrt(2 * Mathf.PI));
        float densityFactor = 0f;

        for (int i = 0; i < _targetSeries.pointValues.Count; i++)
        {

            float x = ExtensionMethods.Remap(_targetSeries.pointValues[i].x, 0f, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);
            exponent = -0.5f * Mathf.Pow((x - mean) / _standardDeviation, 2);

            densityFactor = Mathf.Pow(e, exponent);

            float nValue = coefficient * densityFactor;

            points.Add(new Vector2(_targetSeries.pointValues[i].x, nValue * sampleSize));
            
        }
        // Replaces the whole list, so only the y values change.
        _targetSeries.pointValues.SetList(points);

    }
    #endregion


    IEnumerator delayedStart()
    {
        yield return null;
        base.Start();
        StartCoroutine(delayedGenerateDistribution(0.2f));
    }
}
