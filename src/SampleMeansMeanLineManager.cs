/*
 * Averages a public list of sample means, which this class only reads and clears, and shows that
 * average beside the population mean on a two-bar series. The Clear listener is held from Awake to
 * OnDestroy, while the update listener is held only while the component is enabled. An update
 * stores both means in the series and waits for getNodeParents to find the two bar nodes. It then
 * reparents each line and grows it to _meanLineScale, with the symbols following. Clear empties
 * the list, fades the symbols, shrinks the lines to zero height and resets the text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SampleMeansMeanLineManager : CLTMeanLineManager {

	[SerializeField] GameObject _meanSeriesSampleMeanBar;
	Image _meanSeriesSampleBarImage;
	[SerializeField] Image _sampleMeanLine;
	Color _populationColor;
	[SerializeField] Image _sampleXBar;
	[SerializeField] WMG_Series _sampleMeansSeries;
	[SerializeField] WMG_Series _sampleMeansMeanSeries;
	[SerializeField] CLTDistGenerator _cltDistGenerator;

	/// <summary>
	/// These delegates are created once in Awake, so the same objects are passed to StartListening
	/// and StopListening.
	/// </summary>
	UnityAction updateGraphListener;
    UnityAction clearListener;

	public List<float> sampleMeans = new List<float>();

	void Awake() {
		updateGraphListener = new UnityAction(updateGraph);
        clearListener = new UnityAction(Clear);
		// Clear is registered once, here, and removed at destroy: the sample taker adds to
		// sampleMeans while this is disabled too, so a Clear must still empty it then.
		CLTEventManager.StartListening("Clear", clearListener);
	}

	public override void OnEnable() {
		CLTEventManager.StartListening("UpdateMeanSampleMeansGraph", updateGraphListener);
	}

	public override void OnDisable() {
		CLTEventManager.StopListening("UpdateMeanSampleMeansGraph", updateGraphListener);
	}

	void OnDestroy() {
		CLTEventManager.StopListening("Clear", clearListener);
	}

	void Start() {
		_populationMeanSeries = GameObject.Find("PopulationMeanSeries").GetComponent<WMG_Series>();
		_populationSeries = GameObject.Find("PopulationSeries").GetComponent<WMG_Series>();
		_meanSeriesNodeParent = _sampleMeansMeanSeries.transform.Find("nodeParent").gameObject;
	}

	void Clear() {
        sampleMeans.Clear();

		LeanTween.alpha(_sampleXBar.rectTransform, 0, 0.1f);
		LeanTween.alpha(_populationMu.rectTransform, 0, 0.1f);

		// The lines are hidden by shrinking their y scale to zero rather than by fading them.
		// setMeanLines grows them back with scaleY, so both steps act on the same property.
		LeanTween.scaleY(_sampleMeanLine.gameObject, 0, 0.1f);
		LeanTween.scaleY(_populationMeanLine.gameObject, 0, 0.1f);
        meanText.text = "MEAN: --";
	}

	public void updateGraph() {

		// The returned mean is dropped here. setMeanLines and setMeanText each call getGraphMean
		// again and recompute it from the list.
		getGraphMean();

		StartCoroutine(setMeanLines());
		setMeanText();
	}

	public override float getGraphMean() {
		float sum = 0;
        for (int i = 0; i < sampleMeans.Count; i++) {
            sum += sampleMeans[i];
        }
        // A plain average: {1.2, 1.8, 2.1} gives 5.1 / 3 = 1.7. An empty list gives 0/0, which is
        // NaN for floats.
        return sum/sampleMeans.Count;
	}

	public override void setMeanText() {
		// Rounds to two decimals: 1.23456 × 100 = 123.456, which rounds to 123, then 123 / 100 =
		// 1.23.
		float roundedMean = Mathf.Round(getGraphMean() * 100f)/100f;
		meanText.text = "MEAN: " + roundedMean;
	}

	public override IEnumerator setMeanLines() {
		// Index 0 takes the average of sample means and index 1 the population mean. These match
		// nodes[0] and nodes[1] in getNodeParents.
		_sampleMeansMeanSeries.pointValues[0] = new Vector2(getGraphMean(), 10);
        _sampleMeansMeanSeries.pointValues[1] = new Vector2(_populationMeanSeries.pointValues[0].x, 10);

		StartCoroutine(getNodeParents());
		while (!_gotMeanSeriesBars) {
			yield return null;
		}
		_sampleMeanLine.transform.SetParent(_meanSeriesSampleMeanBar.transform);
		// x is half the bar's width, while y is the fixed _meanLineYOffset rather than a value
		// taken from the bar's height.
		Vector3 moveTo = new Vector3(_meanSeriesSampleBarImage.rectTransform.rect.width/2, _meanLineYOffset);
		_sampleMeanLine.transform.localPosition = moveTo;
		LeanTween.scaleY(_sampleMeanLine.gameObject, _meanLineScale, 0.1f).setEase(LeanTweenType.easeInOutQuad); // this is better
		
		_populationMeanLine.transform.SetParent(_meanSeriesPopMeanBar.transform);
		Vector3 popMeanLinePos = new Vector3(_meanSeriesPopMeanBarImage.rectTransform.rect.width/2, _meanLineYOffset);
		_populationMeanLine.transform.localPosition = popMeanLinePos;
		LeanTween.scaleY(_populationMeanLine.gameObject, _meanLineScale, 0.1f).setEase(LeanTweenType.easeInOutQuad);

		// The loop follows only the sample line's tween. Both tweens last 0.1 s, so the population
		// line finishes at about the same time.
		while (LeanTween.isTweening(_sampleMeanLine.gameObject)) {
			setMeanSymbols();
			yield return null;
		}
		setMeanSymbols();
	}

	public override IEnumerator getNodeParents() {
		yield return null;
		WMG_Node[] nodes = new WMG_Node[2];
		while(_meanSeriesSampleMeanBar == null || _meanSeriesPopMeanBar == null) {
			nodes = _meanSeriesNodeParent.transform.GetComponentsInChildren<WMG_Node>();
			// With fewer than two nodes, nothing is assigned and the loop waits another frame
			// before looking again.
			if (nodes.Length > 1) { // this avoids a common error
				_meanSeriesSampleMeanBar = nodes[0].gameObject;
				_meanSeriesPopMeanBar = nodes[1].gameObject;
				_meanSeriesSampleBarImage = _meanSeriesSampleMeanBar.GetComponent<Image>();
				_meanSeriesPopMeanBarImage = _meanSeriesPopMeanBar.GetComponent<Image>();
			}
			yield return null;
		}
		_gotMeanSeriesBars = true;
	}

	void getPopulationMean(Color c) {
		getGraphMean();
	}

	public override void setMeanSymbols() {
		// Each symbol sits at its line's top: world y plus half the rect height times the y scale
		// times canvasScale. While scaleY grows the line, this is recomputed every frame from
		// setMeanLines.
		_populationMu.transform.position = new Vector3(_populationMeanLine.transform.position.x, _populationMeanLine.transform.position.y + (_populationMeanLine.rectTransform.rect.height/2) * _populationMeanLine.rectTransform.localScale.y * SimCanvasAttributes.canvasScale, _populationMeanLine.transform.position.z);
		_sampleXBar.transform.position = new Vector3(_sampleMeanLine.transform.position.x, _sampleMeanLine.transform.position.y + (_sampleMeanLine.rectTransform.rect.height/2) * _sampleMeanLine.rectTransform.localScale.y * SimCanvasAttributes.canvasScale, _sampleMeanLine.transform.position.z);
		LeanTween.alpha(_sampleXBar.rectTransform, 1, 0.1f);
		LeanTween.alpha(_populationMu.rectTransform, 1, 0.1f);
	}
}
