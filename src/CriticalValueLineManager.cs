/*
 * Marks critical-value bounds on a WMG axis graph by moving two points of one series and pinning
 * two line images onto the node objects the graph holds for those points. Both public coroutines
 * keep the same order: after an "AnalyzingNewBin" event they reset the graph and wait 0.15 s, then
 * place the points at half the y-axis maximum. On the first run only, they start getNodeParents,
 * wait until it finds the two nodes, and reparent the lines under them. Start must run before
 * either coroutine, since getNodeParents searches the "nodeParent" child that Start caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CriticalValueLineManager : SupplementalGraph
{
    [SerializeField]
    protected WMG_Axis_Graph _targetCritValLineGraph;
    [SerializeField]
    protected WMG_Series _targetCritValLineSeries;

    protected GameObject _lowerBoundBar;
    protected Image _lowerBoundBarImage;
    protected GameObject _upperBoundBar;
    protected Image _upperBoundBarImage;

    [SerializeField]
    protected Image _lowerBoundLine;
    [SerializeField]
    protected Image _upperBoundLine;
    [SerializeField]
    protected float _lineScale;
    [SerializeField]
    protected float _lineYOffset;
    protected float _barHeight;
    protected GameObject _critValLineSeriesNodeParent;

    /// <summary>
    /// Starts true so the first call resets the graph; the event listener sets it again and
    /// whichever setter runs next clears it.
    /// </summary>
    bool analyzingNewBin = true;
    /// <summary>
    /// Set only by getNodeParents once both bars are found; the setters poll it one frame at a
    /// time.
    /// </summary>
    protected bool _gotSeriesBars = false;
    /// <summary>
    /// Makes the search-and-reparent step run once per component; later calls reuse the same bar
    /// objects.
    /// </summary>
    bool setLineParents = false;

    void OnEnable()
    {
        OSTTEventManager.StartListening("AnalyzingNewBin", setAnalyzingNeBinTrue);
    }

    void OnDisable()
    {
        OSTTEventManager.StopListening("AnalyzingNewBin", setAnalyzingNeBinTrue);
    }

    void Start()
    {
        _critValLineSeriesNodeParent = _targetCritValLineSeries.transform.Find("nodeParent").gameObject;
    }

    public virtual IEnumerator setCriticalValueLines2Tail(float lowerBound, float upperBound)
    {
        if(analyzingNewBin)
        {
            resetGraph(_targetCritValLineGraph, _targetCritValLineSeries);
            analyzingNewBin = false;
            yield return new WaitForSeconds(.15f);
         
        }

        // Bars sit at half the y-axis maximum, e.g. a maximum of 10 gives height 5.
        _barHeight = _targetCritValLineGraph.yAxis.AxisMaxValue * .5f;
        // Point 0 takes the lower bound and point 1 the upper; getNodeParents treats the first and
        // second node children as the lower and upper bars.
        _targetCritValLineSeries.pointValues[0] = new Vector2(lowerBound, _barHeight);
        _targetCritValLineSeries.pointValues[1] = new Vector2(upperBound, _barHeight);

        if (!setLineParents)
        {
            StartCoroutine(getNodeParents());
            while (!_gotSeriesBars)
                yield return null;
            // With the lines parented to the bars, the local positions set below are relative to
            // each bar, so the lines move with them.
            _lowerBoundLine.transform.SetParent(_lowerBoundBar.transform);
            _upperBoundLine.transform.SetParent(_upperBoundBar.transform);
            setLineParents = true;
        }

        // x is half the bar's rect width and y is _lineYOffset, both in the bar's local space.
        Vector3 lowerBoundMoveTo = new Vector3(_lowerBoundBarImage.rectTransform.rect.width/2, _lineYOffset);
        Vector3 upperBoundMoveTo = new Vector3(_upperBoundBarImage.rectTransform.rect.width / 2, _lineYOffset);

        _lowerBoundLine.transform.localPosition = lowerBoundMoveTo;
        _upperBoundLine.transform.localPosition = upperBoundMoveTo;

 
    }

    public virtual IEnumerator setCriticalValueLines1Tail(float bound, string eqSign)
    {
        if (analyzingNewBin)
        {
            resetGraph(_targetCritValLineGraph, _targetCritValLineSeries);
            analyzingNewBin = false;
            yield return new WaitForSeconds(.15f);

        }

        _barHeight = _targetCritValLineGraph.yAxis.AxisMaxValue * .5f;

        if (!setLineParents)
        {
            StartCoroutine(getNodeParents());
            while (!_gotSeriesBars)
                yield return null;
            _lowerBoundLine.transform.SetParent(_lowerBoundBar.transform);
            _upperBoundLine.transform.SetParent(_upperBoundBar.transform);
            setLineParents = true;
        }

        // With "<" the region runs from bound to x = pointValues.Count - 1; any other sign runs
        // from x = 2 up to bound. For example, with 20 points, bound 7 and "<", the points become
        // (7, h) and (19, h).
        if (eqSign == "<")
        {
            _targetCritValLineSeries.pointValues[0] = new Vector2(bound, _barHeight);
            _targetCritValLineSeries.pointValues[1] = new Vector2((_targetCritValLineSeries.pointValues.Count - 1), _barHeight);
        }
        else
        {
            _targetCritValLineSeries.pointValues[0] = new Vector2(2, _barHeight);
            _targetCritValLineSeries.pointValues[1] = new Vector2(bound, _barHeight);
        }


        Vector3 lowerBoundMoveTo = new Vector3(_lowerBoundBarImage.rectTransform.rect.width / 2, _lineYOffset);
        Vector3 upperBoundMoveTo = new Vector3(_upperBoundBarImage.rectTransform.rect.width / 2, _lineYOffset);

        _lowerBoundLine.transform.localPosition = lowerBoundMoveTo;
        _upperBoundLine.transform.localPosition = upperBoundMoveTo;

 
    }

    public IEnumerator getNodeParents()
    {
        yield return null;

        WMG_Node[] nodes = new WMG_Node[2];
        // Polls once per frame and keeps waiting while fewer than two WMG_Node children exist. The
        // first two in hierarchy order become the lower and upper bars.
        while (_lowerBoundBar == null || _upperBoundBar == null)
        {
            nodes = _critValLineSeriesNodeParent.transform.GetComponentsInChildren<WMG_Node>();
            if (nodes.Length < 2) { yield return null; continue; }
            _lowerBoundBar = nodes[0].gameObject;
            _lowerBoundBarImage = _lowerBoundBar.GetComponent<Image>();
            _upperBoundBar = nodes[1].gameObject;
            _upperBoundBarImage = _upperBoundBar.GetComponent<Image>();
            yield return null;
        }

        _gotSeriesBars = true;
    }

    /// <summary>
    /// Listener for "AnalyzingNewBin": it only arms the reset, and the next setter call performs
    /// it.
    /// </summary>
    void setAnalyzingNeBinTrue()
    {
        analyzingNewBin = true;
    }

}
