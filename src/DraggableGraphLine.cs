using UnityEngine;

/// <summary>
/// The learner's line through two draggable handles. Its slope and intercept are in graph units,
/// like the best-fit line's, and its angle follows GraphLine.drawLine.
/// </summary>
public class DraggableGraphLine : GraphLine
{
    private Vector3 _pointAStartPosition;
    private Vector3 _pointBStartPosition;

    void Awake()
    {
        // Kept here, because the scatter plot's Start resets the handles before this line's Start.
        _pointAStartPosition = pointA.transform.localPosition;
        _pointBStartPosition = pointB.transform.localPosition;
    }

    public void resetDraggablePoints()
    {
        pointA.transform.localPosition = _pointAStartPosition;
        pointB.transform.localPosition = _pointBStartPosition;
        setLinePointsAndDrawLine();
    }

    // Called by the handles while they are dragged
    public void setLinePointsAndDrawLine()
    {
        pointA.convertPositionToGraphValue();
        pointB.convertPositionToGraphValue();
        // Handles one above the other keep the last slope and intercept.
        if (pointA.graphXValue != pointB.graphXValue)
        {
            _slope = (pointB.graphYValue - pointA.graphYValue) / (pointB.graphXValue - pointA.graphXValue);
            _realYIntercept = getRealYIntercept(pointA.graphYValue, _slope, pointA.graphXValue);
        }

        drawLine(pointA.gameObject, pointB.gameObject);
    }
}
