/*
 * Computes the population's weighted mean and shows it three ways: as text, as a vertical line and
 * as a mu symbol. An "OnNewPopulation" event runs getPopulationMean, which calls getGraphMean and
 * then setMeanText. getGraphMean fills _weightedMean and starts setMeanLines. setMeanLines moves
 * the mean series' single point to the mean and waits for getNodeParents to find that series' bar
 * node. It then reparents the line onto the bar and grows it, keeping mu on top. "ClearPopulation"
 * shrinks the line, fades mu and resets the text.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CLTMeanLineManager : MonoBehaviour
{
    [SerializeField]
    protected TextMeshProUGUI meanText;
    protected GameObject _meanSeriesPopMeanBar;
    protected Image _meanSeriesPopMeanBarImage;
    [SerializeField]
    protected Image _populationMeanLine;
        [SerializeField]
    protected Image _populationMu;
    [SerializeField]
    protected float _meanLineScale;
    [SerializeField]
    protected float _meanLineYOffset;
    [SerializeField]
    protected WMG_Series _populationSeries;
    [SerializeField]
    protected WMG_Series _populationMeanSeries;
    protected GameObject _meanSeriesNodeParent;
    /// <summary>
    /// Set once getNodeParents has found the bar. Nothing sets it back to false, so later
    /// setMeanLines calls stop waiting at once.
    /// </summary>
    protected bool _gotMeanSeriesBars = false;
    
    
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
        CLTEventManager.StartListening("OnNewPopulation", getPopulationMean);
        CLTEventManager.StartListening("ClearPopulation", ClearPopulation);
    }

    public virtual void OnDisable()
    {
        CLTEventManager.StopListening("OnNewPopulation", getPopulationMean);
        CLTEventManager.StopListening("ClearPopulation", ClearPopulation);
    }

    void Start()
    {
        _meanSeriesNodeParent = _populationMeanSeries.transform.Find("nodeParent").gameObject;
    }

    void ClearPopulation()
    {
        LeanTween.scaleY(_populationMeanLine.gameObject, 0f, .1f);
        LeanTween.alpha(_populationMu.rectTransform, 0f, .1f);

        meanText.text = "MEAN: --";

    }



    /// <summary>
    /// Each point's x is weighted by its y: points (1,2) and (3,2) give 8 / 4 = 2. If every y is
    /// zero, the float division yields NaN.
    /// </summary>
    public virtual float getGraphMean()
    {
        _sumOfWeightedValues = 0;
        _sumOfWeights = 0;
        for (int i = 0; i < _populationSeries.pointValues.Count; i++)
        {
            _sumOfWeights += _populationSeries.pointValues[i].y;
            _sumOfWeightedValues += _populationSeries.pointValues[i].x * _populationSeries.pointValues[i].y;
        }

        _weightedMean = _sumOfWeightedValues / _sumOfWeights;

        StartCoroutine(setMeanLines());
        return _weightedMean;
    }

    public virtual void setMeanText()
    {
        // Rounds to two decimals: 3.14159 becomes 314.159, then 314, then 3.14.
        float weightedMean = Mathf.Round(_weightedMean * 100) / 100;

        meanText.text = "MEAN: " + weightedMean.ToString();
    }

    public virtual void clearMeanText()
    {
        meanText.text = "MEAN: --";
    }


    public virtual IEnumerator setMeanLines()
    {
        _populationMeanSeries.pointValues[0] = new Vector2(_weightedMean, 10);

        StartCoroutine(getNodeParents());

        // The line is parented to the bar node, so it can't be placed until that node exists.
        while (!_gotMeanSeriesBars)
            yield return null;

        _populationMeanLine.transform.SetParent(_meanSeriesPopMeanBar.transform);

        // Half the bar's width puts the line at the bar's horizontal centre.
        Vector3 moveTo = new Vector3(_meanSeriesPopMeanBarImage.rectTransform.rect.width / 2, _meanLineYOffset);
        _populationMeanLine.transform.localPosition = moveTo;

        LeanTween.scaleY(_populationMeanLine.gameObject, _meanLineScale, 1f).setEase(LeanTweenType.easeOutExpo);

        // Mu is moved every frame while the scale tween runs, then once more so it ends at the
        // line's final height.
        while (LeanTween.isTweening(_populationMeanLine.gameObject))
        {
            setMeanSymbols();
            yield return null;
        }
        setMeanSymbols();
    }

    public virtual IEnumerator getNodeParents()
    {

        // Waits one frame, then polls each frame until the mean series has created a node. The
        // first node found is kept for all later calls.
        yield return null;

        WMG_Node[] nodes;
        while (_meanSeriesPopMeanBar == null)
        {   
            nodes = _meanSeriesNodeParent.transform.GetComponentsInChildren<WMG_Node>();
            if (nodes.Length < 1) { yield return null; continue; }
            _meanSeriesPopMeanBar = nodes[0].gameObject;
            _meanSeriesPopMeanBarImage = _meanSeriesPopMeanBar.GetComponent<Image>();
            yield return null;
        }

        _gotMeanSeriesBars = true;
    }


    void getPopulationMean()
    {
        getGraphMean();
        setMeanText();
    }

    public virtual void setMeanSymbols()
    {
        // Puts mu half the line's scaled height above the line's position; canvasScale converts
        // that height to world units.
        _populationMu.transform.position = new Vector3(_populationMeanLine.transform.position.x, _populationMeanLine.transform.position.y + _populationMeanLine.rectTransform.rect.height / 2 * _populationMeanLine.rectTransform.localScale.y * SimCanvasAttributes.canvasScale, _populationMeanLine.transform.position.z);
        LeanTween.alpha(_populationMu.rectTransform, 1f, .1f);
    }
}
