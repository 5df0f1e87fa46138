/*
 * Draws two vertical marker lines on a two-point series graph to mark the edges of a p-value
 * region. A caller starts setPValueLines2Tail or setPValueLines1Tail as a coroutine. On the first
 * call after an "AnalyzingNewBin" event, that call resets the graph and pauses before it writes
 * the bar positions. The first call ever also waits for getNodeParents to find the graph's two
 * node objects, then parents the lines to them. Each call centres the lines on their bars and
 * tweens them to full height, and "ClearSupplementalGraphs" collapses them to zero height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PValueLineManager : SupplementalGraph
{
    /// <summary>
    /// The two points of this series become the bars that the marker lines are attached to.
    /// </summary>
    [SerializeField] protected WMG_Axis_Graph _targetPValLineGraph;
    [SerializeField] protected WMG_Series _targetPValLineSeries;

    /// <summary>
    /// These bar objects and their images stay null until getNodeParents finds the series nodes.
    /// </summary>
    protected GameObject _lowerBoundBar;
    protected Image _lowerBoundBarImage;
    protected GameObject _upperBoundBar;
    protected Image _upperBoundBarImage;
    [SerializeField] protected Image _lowerBoundLine;
    [SerializeField] protected Image _upperBoundLine;
    /// <summary>
    /// This is the Y scale the lines tween to when shown, and Clear sets that scale to 0 to hide
    /// them.
    /// </summary>
    [SerializeField] protected float _lineScale;
    [SerializeField] protected float _lineYOffset;
    protected float _barHeight;
    protected GameObject _pValLineSeriesNodeParent;
    /// <summary>
    /// getNodeParents sets this flag, and the set methods poll it every frame before reparenting.
    /// </summary>
    protected bool _gotSeriesBars = false;
    /// <summary>
    /// Reparenting happens once per component, so the lines stay children of the bars after that.
    /// </summary>
    bool setLineParents = false;

	/// <summary>
	/// Starts true and is set again by each "AnalyzingNewBin" event, so the next set call resets
	/// the graph before drawing.
	/// </summary>
	bool analyzingNewBin = true;

	void OnEnable()
	{
        OSTTEventManager.StartListening("AnalyzingNewBin", setAnalyzingNeBinTrue);
        OSTTEventManager.StartListening("ClearSupplementalGraphs", Clear);
	}

	void OnDisable()
	{
        OSTTEventManager.StopListening("AnalyzingNewBin", setAnalyzingNeBinTrue);
        OSTTEventManager.StopListening("ClearSupplementalGraphs", Clear);
	}

	// Use this for initialization
	void Start ()
    {
        // getNodeParents searches under this object, so the series must have a child named
        // "nodeParent" before any set coroutine runs.
        _pValLineSeriesNodeParent = _targetPValLineSeries.transform.Find("nodeParent").gameObject;
	}

    void Clear()
    {
        // Setting Y scale to 0 hides the lines but keeps their parent and position for the next
        // show.
        _lowerBoundLine.transform.localScale = new Vector2(_lowerBoundLine.transform.localScale.x, 0);
        _upperBoundLine.transform.localScale = new Vector2(_upperBoundLine.transform.localScale.x, 0);
        for(int i = 0; i < _targetPValLineSeries.pointValues.Count; i++)
        {
            // The X values come from the inherited _targetSeries at the same index, so that series
            // needs at least as many points as this one.
            _targetPValLineSeries.pointValues[i] = new Vector2(_targetSeries.pointValues[i].x, 0);
        }
    }

	public virtual IEnumerator setPValueLines2Tail(float lowerBound, float upperBound)
    {
        if(analyzingNewBin)
        {
            resetGraph(_targetPValLineGraph, _targetPValLineSeries);
            analyzingNewBin = false;
			// Waits 0.15 s after the reset before any point is written.
			yield return new WaitForSeconds(0.15f);
        }

        // Both bars sit at half the Y axis maximum; for example, a max of 0.4 puts them at 0.2.
        _barHeight = _targetPValLineGraph.yAxis.AxisMaxValue * 0.5f;
        _targetPValLineSeries.pointValues[0] = new Vector2(lowerBound, _barHeight);
        _targetPValLineSeries.pointValues[1] = new Vector2(upperBound, _barHeight);

        if(!setLineParents)
        {
            // getNodeParents runs as its own coroutine, and this loop yields one frame at a time
            // until that coroutine sets _gotSeriesBars.
            StartCoroutine(getNodeParents());
            while(!_gotSeriesBars)
            {
                yield return null;
            }
            // With the lines as children of the bars, the localPosition set below is measured from
            // each bar.
            _lowerBoundLine.transform.SetParent(_lowerBoundBar.transform);
            _upperBoundLine.transform.SetParent(_upperBoundBar.transform);
            setLineParents = true;
        }

        // X is half the bar's rect width and Y is the configured offset; a bar 10 wide puts its
        // line at local (5, _lineYOffset).
        Vector3 lowerBoundMoveTo = new Vector3(_lowerBoundBarImage.rectTransform.rect.width/2, _lineYOffset);
        Vector3 upperBoundMoveTo = new Vector3(_upperBoundBarImage.rectTransform.rect.width / 2, _lineYOffset);
        _lowerBoundLine.transform.localPosition = lowerBoundMoveTo;
        _upperBoundLine.transform.localPosition = upperBoundMoveTo;
        LeanTween.scaleY(_lowerBoundLine.gameObject, _lineScale, 0.1f);
        LeanTween.scaleY(_upperBoundLine.gameObject, _lineScale, 0.1f);
    }

    public virtual IEnumerator setPValueLines1Tail(float bound, string eqSign)
    {
        if(analyzingNewBin)
        {
            resetGraph(_targetPValLineGraph, _targetPValLineSeries);
            analyzingNewBin = false;

			yield return new WaitForSeconds(0.15f);
        }
      
        _barHeight = _targetPValLineGraph.yAxis.AxisMaxValue * 0.5f;

        if(!setLineParents)
        {
            StartCoroutine(getNodeParents());
            while(!_gotSeriesBars)
            {
                yield return null;
            }
            _lowerBoundLine.transform.SetParent(_lowerBoundBar.transform);
            _upperBoundLine.transform.SetParent(_upperBoundBar.transform);
            setLineParents = true;
        }

        // For "<" only the lower line is scaled up. Point 1 gets height 0 at x = Count-1, so only
        // the left bar shows.
        if(eqSign == "<")
        {
            _targetPValLineSeries.pointValues[0] = new Vector2(bound, _barHeight);
            _targetPValLineSeries.pointValues[1] = new Vector2(_targetPValLineSeries.pointValues.Count-1, 0);
            LeanTween.scaleY(_lowerBoundLine.gameObject, _lineScale, 0.1f);
        }
        else 
        {
            // For any other sign, point 0 gets height 0 at x = 2 and only the upper line is
            // scaled. The lower line keeps whatever scale it had.
            _targetPValLineSeries.pointValues[0] = new Vector2(2, 0);
            _targetPValLineSeries.pointValues[1] = new Vector2(bound, _barHeight);
            LeanTween.scaleY(_upperBoundLine.gameObject, _lineScale, 0.1f);
        }

        // Both lines are repositioned even though only one was scaled in this call.
        Vector3 lowerBoundMoveTo = new Vector3(_lowerBoundBarImage.rectTransform.rect.width / 2, _lineYOffset);
        Vector3 upperBoundMoveTo = new Vector3(_upperBoundBarImage.rectTransform.rect.width / 2, _lineYOffset);
        _lowerBoundLine.transform.localPosition = lowerBoundMoveTo;
        _upperBoundLine.transform.localPosition = upperBoundMoveTo;
    }

    /// <summary>
    /// Yields one frame first, then polls the children of nodeParent each frame until at least two
    /// WMG_Node exist. The first two found in hierarchy order become the lower and upper bars. The
    /// loop ends once both are set.
    /// </summary>
    public IEnumerator getNodeParents()
    {
        yield return null;
        WMG_Node[] nodes = new WMG_Node[2];
        while (_lowerBoundBar == null || _upperBoundBar == null)
        {
            nodes = _pValLineSeriesNodeParent.transform.GetComponentsInChildren<WMG_Node>();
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
	/// Handler for "AnalyzingNewBin"; it only sets the flag, and the next set call does the reset.
	/// </summary>
	void setAnalyzingNeBinTrue()
	{
		analyzingNewBin = true;
	}
}
