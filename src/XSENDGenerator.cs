/*
 * Draws a normal density curve over the target series as a line that a toggle shows or hides; the
 * line starts hidden. generateDistribution fixes the height factor at 1.75 and the variance at
 * 350. It takes the mean from XSEMeanLineManager's weighted mean of the graph.
 * generateNormalDistribution maps each point's x from group space to axis values, evaluates the
 * Gaussian there, and writes back the same x with the scaled height. Hiding saves the line colour
 * and sets it to clear; showing restores it, and each flip is logged through GameScribe.
 */
using UnityEngine;
using UnityEngine.UI;

public class XSENDGenerator : NormalDistributionGenerator
{
    [SerializeField] private XSEMeanLineManager xseMeanLineManager;
    [SerializeField] private Slider _degreesOfFreedomSlider;
    [SerializeField] private Toggle _normalDistributionToggle;
    [SerializeField] private Color _tsOrigColor;
    [SerializeField] private SimDirector _simDirector;

    float yValueMultiplier = 0.65f;

    public override void Start()
    {
        base.Start();
        // Runs after base.Start, so _tsOrigColor takes the series colour at that point, replacing
        // the serialized value.
        setTargetGraphInvisible();
    }
       

    public override void generateDistribution()
    {
        generateNormalDistribution(1.75f, xseMeanLineManager.getGraphMean(), 350f);
    }

    /// <summary>
    /// Generates a normal distribution curve over the target series.
    /// </summary>
    /// <param name="sampleSize"></param>
    /// <param name="mean"></param>
    /// <param name="variance"></param>
    public override void generateNormalDistribution(float sampleSize, float mean, float variance)
    {
        var points = new System.Collections.Generic.List<Vector2>();

        _sampleSize = sampleSize;
        _mean = mean;
        _variance = variance;
        // Example: variance 350 gives a deviation of about 18.71, and a coefficient of 1 / (18.71
        // × 2.5066), about 0.0213.
        _standardDeviation = Mathf.Sqrt(variance);

        float e = 2.718281828f; // Euler's number

        float coefficient = 1f / (_standardDeviation * Mathf.Sqrt(2f * Mathf.PI)); 
        
        float exponent = 0f; 
        float densityFactor = 0f; 

        float yValue = 0f;

        // BELL CURVE V2
        for (int i = 0; i < _targetSeries.pointValues.Count; i++)
        {
            // Stored x values run in group units from 0 to numGroups, while the mean is in axis
            // units. x is remapped for the formula, and the point keeps its original x.
            float x = _targetSeries.pointValues[i].x.Remap(0, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);

            // At x equal to the mean, the exponent is 0 and the density factor is 1. y is then
            // 0.0213 × 0.65 × 1.75, about 0.0243, the curve's peak; one deviation away, the factor
            // drops to about 0.607.
            exponent = -0.5f * Mathf.Pow((x - mean) / _standardDeviation, 2);

            densityFactor = Mathf.Pow(e, exponent);

            yValue = coefficient * densityFactor * yValueMultiplier;

            // sampleSize only scales the heights here, by 1.75 from generateDistribution.
            var pointValue = new Vector2(_targetSeries.pointValues[i].x, yValue * sampleSize);
  
            points.Add(pointValue);
        }

        // Set the values
        _targetSeries.pointValues.SetList(points);

        
    }

    public void toggleNormalDist()
    {
        if (_normalDistributionToggle.isOn)
        {
            setTargetGraphVisible();
            GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, _simDirector.gsWriter,
                "toggle_normalCurve", "off", "on");
        }
        else
        {
            setTargetGraphInvisible();
            GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, _simDirector.gsWriter,
               "toggle_normalCurve", "on", "off");
        }
    }

    private void setTargetGraphInvisible()
    {
        _tsOrigColor = _targetSeries.lineColor;
        _targetSeries.lineColor = Color.clear;
    }

    private void setTargetGraphVisible()
    {
        _targetSeries.lineColor = _tsOrigColor;
    }
}
