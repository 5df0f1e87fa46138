using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A plot point the learner drags. It follows the pointer within the graph, keeps its graph values
/// up to date and calls onDrag each drag frame, so the sim can recompute from it.
/// </summary>
public class DraggableGraphPoint : PlotPoint
{
    public BestFitGraphLine bestFitGraphLine;
    [SerializeField] protected RectTransform _graphRect; // the point is kept within this rect

    public UnityEvent onPointerDown = new UnityEvent(); // e.g. highlights the point
    public UnityEvent onDrag = new UnityEvent(); // e.g. redraws the lines

    private Vector3 _mousePos;
    private Vector3 _currentPosition;

    void OnMouseDown()
    {
        onPointerDown.Invoke();
    }

    void OnMouseDrag()
    {
        followMousePointer();
        convertPositionToGraphValue();
        onDrag.Invoke();
    }

    void followMousePointer()
    {
        _mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);

        _currentPosition = Camera.main.ScreenToWorldPoint(_mousePos);
        transform.position = new Vector3(_currentPosition.x, _currentPosition.y, transform.position.z);
        // The local origin is the graph's bottom-left corner (as in convertPositionToGraphValue), so
        // the point stays between 0 and the rect's size.
        transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, 0, _graphRect.rect.width), Mathf.Clamp(transform.localPosition.y, 0, _graphRect.rect.height), transform.localPosition.z);
    }
}
