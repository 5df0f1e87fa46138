using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// purpose of MeanLine is to create a visual representation of the population mu and provide a mechanism for 
// adding a MeanLine representing the sample mean to that visual representation of the population mu.
// mean lines can be added as they originate (at the moment) only from a histogram displaying population data.
public class MeanLineManager : SupplementalGraph
{

    // the variables that make this work
    [SerializeField] protected WMG_Axis_Graph _targetMeanGraph;
    [SerializeField] protected WMG_Series _targetMeanSeries;
    [SerializeField] protected TextMeshProUGUI meanText;
    [SerializeField] protected TextMeshProUGUI nSizeText;
    protected GameObject _meanSeriesPopMeanBar;
    protected Image _meanSeriesPopMeanBarImage;
    [SerializeField] protected Image _xAxisLine;
    [SerializeField] protected Image _populationMeanLine;
	[SerializeField] protected Image _populationMu;
	[SerializeField] protected Color _popMuOriginalColor;
    [SerializeField] protected float _meanLineScale;
    [SerializeField] protected float _meanLineYOffset;
    [SerializeField] protected Vector2 _meanLineSize;
    protected float _meanBarHeight;
	float _nSize; // internal secret nSize
	public float NSize // received by SampleMeanManager for use in nSize text
	{
		get
		{
			return _nSize;
		}
	}
	protected GameObject _meanSeriesNodeParent;
    protected bool _gotMeanSeriesBars = false;
	protected bool _isFirstTimeShowingMeanLine = true;
	protected bool _hidingMeanLine = false;
	protected float _sumOfWeightedValues;
	protected float _sumOfWeights;
	protected float _weightedMean;
	public float WeightedMean
	{
		get
		{
			return _weightedMean;
		}
	}

	public virtual void OnEnable()
	{

	}
    
    public virtual void OnDisable()
    {

    }


    // other initializations
    public virtual void Start()
    {
		_meanSeriesNodeParent = _targetMeanSeries.transform.Find("nodeParent").gameObject;

        // set up and hide the meanLine component temporarily until it receives data.
        _populationMeanLine.rectTransform.sizeDelta = _meanLineSize;
		_populationMeanLine.color = Color.clear;

		_isFirstTimeShowingMeanLine = true;
	}
    
    private void Clear()
    {
        LeanTween.color(_populationMeanLine.rectTransform, Color.clear, .2f);
		LeanTween.alpha(_populationMu.rectTransform, 0, .1f);
        meanText.text = "MEAN: --";
        nSizeText.text = "n = " + 0;
    }

	public virtual void setNSizeText()
	{
		// get the graph's internal NSize by adding all the y values it contains
		_nSize = 0;
		// The sum of all bar heights gives n. Example: bars of 3, 5 and 2 give n = 10.
		for(int i = 0; i < _targetSeries.pointValues.Count; i++)
		{
			_nSize += _targetSeries.pointValues[i].y;
		}

		// set the sampleMeanNSizeText to reflect that secret nSize.
        nSizeText.text = "n = " + _nSize.ToString();
	}

    public virtual float getGraphMean()
	{
		// calculate a weighted mean
		_sumOfWeightedValues = 0;
		_sumOfWeights = 0;
		for(int i = 0; i < _targetSeries.pointValues.Count; i++)
		{
			_sumOfWeights += _targetSeries.pointValues[i].y;
			_sumOfWeightedValues += (_targetSeries.pointValues[i].x * _targetSeries.pointValues[i].y);
		}
		// Mean weighted by frequency. Example: x = 1, 2, 3 with y = 3, 5, 2 gives (3 + 10 + 6) /
		// 10 = 1.9. An empty or all-zero series gives 0/0 = NaN, which hides the line and reports
		// 0.
		_weightedMean = _sumOfWeightedValues / _sumOfWeights;

		if(!float.IsNaN(_weightedMean))
		{
			// show alive mean
			_hidingMeanLine = false;
		}
		else
		{
			_hidingMeanLine = true;
			_weightedMean = 0;
		}

		StartCoroutine(setMeanLine());

		return _weightedMean;
    }

    public virtual void setMeanText()
    {
        // convert weightedMean to a rounded two-digit-decimal string and set meanText with it
        float roundedMean = Mathf.Round(_weightedMean * 100.0f) / 100.0f;
		meanText.text = "MEAN: " + roundedMean.ToString();
    }

    public virtual IEnumerator setMeanLine()
    {
		// The bar marking the mean stands at half the height of the y axis, so it stays in view
		// whatever the axis maximum is.
		_meanBarHeight = _targetMeanGraph.yAxis.AxisMaxValue * .5f;

		// Assumes the mean series already holds at least one point; it is overwritten and never
		// added.
		_targetMeanSeries.pointValues[0] = new Vector2(_weightedMean, _meanBarHeight);

		if(_isFirstTimeShowingMeanLine)
		{
			// The first time, a short wait gives the graph a chance to build its node objects
			// before they are looked up.
			yield return new WaitForSeconds(.1f);
			_isFirstTimeShowingMeanLine = false;
		}

		StartCoroutine(getNodeParents());

        // The line can only be parented to the bar once getNodeParents has found it.
        while(!_gotMeanSeriesBars)
        {
            yield return null;
        }

		// Once it is parented to the bar, the line follows the bar as the graph moves it to the
		// new mean.
		_populationMeanLine.transform.SetParent( _meanSeriesPopMeanBar.transform );

		if(!_hidingMeanLine)
		{
			LeanTween.color(_populationMeanLine.rectTransform, _popMuOriginalColor, 0.1f);
			// set new location for meanLine, but make it a hover above and to the right of the top of the bar.
			Vector3 moveTo = new Vector3(_meanSeriesPopMeanBarImage.rectTransform.rect.width / 2, 0);

			_populationMeanLine.transform.localPosition = moveTo;
		}
		else
		{
			LeanTween.color(_populationMeanLine.rectTransform, Color.clear, 0.1f);				
		}

		// The mu symbol is repositioned every frame while the line tweens, so it stays on top of
		// the line.
		while(LeanTween.isTweening( _populationMeanLine.gameObject ))
		{
			setMeanSymbols();
			yield return null;
		}

		setMeanSymbols();
	}

	public virtual void hideMeanLines()
	{

		// Resetting this flag brings back the short wait the next time the line is shown.
		_isFirstTimeShowingMeanLine = true;
		LeanTween.color(_populationMeanLine.rectTransform, Color.clear, 0.1f);
		LeanTween.color(_populationMu.rectTransform, Color.clear, 0.1f);
	}

    public virtual IEnumerator getNodeParents()
    {
		yield return null;

		WMG_Node[] _nodes = new WMG_Node[1];
		while (_meanSeriesPopMeanBar == null)
        {
            // Retries every frame until the graph has created its first node. Only node 0 is used.
            _nodes = _meanSeriesNodeParent.transform.GetComponentsInChildren<WMG_Node>();
            if (_nodes.Length < 1) { yield return null; continue; }
			_meanSeriesPopMeanBar = _nodes[0].gameObject;
			_meanSeriesPopMeanBarImage = _meanSeriesPopMeanBar.GetComponent<Image>();
			yield return null;
        }
        _gotMeanSeriesBars = true;
    }

    public virtual void getPopulationMean()
	{
		getGraphMean();
		setMeanText();
    }

	public virtual void setMeanSymbols()
	{
		// The symbol sits just above the line: the line's top is its scaled height times the
		// canvas scale, and half the symbol's own height is added so that its centre lands there.
		_populationMu.transform.position =  new Vector3(
			_populationMeanLine.transform.position.x, // x remains the same
			_populationMeanLine.transform.position.y + (_populationMeanLine.rectTransform.rect.height * _populationMeanLine.rectTransform.localScale.y * SimCanvasAttributes.canvasScale) + (_populationMu.rectTransform.rect.height / 2 * SimCanvasAttributes.canvasScale), // y gets adjusted
			_populationMeanLine.transform.position.z // also remians the same
		);

		if(!_hidingMeanLine)
		{
			// A new fade is started only when none is running, so calls made every frame don't
			// stack tweens.
			if(!LeanTween.isTweening(_populationMu.gameObject))
			{
				LeanTween.value(_populationMu.gameObject, _populationMu.color, _popMuOriginalColor, 0.1f).setOnUpdate((Color _c) =>{ _populationMu.color = _c; });
			}
		}
		else
		{
			if(!LeanTween.isTweening(_populationMu.gameObject))
			{
				LeanTween.value(_populationMu.gameObject, _populationMu.color, Color.clear, 0.1f).setOnUpdate((Color _c) =>{ _populationMu.color = _c; });
			}
		}

	}

	public virtual void hideMeanSymbols()
	{

		_populationMu.transform.position =  new Vector3(
			_populationMeanLine.transform.position.x, // x remains the same
			_populationMeanLine.transform.position.y + (_populationMeanLine.rectTransform.rect.height / 2 * _populationMeanLine.rectTransform.localScale.y * SimCanvasAttributes.canvasScale), // y gets adjusted
			_populationMeanLine.transform.position.z // also remians the same
		);

		// Any running fade is cancelled first, so the fade to clear always wins. The symbol is
		// placed at half the line height rather than above its top.
		LeanTween.cancel(_populationMu.gameObject);
		LeanTween.value(_populationMu.gameObject, _populationMu.color, Color.clear, 0.1f).setOnUpdate((Color _c) =>{ _populationMu.color = _c; });

	}
}
