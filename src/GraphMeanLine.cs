/*
 * Computes the weighted mean of a histogram series and shows it as a bar in a separate mean
 * series. A small line image is moved onto that bar and scaled up. A population line recomputes
 * its mean whenever CLTPopulationToggle announces a new population. Other lines only record the
 * announced colour; when their own mean is computed, they also place a second bar at the x of the
 * population mean series. The mean bars are found by polling the mean series' node parent each
 * frame until enough nodes exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GraphMeanLine : MonoBehaviour
{

    public bool isPopulationLine;

    [SerializeField]
    private GameObject _meanSeriesLocalMeanBar;  //the bar itself
    private Image _meanSeriesLocalMeanBarImage;

    [SerializeField]
    private GameObject _meanSeriesRemoteMeanBar;
    private Image _meanSeriesRemoteMeanBarImage;

    [SerializeField]
    private Image _localMeanLine;       //the little horizontal line
    private Color _populationColor;

    [SerializeField]
    private Image _remoteMeanLine;



    //dealing with the little mu symbol that appears on those lines:
    [SerializeField]
    private Image _muLocalMean;
    [SerializeField]
    private Image _muPopulationMean;

    [SerializeField]
    private float _meanLineScale;

    private Vector2 _muPosition;

    [SerializeField]
    public WMG_Series series;
    public WMG_Series meanSeries;
    [SerializeField]
    private GameObject meanSeriesNodeParent;
    private bool gotMeanSeriesLine = false;

    private float _weightedMean;

    [SerializeField]
    private WMG_Series _populationMeanSeries;
    private WMG_Series _populationSeries;

    private void OnEnable()
    {
        // OnDisable removes the handler chosen by the same flag, so isPopulationLine should not
        // change while the component is enabled.
        if (isPopulationLine)
        { CLTPopulationToggle.OnNewPopulation += getPopulationMean; }
        else
        { CLTPopulationToggle.OnNewPopulation += getPopulationColor; }
    }
    private void OnDisable()
    {
        if (isPopulationLine)
        { CLTPopulationToggle.OnNewPopulation -= getPopulationMean; }
        else
        { CLTPopulationToggle.OnNewPopulation -= getPopulationColor; }
    }

    // Use this for initialization
    void Start()
    {
        // These objects are found by name in the scene, so they must exist when Start runs.
        _populationMeanSeries = GameObject.Find("PopulationMeanSeries").GetComponent<WMG_Series>();
        _populationSeries = GameObject.Find("PopulationSeries").GetComponent<WMG_Series>();

        // This replaces the serialized _localMeanLine with the Image on this same object.
        _localMeanLine = GetComponent<Image>();
        meanSeriesNodeParent = meanSeries.transform.Find("nodeParent").gameObject;
    }

    public float getGraphMean()     //calculates the WEIGHTED mean of the graph! for a histogram, that means the points' X and Y positions both have to be used:
    {                               //each X is multiplied by its Y and summed, then divided by the sum of the Y's

        // A coroutine runs at once up to its first yield, which comes after _weightedMean is set,
        // so the returned value is already the new mean.
        StartCoroutine(getGraphMeanCoroutine());
        return _weightedMean;
    }

    IEnumerator getGraphMeanCoroutine()
    {
        float sumOfWeightedValues = 0;
        float sumOfWeights = 0;

        for(int i = 0; i < series.pointValues.Count; i++)
        {
            // Example: the points (1,2), (2,3) and (3,5) give weights summing to 10 and weighted
            // values summing to 23, so the mean is 2.3. If every y is 0, the division is 0/0 and
            // the mean is NaN.
            sumOfWeights += series.pointValues[i].y;
            sumOfWeightedValues += series.pointValues[i].x * series.pointValues[i].y;
        }

        _weightedMean = sumOfWeightedValues / sumOfWeights;

        yield return new WaitForSeconds(0.1f);
        // Point 0 holds this graph's mean at height 10. For a non-population line, point 1 copies
        // the population mean's x.
        meanSeries.pointValues[0] = new Vector2(_weightedMean, 10);
        if (!isPopulationLine)
        {
            meanSeries.pointValues[1] = new Vector2(_populationMeanSeries.pointValues[0].x, 10);
        }

        // The line image is reparented only after the mean bars exist.
        StartCoroutine(getNodeParent());
        while (!gotMeanSeriesLine)
            yield return null;


        //lerp the bar's height from 0 to the right nheight
        _localMeanLine.transform.parent = _meanSeriesLocalMeanBar.transform;
        // Puts the line at half the bar's width on x and keeps its current y.
        Vector3 localMoveTo = new Vector3(_meanSeriesLocalMeanBarImage.rectTransform.rect.width / 2, _localMeanLine.transform.localPosition.y);
        _localMeanLine.transform.localPosition = localMoveTo;
        // Grows the line's y scale to _meanLineScale over one second.
        LeanTween.scaleY(_localMeanLine.gameObject, _meanLineScale, 1f).setEase(LeanTweenType.easeOutExpo);


        if (!isPopulationLine)
        {
            _remoteMeanLine.color = _populationSeries.pointColor;

            _remoteMeanLine.transform.parent = _meanSeriesRemoteMeanBar.transform;
            Vector3 remoteMoveTo = new Vector3(_meanSeriesRemoteMeanBarImage.rectTransform.rect.width / 2, _remoteMeanLine.transform.localPosition.y);
            _remoteMeanLine.transform.localPosition = remoteMoveTo;
            LeanTween.scaleY(_remoteMeanLine.gameObject, _meanLineScale, 1f).setEase(LeanTweenType.easeOutExpo);
        }
    }

    IEnumerator getNodeParent()
    {
        // Waiting one frame gives the mean series a frame to build its nodes after pointValues
        // changed.
        yield return null;
        WMG_Node[] nodes = new WMG_Node[2];
        if (isPopulationLine)
        {
            while (_meanSeriesLocalMeanBar == null)
            {
                nodes = meanSeriesNodeParent.transform.GetComponentsInChildren<WMG_Node>();
                // Polls each frame until at least one node exists; node 0 becomes the local mean
                // bar.
                if (nodes.Length < 1) { yield return null; continue; }
                _meanSeriesLocalMeanBar = nodes[0].gameObject;
                _meanSeriesLocalMeanBarImage = _meanSeriesLocalMeanBar.GetComponent<Image>();
                yield return null;
            }
        }
        else
        {
            while (_meanSeriesLocalMeanBar == null || _meanSeriesRemoteMeanBar == null)
            {
                nodes = meanSeriesNodeParent.transform.GetComponentsInChildren<WMG_Node>();
                // Two nodes are needed. Node 0 is used as the local bar and node 1 as the remote
                // bar, matching the order of pointValues.
                if (nodes.Length < 2) { yield return null; continue; }
                _meanSeriesLocalMeanBar = nodes[0].gameObject;
                _meanSeriesRemoteMeanBar = nodes[1].gameObject;
                _meanSeriesLocalMeanBarImage = _meanSeriesLocalMeanBar.GetComponent<Image>();
                _meanSeriesRemoteMeanBarImage = _meanSeriesRemoteMeanBar.GetComponent<Image>();
                yield return null;
            }
        }

        // The flag stays true and the bars stay cached, so later mean updates do not wait again.
        gotMeanSeriesLine = true;
    }

    private void getPopulationMean(Color c)
    {
        print("getting population mean");
        // The colour argument is ignored; a new population only triggers a recompute.
        getGraphMean();
    }
    private void getPopulationColor(Color c)
    {
        _populationColor = c;
        print("popColor: " + _populationColor);
    }


    private void setMuSymbol()
    {
    }
}
