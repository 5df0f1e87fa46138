/*
 * Replaces the values of the target chart series with normal probability densities built from the
 * given mean and variance.
 */
using System.Collections.Generic;

using UnityEngine;

using XCharts;
using Data;

public class CINormalDistributionGenerator : NormalDistributionGenerator {

    public override void generateNormalDistribution(float sampleSize, float mean, float variance)
    {
        List<Vector2> densityPointValues = new List<Vector2>();

        _sampleSize = sampleSize;
        _mean = mean;
        _variance = variance;
        _standardDeviation = Mathf.Sqrt(variance);

        float eCalculation = 2.71828182846f;
        float gaussianExponent = 0f;
        // This is the constant factor 1 / (σ√(2π)) of the normal density. With a variance of 1 and
        // x equal to the mean, the exponent is 0, so y = 1 / √(2π) ≈ 0.399.
        float gaussianDenominator = 1.0f / (_standardDeviation * (Mathf.Sqrt(2.0f * Mathf.PI)));
        float eCalculationExponent = 0f;

        for (int i = 0; i < _targetSeries.pointValues.Count; i++)
        {

            // Each point's x is remapped with the range 1 to numGroups + 1 and the x-axis minimum
            // and maximum before the density is evaluated.
            float discreteX = _targetSeries.pointValues[i].x.Remap(1f, numGroups + 1, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);

            gaussianExponent = (-0.5f) * Mathf.Pow(((discreteX - mean) / _standardDeviation), 2f);

            eCalculationExponent = Mathf.Pow(eCalculation, gaussianExponent);
            float y = (gaussianDenominator * eCalculationExponent);

            // The new points use the loop index as x, and the whole list replaces the series
            // values.
            densityPointValues.Add(new Vector2(i, y));

        }

        _targetSeries.pointValues.SetList(densityPointValues);


    }
}
