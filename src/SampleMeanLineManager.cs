/*
 * Computes a weighted mean of the sample series, where each point's x is a value and its y is a
 * count. It shows that mean beside the population mean on a two-bar mean series. An
 * "UpdateSampleMeansGraph" event runs getGraphMean, which stores the mean, starts setMeanLines and
 * writes the text. setMeanLines puts both means into the mean series and waits for getNodeParents
 * to find the two bar nodes. It then parents each line to its bar, fades it in and keeps the x̄
 * and mu symbols on the line tops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SampleMeanLineManager : CLTMeanLineManager {

	[SerializeField] GameObject _meanSeriesSampleMeanBar;
	Image _meanSeriesSampleBarImage;
	[SerializeField] Image _sampleMeanLine;
	Color _populationColor;
	[SerializeField] Image _sampleXBar;
	[SerializeField] WMG_Series _sampleSeries;
	[SerializeField] WMG_Series _sampleMeanSeries;
	public bool settingMeanLines;

	public Image SampleMeanLine { get { return _sampleMeanLine; } }

	public override void OnEnable() {
		CLTEventManager.StartListening("UpdateSampleMeansGraph", updateGraph);
	}

	public override void OnDisable() {
		CLTEventManager.StopListening("UpdateSampleMeansGraph", updateGraph);
		// reset mean lines for next time
		hideMeanLines();
	}

	public void updateGraph() {
		getGraphMean();
	}

	void Start() {
		_populationMeanSeries = GameObject.Find("PopulationMeanSeries").GetComponent<WMG_Series>();
		_populationSeries = GameObject.Find("PopulationSeries").GetComponent<WMG_Series>();
		_meanSeriesNodeParent = _sampleMeanSeries.transform.Find("nodeParent").gameObject;
	}

	public override float getGraphMean() {
		base.getGraphMean();

		_sumOfWeightedValues = 0;
		_sumOfWeights = 0;

		// Points (2,3) and (4,1) give (2·3 + 4·1) / (3 + 1) = 2.5. With no points, or when every
		// count is zero, the float division gives NaN.
		for (int i = 0; i < _sampleSeries.pointValues.Count; i++) {
			_sumOfWeights += _sampleSeries.pointValues[i].y;
			_sumOfWeightedValues += _sampleSeries.pointValues[i].x * _sampleSeries.pointValues[i].y;
		}
		_weightedMean = _sumOfWeightedValues / _sumOfWeights;

		// Line placement runs as a coroutine because it waits across frames, so setMeanText
		// finishes before the lines have moved.
		StartCoroutine(setMeanLines());
		setMeanText();

		return _weightedMean;
	}

	public void hideMeanLines() {
		Color hideColor = _sampleXBar.color;
		hideColor.a = 0;
		_sampleXBar.color = hideColor;
		_sampleMeanLine.color = hideColor;

		Color hidePopColor = _populationMu.color;
		hidePopColor.a = 0;
		_populationMu.color = hidePopColor;
		_populationMeanLine.color = hidePopColor;
	}

	public override IEnumerator setMeanLines() {
		// Stays true from here until the symbols are placed at the end, across every yielded
		// frame.
		settingMeanLines = true;

		// Fudged because of the way sample mean series works in CLT
		_sampleMeanSeries.pointValues[0] = new Vector2(_weightedMean, 10);
        _sampleMeanSeries.pointValues[1] = new Vector2(_populationMeanSeries.pointValues[0].x, 10);

		StartCoroutine(getNodeParents());
		while (!_gotMeanSeriesBars) {
			yield return null;
		}
		_sampleMeanLine.transform.SetParent(_meanSeriesSampleMeanBar.transform);
		_populationMeanLine.transform.SetParent(_meanSeriesPopMeanBar.transform);
		// The position is half the bar rect's width and height in the bar's local space: a 20×200
		// bar puts the line at (10, 100).
		Vector3 moveTo = new Vector3(_meanSeriesSampleBarImage.rectTransform.rect.width/2, _meanSeriesSampleBarImage.rectTransform.rect.height/2);
        Vector3 popMeanLinePos = new Vector3(_meanSeriesPopMeanBarImage.rectTransform.rect.width/2, _meanSeriesPopMeanBarImage.rectTransform.rect.height/2);
		_sampleMeanLine.transform.localPosition = moveTo;
		_populationMeanLine.transform.localPosition = popMeanLinePos;
		_sampleMeanLine.transform.localScale = new Vector3(this.transform.localScale.x, _meanLineScale);
		_populationMeanLine.transform.localScale = new Vector3(this.transform.localScale.x, _meanLineScale);
		LeanTween.alpha(_populationMeanLine.rectTransform, 1, 0.2f);
		LeanTween.alpha(_sampleMeanLine.rectTransform, 1, 0.2f);
		// The symbols are moved every frame during the 0.2 s fade and once more after it, so they
		// track the line while it changes.
		while (LeanTween.isTweening(_sampleMeanLine.gameObject)) {
			setMeanSymbols();
			yield return null;
		}
		setMeanSymbols();
		settingMeanLines = false;
	}

	public override IEnumerator getNodeParents() {
		yield return null;
		WMG_Node[] nodes = new WMG_Node[2];
		// The leading yield makes the lookup start one frame later. The loop ends only when both
		// bar objects are set.
		while(_meanSeriesSampleMeanBar == null || _meanSeriesPopMeanBar == null) {
			nodes = _meanSeriesNodeParent.transform.GetComponentsInChildren<WMG_Node>();
			// Until the graph has built both nodes under nodeParent, the lookup waits a frame.
			if (nodes.Length < 2) { yield return null; continue; }
			_meanSeriesSampleMeanBar = nodes[0].gameObject;
			_meanSeriesPopMeanBar = nodes[1].gameObject;
			_meanSeriesSampleBarImage = _meanSeriesSampleMeanBar.GetComponent<Image>();
			_meanSeriesPopMeanBarImage = _meanSeriesPopMeanBar.GetComponent<Image>();
			yield return null;
		}
		_gotMeanSeriesBars = true;
	}

	void getPopulationMean(Color c) {
		getGraphMean();
	}

	public override void setMeanSymbols() {
		// The y offset is half the line's rect height times its y scale times canvasScale. A
		// height of 100 at scale 2 gives 100/2·2·0.025 = 2.5 units above the line.
		_populationMu.transform.position = new Vector3(_populationMeanLine.transform.position.x, _populationMeanLine.transform.position.y + (_populationMeanLine.rectTransform.rect.height/2) * _populationMeanLine.rectTransform.localScale.y * SimCanvasAttributes.canvasScale, _populationMeanLine.transform.position.z);
		_sampleXBar.transform.position = new Vector3(_sampleMeanLine.transform.position.x, _sampleMeanLine.transform.position.y + (_sampleMeanLine.rectTransform.rect.height/2) * _sampleMeanLine.rectTransform.localScale.y * SimCanvasAttributes.canvasScale, _sampleMeanLine.transform.position.z);
		LeanTween.alpha(_sampleXBar.rectTransform, 1, 0.2f);
		LeanTween.alpha(_populationMu.rectTransform, 1, 0.2f);
	}
}
