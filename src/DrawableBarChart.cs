using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Base of the charts the learner paints with the pointer: one bar per x from 1 to the x axis
/// maximum, stored at index x - 1. While interactable, DrawOnClick runs every frame, pressed or not,
/// so a subclass closes its stroke on the first frame with the button up.
/// </summary>
public class DrawableBarChart : MonoBehaviour
{
    public bool isInteractable;

    [SerializeField]
    protected Image _drawIcon;
    protected bool _drawIconIsHidden;

    [SerializeField]
    protected MouseTracker mouseTracker;
    [SerializeField]
    protected RectTransform graphDrawPanel;
    [SerializeField]
    protected WMG_Axis_Graph graph;
    [SerializeField]
    protected WMG_Series series;
    [SerializeField]
    protected TextMeshProUGUI posText;
    [SerializeField]
    protected SimDirector _simDirector;

    // pointer position in the panel, and the bar and height under it
    protected float _xValue, _yValue;
    protected float _drawPosX, _drawPosY;
    protected float _graphMaxX, _graphMaxY;

    // stroke state
    protected bool _drawingHisto;
    protected List<Vector2> _drawStartHisto;
    protected int _increm;

    public virtual void OnEnable()
    {
    }

    public virtual void Start()
    {
        StartCoroutine(initGraph());
    }

    void Update()
    {
        if (isInteractable)
            DrawOnClick();
    }

    /// <summary>
    /// Makes the bars, unless the series already holds one per bar (a population loaded first).
    /// </summary>
    public virtual IEnumerator initGraph()
    {
        _graphMaxX = graph.xAxis.AxisMaxValue;
        _graphMaxY = graph.yAxis.AxisMaxValue;
        if (series.pointValues.Count != (int)_graphMaxX)
        {
            List<Vector2> bars = new List<Vector2>();
            for (int x = 1; x <= (int)_graphMaxX; x++)
                bars.Add(new Vector2(x, 0));
            series.pointValues.SetList(bars);
        }
        yield return null;
    }

    public virtual void DrawOnClick()
    {
    }

    protected void showDrawIcon()
    {
        _drawIcon.gameObject.SetActive(true);
        _drawIconIsHidden = false;
    }

    protected void hideDrawIcon()
    {
        _drawIcon.gameObject.SetActive(false);
        _drawIconIsHidden = true;
    }
}
