using UnityEngine;

public class XSEMeanLineManager : MeanLineManager
{
    public override void OnEnable()
    {
        XSEEventManager.StartListening("GetPopulationMean", getPopulationMean);
    }

    public override void OnDisable()
    {
        XSEEventManager.StopListening("GetPopulationMean", getPopulationMean);
    }

    /// <summary>
    /// Gets the mean of target graph, this mean is weighted which means it uses the Y value and X value to determine the mean
    /// </summary>
    public override float getGraphMean()
    {
        // These sums are fields, so they are reset on every call.
        _sumOfWeightedValues = 0;
        _sumOfWeights = 0;

        for (int i = 0; i < _targetSeries.pointValues.Count; i++)
        {
            _sumOfWeights += _targetSeries.pointValues[i].y;
            _sumOfWeightedValues += _targetSeries.pointValues[i].x * _targetSeries.pointValues[i].y;
        }

        // The y-weighted mean of x. For example, points (1,2) and (3,6) give (2 + 18) / 8 = 2.5.
        // If all y values are zero, the result is NaN.
        _weightedMean = _sumOfWeightedValues / _sumOfWeights;

        return _weightedMean;
    }

}
