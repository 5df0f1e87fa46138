using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Generates random points whose rounded r equals _requiredR and whose best-fit intercept lies
/// within the set range.
/// </summary>
public class ScatterPlot : MonoBehaviour {

	// SerializeField allows it to show up in the inspector without having to be declared public

    // Component references
    [SerializeField] protected BestFitGraphLine _bestFitGraphLine; // BestFitGraphLine by itself doesn't represent a multi-product statistical feature (doesn't make sense on its own)
    [SerializeField] protected ObjectPoolerScript _objectPooler; // really just this
    [SerializeField] public RectTransform rectTransform; // needed to find the boundary of the graph (so the points don't go outside boundaries)

    [SerializeField] private WMG_Axis_Graph _scatterPlotGraph; // aspects of this are needed to convert between real coordinates and graph coordinates
    [SerializeField] private Image _graphYAxisLine;
    [SerializeField] private Image _graphXAxisLine; // I think these two are used to determine if PlotPoints are outside the bounds of the graph

    [SerializeField] protected TextMeshProUGUI _scoreText; // important
    [SerializeField] protected TextMeshProUGUI _levelText; // important

    // These loose buttons should be in their own object
    [SerializeField] protected CanvasGroup _nextProblemButtonCanvasGroup; // I think this is just used because I had to modify alpha of this thing in a non-standard way?
    [SerializeField] protected Button _checkAnswerButton;
    [SerializeField] protected Button _nextProblemButton;

    [SerializeField] protected AudioSource _audioSource;
    [SerializeField] protected AudioClip _rejectedLineSFX; // it's fine to leave this out
    [SerializeField] protected AudioClip _acceptedLineSFX; // not a multi-product feature
    [SerializeField] protected AudioClip _levelUpSFX;

    [SerializeField] protected Color _acceptedColor; // should be in its own object?
    [SerializeField] protected Color _rejectedColor; // see above
    [SerializeField] protected Color _neutralColor;
    [SerializeField] protected Color _plotPointsNeutralColor;

    [SerializeField] protected float _maxYIntercept = 10f; // must use these two together
    [SerializeField] protected float _minYIntercept; // ... from here

    [SerializeField] protected float _requiredR = 0.95f; // this is the requirement for the actual student challenge
	[SerializeField] protected float _dataMinRange = 0.3f;
	[SerializeField] protected float _dataMaxRange = 9.5f; // might be a more intuitive way to express the map to real range?

    protected float _roundedR;
    protected int _level = 1;
    protected int _streak;

    [SerializeField] public List<PlotPoint> plotPoints = new List<PlotPoint>();

	public WMG_Axis_Graph ScatterPlotGraph { get { return _scatterPlotGraph; } }

	private float _meanOfXValues;
	private float _meanOfYValues;

	[SerializeField] public float MeanOfXValues { get { return _meanOfXValues; } }
	[SerializeField] public float MeanOfYValues { get { return _meanOfYValues; } }

	// Values for calculation
	private float _ssXX;
	private float _ssXY;
	private float _ssYY;
	private float _ssE; // not really an accurate term (used to it)

	[SerializeField] public float SSXX { get { return _ssXX; } }
	[SerializeField] public float SSXY { get { return _ssXY; } }
	[SerializeField] public float SSYY { get { return _ssYY; } }
	[SerializeField] public float SSE { get { return _ssE; } } // Squared error
	
	protected float _r;
	[SerializeField] public float R { get { return _r; } }

	public virtual void Start() {
		if (_checkAnswerButton != null) {
			setButtonToCheckMode();
		}
		makePoints(50);
	}

	// This method calculates all important values and makes sure a valid r and a valid slope is used
	public virtual void makePoints(int totalNumPoints) { // These are positions given to the PlotPoints based on their positions relative to the axes
		// Sample mean could be reused in student activity version with a better solution for garbage values
		// (like the collection starting at 1000)
		resetButtonsAndScore(); // button functionality
		int initialNumPoints = 3; // the bare minimum... why not two?
		for (int i = 0; i < initialNumPoints; i++) {
			makePoint(UnityEngine.Random.Range(_dataMinRange, _dataMaxRange), UnityEngine.Random.Range(_dataMinRange, _dataMaxRange));
		}
		// 50% chance of negative r
		if (UnityEngine.Random.value < 0.5f)
			_requiredR *= -1;
		doInitialCalculations();
		_bestFitGraphLine.setLinePointsAndDrawLine();
		_roundedR = Mathf.Round(getR() * 100f) / 100f;
		// Rerolls all three starting points until rounded r exactly matches the target, which may
		// take many tries.
		while (graphDoesNotMeetRequirements()) { // just loops the initial three points until requirements are met
			for (int i = 0; i < plotPoints.Count; i++) {
				plotPoints[i].changePosition();
			}
			doInitialCalculations();
			_bestFitGraphLine.setLinePointsAndDrawLine();
			_roundedR = Mathf.Round(getR() * 100f) / 100f;
		}

		// We already have 3
		for (int i = totalNumPoints - initialNumPoints; i > 0; i--) { // now start adding an arbitrary amount of known-good points to make a nice plot
																   // which are subsequently not deleted in while loop since they fit the requirements

			PlotPoint tempPlotPoint = makePoint(UnityEngine.Random.Range(_dataMinRange, _dataMaxRange), UnityEngine.Random.Range(_dataMinRange, _dataMaxRange));
			doInitialCalculations();
			_bestFitGraphLine.setLinePointsAndDrawLine();
			_roundedR = Mathf.Round(getR() * 100f) / 100f;
			while (graphDoesNotMeetRequirements()) {
				tempPlotPoint.changePosition();
				doInitialCalculations();
				_bestFitGraphLine.setLinePointsAndDrawLine();
				_roundedR = Mathf.Round(getR() * 100f) / 100f;
			}
		}
	}

	protected IEnumerator showAllPointsCoroutine() {
		for (int i = 0; i < plotPoints.Count; i++) {
			plotPoints[i].showPoint();
			yield return null;
		}
	}

	protected void clearScatterPlot() {
		for (int i = 0; i < plotPoints.Count; i++) {
			plotPoints[i].gameObject.SetActive(false);
		}
		plotPoints.Clear();
	}

	protected PlotPoint makePoint(float x, float y) {
		// Maps data values onto the rect: with axis 0 to 10 and width 500, x = 2 lands at 100.
		float remap_x = ExtensionMethods.Remap(x, _scatterPlotGraph.xAxis.AxisMinValue, _scatterPlotGraph.xAxis.AxisMaxValue, 0, rectTransform.rect.width);
		float remap_y = ExtensionMethods.Remap(y, _scatterPlotGraph.yAxis.AxisMinValue, _scatterPlotGraph.yAxis.AxisMaxValue, 0, rectTransform.rect.height);
		GameObject tempPoint = _objectPooler.GetPooledObject();
		tempPoint.transform.SetParent(transform);
		tempPoint.SetActive(true);
		tempPoint.transform.localPosition = new Vector2(remap_x, remap_y);
		PlotPoint tempPointScript = tempPoint.GetComponent<PlotPoint>();
		// The point's graph values are read from its placed position, so later statistics use
		// graphXValue and graphYValue.
		tempPointScript.convertPositionToGraphValue();
		plotPoints.Add(tempPointScript);
		return tempPointScript;
	}

	public void doInitialCalculations() {
		_meanOfXValues = 0;
		_meanOfYValues = 0;
		float tempXTotal = 0;
		float tempYTotal = 0;
		for (int i = 0; i < plotPoints.Count; i++) {
			tempXTotal = tempXTotal + plotPoints[i].graphXValue;
			tempYTotal = tempYTotal + plotPoints[i].graphYValue;
		}
		// The means count every point, but the sums of squares below skip inactive ones.
		_meanOfXValues = tempXTotal / plotPoints.Count;
		_meanOfYValues = tempYTotal / plotPoints.Count;

		// Reset variables
		_ssXX = 0;
		_ssYY = 0;
		_ssXY = 0;

		for (int i = 0; i < plotPoints.Count; i++) {
			if (plotPoints[i].gameObject.activeInHierarchy) {
				_ssXY = _ssXY + ((plotPoints[i].graphXValue - _meanOfXValues) * (plotPoints[i].graphYValue - _meanOfYValues));
				_ssYY = _ssYY + Mathf.Pow(plotPoints[i].graphYValue - _meanOfYValues, 2);
				_ssXX = _ssXX + Mathf.Pow(plotPoints[i].graphXValue - _meanOfXValues, 2);
			}
		}
	}

	public float setSlopeFromPlotPoints() {
		return (_ssXY/_ssXX);
	}

	private float getSSE() {
		_ssE = 0;
		for (int i = 0; i < plotPoints.Count; i++) {
			_ssE = _ssE + plotPoints[i].getError();
		}
		return _ssE;
	}

	protected float getR() {
		// Pearson r = SSXY / sqrt(SSXX * SSYY); if either sum is zero the result is not finite.
		_r = _ssXY / Mathf.Sqrt(_ssXX * _ssYY);
		return _r;
	}

	// Don't mind this
    protected void setButtonToCheckMode() {
		_checkAnswerButton.interactable = true;
		_nextProblemButton.interactable = false;
		LeanTween.value(_nextProblemButton.gameObject, _nextProblemButtonCanvasGroup.alpha, 0, 0.1f).setOnUpdate((float _a) => {
			_nextProblemButtonCanvasGroup.alpha = _a;
		});
		_nextProblemButtonCanvasGroup.blocksRaycasts = false;
	}

	// Don't mind this
	protected void setButtonToNextProblemMode() {
		_checkAnswerButton.interactable = false;
		_nextProblemButton.interactable = true;
		LeanTween.value(_nextProblemButton.gameObject, _nextProblemButtonCanvasGroup.alpha, 1, 0.1f).setOnUpdate((float _a) => {
			_nextProblemButtonCanvasGroup.alpha = _a;
		});
		_nextProblemButtonCanvasGroup.blocksRaycasts = true;
	}

    public virtual void resetButtonsAndScore() {
		setButtonToCheckMode();
		_scoreText.text = "--";
		_scoreText.color = _neutralColor;
	}

	protected bool graphDoesNotMeetRequirements() {
		// r is compared after rounding to two decimals, so 0.954 counts as 0.95.
		if (_requiredR != _roundedR || _bestFitGraphLine.RealYIntercept < _minYIntercept || _bestFitGraphLine.RealYIntercept > _maxYIntercept) {
			return true;
		}
		return false;
	}
}
