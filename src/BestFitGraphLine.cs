using UnityEngine;

public class BestFitGraphLine : GraphLine
{
    public Ray ray;


    public override void drawLine(GameObject a, GameObject b)
    {
        base.drawLine(a, b);
        ray = new Ray(a.transform.position, _differenceVector);
    }

    public void setLinePointsAndDrawLine()
    {
        _slope = _scatterPlot.setSlopeFromPlotPoints();
        _realYIntercept = getRealYIntercept(_scatterPlot.MeanOfYValues, _slope, _scatterPlot.MeanOfXValues);

        pointA.transform.localPosition = getGraphYInterceptPoint(_realYIntercept);
        // The second point sits at x = 2 with the graph-space intercept, e.g. slope 0.5 and
        // intercept 40 give (2, 41).
        pointB.transform.localPosition = getSecondPointOnLine(_slope, 2f, pointA.transform.localPosition.y);

        drawLine(pointA.gameObject, pointB.gameObject);
    }

    Vector2 getGraphYInterceptPoint(float b)
    {
        // Normalize y and x intercept
        // The y value is mapped from the range 0 to the axis maximum onto the range 0 to the plot
        // height.
        float y = ExtensionMethods.Remap(b, 0f, _scatterPlot.ScatterPlotGraph.yAxis.AxisMaxValue, 0f, _scatterPlot.rectTransform.rect.height);
        return new Vector2(0f, y);
    }

    Vector2 getSecondPointOnLine(float m, float x, float b)
    {
        float y = m * x + b;

        return new Vector2(x, y);
    }
}
