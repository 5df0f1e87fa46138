/*
 * Draws a confidence interval on a three-point graph series: the mean, mean minus the margin, and
 * mean plus the margin, all at half the y axis height. Once the graph has built the three nodes, a
 * circle and two bound lines are parented onto them and a connector line is sized to span the
 * bounds. One coroutine animates this in steps; the other sets the final state at once and colours
 * the lines by whether the interval captured the mean.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine.UI;

public class ConfidenceIntervalLineManager : SupplementalGraph {

	[SerializeField]
	WMG_Axis_Graph _targetConfidenceIntervalGraph;
	
	[SerializeField]
	WMG_Series _targetConfidenceIntervalSeries;
	
	/// <summary>
	/// Cached node objects for the mean, lower and upper points; getNodeParents fills them once and
	/// later calls reuse them.
	/// </summary>
	GameObject _confIntSeriesMeanBar;
	GameObject _confIntSeriesLowerBoundBar;
	GameObject _confIntSeriesUpperBoundBar;
	
	Image _confIntSeriesMeanBarImage;
	Image _confIntSeriesLowerBoundBarImage;
	Image _confIntSeriesUpperBoundBarImage;
	
	[SerializeField]
	Image _meanCircle;
	
	[SerializeField]
	Image _lowerBoundLine;
	
	[SerializeField]
	Image _upperBoundLine;
	
	[SerializeField]
	Image _intervalConnectorLine;
	
	GameObject _confIntLineSeriesNodeParent;
	
	/// <summary>
	/// Set to true once the three nodes are cached and never cleared, so after the first draw the
	/// waits below pass at once.
	/// </summary>
	bool _gotConfIntSeriesBars;

    float _barHeight;
	
	[SerializeField]
	float _connectorLineHeight = 1f;

    [SerializeField]
    float _boundLineScale;

    [SerializeField]
    float _boundLineYOffset;

    [SerializeField]
    float _meanCircleOffset;

    [SerializeField]
    float _meanCircleScaleFactor;

    [SerializeField]
    Color meanCapturedColor;

    [SerializeField]
    Color meanNotCapturedColor;
	// Use this for initialization
	void Start () {
		_confIntLineSeriesNodeParent = _targetConfidenceIntervalSeries.transform.Find("nodeParent").gameObject;		
	}
	
	/// <summary>
	/// Resets the circle, connector and bound lines to invisible, places them, then grows them in
	/// sequence: circle over 0.2 s, both bound lines in y over 0.2 s, then the connector over 0.2
	/// s. Colours are not changed here.
	/// </summary>
	public IEnumerator tweenConfidenceIntervalLines(float mean, double marginOfError) {
        _intervalConnectorLine.rectTransform.sizeDelta = Vector2.zero;
		_meanCircle.transform.localScale = Vector2.zero;
		
		// Each line keeps its own x scale; only y is zeroed.
		_lowerBoundLine.transform.localScale = new Vector2(_lowerBoundLine.transform.localScale.x, 0);
		_upperBoundLine.transform.localScale = new Vector2(_upperBoundLine.transform.localScale.x,0);
		
        // For a y axis maximum of 10 the bars sit at height 5. A margin of -3 around mean 50 is
        // first made 3, giving points 47 and 53.
        _barHeight = _targetConfidenceIntervalGraph.yAxis.AxisMaxValue * 0.5f;
		marginOfError = MathX.Abs(marginOfError);

		// The series must already hold at least three points; index 0 is the mean and indices 1
		// and 2 are the bounds, the order getNodeParents relies on.
		_targetConfidenceIntervalSeries.pointValues[0] = new Vector2(mean, _barHeight);
		_targetConfidenceIntervalSeries.pointValues[1] = new Vector2((float)(mean-marginOfError), _barHeight);
		_targetConfidenceIntervalSeries.pointValues[2] = new Vector2((float)(mean+marginOfError),_barHeight);
		
		StartCoroutine(getNodeParents());
		while (!_gotConfIntSeriesBars) {
			yield return null;
		}
		
		
		_meanCircle.transform.SetParent(_confIntSeriesMeanBar.transform);
		_intervalConnectorLine.transform.SetParent(_meanCircle.transform);
		_lowerBoundLine.transform.SetParent(_confIntSeriesLowerBoundBar.transform);
		_upperBoundLine.transform.SetParent(_confIntSeriesUpperBoundBar.transform);

		// Centres each decoration horizontally on its node using half the node image's width, with
		// inspector-set vertical offsets.
		Vector3 meanMoveTo = new Vector3(_confIntSeriesMeanBarImage.rectTransform.rect.width/2,_meanCircleOffset);
		_meanCircle.transform.localPosition = meanMoveTo;
		
		Vector3 lowerBoundMoveTo = new Vector3(_confIntSeriesLowerBoundBarImage.rectTransform.rect.width/2, _boundLineYOffset);
		_lowerBoundLine.transform.localPosition = lowerBoundMoveTo;
		
		Vector3 upperBoundMoveTo = new Vector3(_confIntSeriesUpperBoundBarImage.rectTransform.rect.width/2, _boundLineYOffset);
		_upperBoundLine.transform.localPosition = upperBoundMoveTo;
		
		// The connector width is measured only after this short wait, from the world positions the
		// bound lines hold by then.
		yield return new WaitForSeconds(0.1f);
		
		float connectorLineWidth = _upperBoundLine.transform.position.x - _lowerBoundLine.transform.position.x;
		
		LeanTween.scale(_meanCircle.gameObject, new Vector3(_meanCircleScaleFactor, _meanCircleScaleFactor),0.2f);
		
		yield return new WaitForSeconds(0.2f);
		LeanTween.scaleY(_lowerBoundLine.gameObject, _boundLineScale, 0.2f);
		LeanTween.scaleY(_upperBoundLine.gameObject, _boundLineScale, 0.2f);
		
		yield return new WaitForSeconds(0.2f);
		
		// Dividing the world-space x distance by the canvas scale gives the width in the
		// connector's own units: bounds at world x 1.0 and 3.0 with scale 0.01 give 200.
		Vector2 connectorLineGoalSizeDelta = new Vector2(connectorLineWidth/SimCanvasAttributes.canvasScale, _connectorLineHeight);
		// The connector is a child of the circle, so a zero local position puts it at the circle's
		// centre, and a unit local scale keeps it at its own size.
		_intervalConnectorLine.transform.localPosition = Vector3.zero;
		_intervalConnectorLine.gameObject.transform.localScale = Vector3.one;
		
		LeanTween.value(_intervalConnectorLine.gameObject, Vector2.zero, connectorLineGoalSizeDelta, 0.2f).setOnUpdate(
			(Vector2 _sizeDelta)=>{
				_intervalConnectorLine.rectTransform.sizeDelta = _sizeDelta;
			}
		);
		
		
	}
	
	
	/// <summary>
	/// Gives the same layout as the tweened version, but sets the connector size and the circle and
	/// line scales directly after the short wait. Line colours depend on intervalCapturedMean.
	/// </summary>
	public IEnumerator setConfidenceIntervalLines(bool intervalCapturedMean, float mean, double marginOfError) {
		if (intervalCapturedMean) {
			setLineColors(meanCapturedColor);
		}
		else {
			setLineColors(meanNotCapturedColor);
		}
		
		_barHeight = _targetConfidenceIntervalGraph.yAxis.AxisMaxValue * 0.5f;
		marginOfError = MathX.Abs(marginOfError);
		
		_targetConfidenceIntervalSeries.pointValues[0] = new Vector2(mean, _barHeight);
		_targetConfidenceIntervalSeries.pointValues[1] = new Vector2((float)(mean-marginOfError), _barHeight);
		_targetConfidenceIntervalSeries.pointValues[2] = new Vector2((float)(mean+marginOfError),_barHeight);
		
		StartCoroutine(getNodeParents());
		while (!_gotConfIntSeriesBars) {
			yield return null;
		}
		
		
		_meanCircle.transform.SetParent(_confIntSeriesMeanBar.transform);
		_intervalConnectorLine.transform.SetParent(_meanCircle.transform);
		_lowerBoundLine.transform.SetParent(_confIntSeriesLowerBoundBar.transform);
		_upperBoundLine.transform.SetParent(_confIntSeriesUpperBoundBar.transform);
		
		Vector3 meanMoveTo = new Vector3(_confIntSeriesMeanBarImage.rectTransform.rect.width/2,_meanCircleOffset);
		_meanCircle.transform.localPosition = meanMoveTo;
		
		Vector3 lowerBoundMoveTo = new Vector3(_confIntSeriesLowerBoundBarImage.rectTransform.rect.width/2, _boundLineYOffset);
		_lowerBoundLine.transform.localPosition = lowerBoundMoveTo;
		
		Vector3 upperBoundMoveTo = new Vector3(_confIntSeriesUpperBoundBarImage.rectTransform.rect.width/2, _boundLineYOffset);
		_upperBoundLine.transform.localPosition = upperBoundMoveTo;
		
		yield return new WaitForSeconds(0.1f);
		
		float connectorLineWidth = _upperBoundLine.transform.position.x - _lowerBoundLine.transform.position.x;
		
		_intervalConnectorLine.rectTransform.sizeDelta = new Vector2(connectorLineWidth/SimCanvasAttributes.canvasScale, _connectorLineHeight);
		
		_meanCircle.transform.localScale = new Vector2(_meanCircleScaleFactor, _meanCircleScaleFactor);
		_lowerBoundLine.transform.localScale = new Vector2(_lowerBoundLine.transform.localScale.x, _boundLineScale);
		_upperBoundLine.transform.localScale = new Vector2(_upperBoundLine.transform.localScale.x, _boundLineScale);
	}

	/// <summary>
	/// Waits one frame, then polls each frame until the node parent has at least three WMG_Node
	/// children. It takes them in child order as mean, lower and upper, caches their Image
	/// components, and after one more frame sets the ready flag.
	/// </summary>
	public virtual IEnumerator getNodeParents() {
		yield return null;
		
		WMG_Node[] nodes = new WMG_Node[1];
		
		while (_confIntSeriesMeanBar == null || _confIntSeriesLowerBoundBar == null || _confIntSeriesUpperBoundBar == null) {
			// Waits a frame until the graph has built all three nodes; they are taken in child order.
			nodes = _confIntLineSeriesNodeParent.transform.GetComponentsInChildren<WMG_Node>();
			if (nodes.Length < 3) { yield return null; continue; }
		
			_confIntSeriesMeanBar = nodes[0].gameObject;
			_confIntSeriesMeanBarImage = _confIntSeriesMeanBar.GetComponent<Image>();
		
			_confIntSeriesLowerBoundBar = nodes[1].gameObject;
			_confIntSeriesLowerBoundBarImage = _confIntSeriesLowerBoundBar.GetComponent<Image>();
		
			_confIntSeriesUpperBoundBar = nodes[2].gameObject;
			_confIntSeriesUpperBoundBarImage = _confIntSeriesUpperBoundBar.GetComponent<Image>();
		
			yield return null;
			_gotConfIntSeriesBars = true;
		}
	}
	
	/// <summary>
	/// Applies one colour to all four decorations so the interval is shown in a single colour.
	/// </summary>
	public void setLineColors(Color color) {
		_meanCircle.color = color;
		_intervalConnectorLine.color = color;
		_lowerBoundLine.color = color;
		_upperBoundLine.color = color;
	}
}
