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

        // Maps from the first-to-last point x range onto the axis range, so points must be in x
        // order and there must be at least one. With points 0 to 20 and an axis of 0 to 100, 2.5
        // becomes 12.5.
        _weightedMean = _weightedMean.Remap(_targetSeries.pointValues[0].x, _targetSeries.pointValues[_targetSeries.pointValues.Count - 1].x,
                                                    _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);

        return _weightedMean;
    }

}
