/*
 * Animates drawing a sample and moving its mean between graphs. A take-sample animation spawns one
 * square per sampled value over the matching population-graph node and stacks repeats of a value
 * downward. The squares blink, then fly to the sample group, fade and are destroyed. A sample-mean
 * animation blinks the group's mean line, clones it, and flies, rotates and fades the clone toward
 * the sample-means graph. Fast variants shorten the timings. isAnimatingTakeSample and
 * isAnimatingSampleMean stay true until their coroutines finish. Node RectTransforms are cached on
 * the first take-sample run and shared by both variants. Highlight methods tween graph backgrounds
 * to the highlight colour or to clear over 0.2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WellFired;

public class TakeSampleAnimator : MonoBehaviour
{
    [SerializeField]
    private Image _populationGraphBackground;
    [SerializeField]
    private Image _meanOfSampleMeansGraphBackground;

    [SerializeField]
    private WMG_Series _populationSeries;

    [SerializeField]
    private RectTransform _populationSeriesNodeParentRTrans;

    /// <summary>
    /// Filled once. After the parent is removed, index k holds the node for sample value k + 1.
    /// </summary>
    private List<RectTransform> _wmgNodesRectTransforms = new List<RectTransform>();

    [SerializeField]
    private GameObject _sampleMeansGraph;
    
    [SerializeField]
    GameObject sampleSquareImagePrefab;

    private List<GameObject> _sampleSquares = new List<GameObject>();

    /// <summary>
    /// Set after the first fill and never cleared, so the cached nodes and square size are reused
    /// for all later samples.
    /// </summary>
    bool gotWMGNodeRectTransforms = false;
    public bool isAnimatingTakeSample = false;
    public bool isAnimatingSampleMean = false;

    

    [SerializeField]
    private Color _backgroundHighlightColor;

    /// <summary>
    /// Both come from node 7: width is that node's width, and height is one unit of count in that
    /// node's pixels.
    /// </summary>
    private float _sampleSquareWidth;
    private float _sampleSquareHeight;
    
    //Sample
    public void doTakeSampleAnimation(List<int> sampleValues, CLTSampleGroup cltSampleGroup)
    {
        StartCoroutine(doTakeSampleAnimationCoroutine(sampleValues, cltSampleGroup));
    }

    public void doTakeSampleAnimationFast(List<int> sampleValues, CLTSampleGroup cltSampleGroup)
    {
        StartCoroutine(doTakeSampleAnimationFastCoroutine(sampleValues, cltSampleGroup));
    }

    private IEnumerator doTakeSampleAnimationCoroutine(List<int> sampleValues, CLTSampleGroup cltSampleGroup)
    {
        isAnimatingTakeSample = true;

        // Read up front; later used to aim the squares half the group's height, times canvas
        // scale, above its position.
        float sampleGroupHeight = cltSampleGroup.GetComponent<RectTransform>().rect.height;

        //get RTrans of WMGNodes
        if (!gotWMGNodeRectTransforms)
        {
            _wmgNodesRectTransforms.AddRange(_populationSeriesNodeParentRTrans.GetComponentsInChildren<RectTransform>());
            // GetComponentsInChildren includes the parent's own RectTransform first, so removing
            // element 0 leaves its descendants.
            _wmgNodesRectTransforms.Remove(_wmgNodesRectTransforms[0]);
            _sampleSquareWidth = _wmgNodesRectTransforms[7].rect.width; //the width of a node. 
            // Height per unit of count: a node 120 high with y value 12 gives squares 10 high.
            // Node 7 needs a non-zero y.
            _sampleSquareHeight = _wmgNodesRectTransforms[7].rect.height / _populationSeries.pointValues[7].y;
            gotWMGNodeRectTransforms = true;
        }

        _sampleSquares.Clear();

        //To keep track of #sampled value. Keeps stacked nodes within the node location (rather than just placed at the index on the node corresponding to x = _sampleSize)
        Dictionary<int, int> xValCounts = new Dictionary<int, int>();
        // Dictionary.Add throws if two points truncate to the same integer x.
        for (int i = 0; i < _populationSeries.pointValues.Count; i++)
        {
            xValCounts.Add((int)_populationSeries.pointValues[i].x, 0);
        }

        for (int i = 0; i < sampleValues.Count; i++)
        {
            // Sample value v uses node v - 1, so values must start at 1 and not exceed the node
            // count.
            RectTransform _parentWMGNode = _wmgNodesRectTransforms[sampleValues[i]-1];

            // Shifts the spawn right by half a node width, converted to world units by the canvas
            // scale.
            Vector3 spawnPos = new Vector3(_parentWMGNode.transform.position.x + (_sampleSquareWidth / 2) * SimCanvasAttributes.canvasScale, _parentWMGNode.transform.position.y, _parentWMGNode.transform.position.z);
            GameObject sampleSquare = Instantiate(sampleSquareImagePrefab, spawnPos, Quaternion.identity);
            sampleSquare.GetComponent<RectTransform>().sizeDelta = new Vector2(7f, _sampleSquareHeight);
            // SetParent keeps the world position by default, so the spawn offset survives the
            // reparent.
            sampleSquare.transform.SetParent(_parentWMGNode);
            // Local y = node height - half a square - count × square height - random jitter in [0,
            // node height - square height]. For a node 120 high, squares 10 high and the third
            // square of a value, that is 95 minus up to 110.
            sampleSquare.transform.localPosition += new Vector3(0, _parentWMGNode.rect.height -_sampleSquareHeight/2 - xValCounts[sampleValues[i]] * _sampleSquareHeight - UnityEngine.Random.Range(0f, _parentWMGNode.rect.height - _sampleSquareHeight));

            // Incremented after placement so the next square of the same value sits one square
            // lower.
            xValCounts[sampleValues[i]]++;

            _sampleSquares.Add(sampleSquare);

        }
        

        float fadeTime = 0.1f;
        int numLoops = 4;
        
        // Computes 0.1 × 4 × 2 + 0.1 = 0.9 s before the squares start moving.
        float secondsToWait = fadeTime * numLoops * 2 + 0.1f;

        //Fade out the sample squares
        for (int i = 0; i < _sampleSquares.Count; i++)
        {
            LeanTween.alpha(_sampleSquares[i].GetComponent<RectTransform>(), 0f, fadeTime).setLoopPingPong(numLoops);
        }

        yield return new WaitForSeconds(secondsToWait);

        // Built with two components, so z is 0.
        Vector3 moveTo = new Vector3(cltSampleGroup.transform.position.x, cltSampleGroup.transform.position.y + (sampleGroupHeight / 2) * SimCanvasAttributes.canvasScale);

        //Move the sample squares to the position of the sample group.
        for (int i = 0; i < _sampleSquares.Count; i++)
        {
            LeanTween.move(_sampleSquares[i], moveTo, 1f).setEase(LeanTweenType.easeInQuad);
            LeanTween.alpha(_sampleSquares[i].GetComponent<RectTransform>(), 0f, 1f);
            // Yields a frame per square, so the squares set off one frame apart.
            yield return null;
        }

        // Each square is destroyed only once its tweens end, and the flag clears only after all
        // are gone.
        for (int i = 0; i < _sampleSquares.Count; i++)
        {
            while (LeanTween.isTweening(_sampleSquares[i]))
                yield return null;
            Destroy(_sampleSquares[i]);

        }
        isAnimatingTakeSample = false;


    }
    
    private IEnumerator doTakeSampleAnimationFastCoroutine(List<int> sampleValues, CLTSampleGroup cltSampleGroup)
    {
        isAnimatingTakeSample = true;

        float sampleGroupHeight = cltSampleGroup.GetComponent<RectTransform>().rect.height;

        //get RTrans of WMGNodes
        if (!gotWMGNodeRectTransforms)
        {
            _wmgNodesRectTransforms.AddRange(_populationSeriesNodeParentRTrans.GetComponentsInChildren<RectTransform>());
            _wmgNodesRectTransforms.Remove(_wmgNodesRectTransforms[0]);
            _sampleSquareWidth = _wmgNodesRectTransforms[7].rect.width; //the width of a node. 
            _sampleSquareHeight = _wmgNodesRectTransforms[7].rect.height / _populationSeries.pointValues[7].y;
            gotWMGNodeRectTransforms = true;
        }

        _sampleSquares.Clear();

        //To keep track of #sampled value. Keeps stacked nodes within the node location (rather than just placed at the index on the node corresponding to x = _sampleSize)
        Dictionary<int, int> xValCounts = new Dictionary<int, int>();
        for (int i = 0; i < _populationSeries.pointValues.Count; i++)
        {
            xValCounts.Add((int)_populationSeries.pointValues[i].x, 0);
        }

        for (int i = 0; i < sampleValues.Count; i++)
        {
            RectTransform _parentWMGNode = _wmgNodesRectTransforms[sampleValues[i]-1];

            Vector3 spawnPos = new Vector3(_parentWMGNode.transform.position.x + (_sampleSquareWidth / 2) * SimCanvasAttributes.canvasScale, _parentWMGNode.transform.position.y, _parentWMGNode.transform.position.z);
            GameObject sampleSquare = Instantiate(sampleSquareImagePrefab, spawnPos, Quaternion.identity);
            sampleSquare.GetComponent<RectTransform>().sizeDelta = new Vector2(7f, _sampleSquareHeight);
            sampleSquare.transform.SetParent(_parentWMGNode);
            sampleSquare.transform.localPosition += new Vector3(0, _parentWMGNode.rect.height -_sampleSquareHeight/2 - xValCounts[sampleValues[i]] * _sampleSquareHeight - UnityEngine.Random.Range(0f, _parentWMGNode.rect.height - _sampleSquareHeight));

            xValCounts[sampleValues[i]]++;

            _sampleSquares.Add(sampleSquare);

        }
        float fadeTime = 0.1f;
        int numLoops = 1;

        float secondsToWait = fadeTime * numLoops * 2 + 0.1f;


        //Fade out the sample squares
        for (int i = 0; i < _sampleSquares.Count; i++)
        {
            LeanTween.alpha(_sampleSquares[i].GetComponent<RectTransform>(), 0f, fadeTime).setLoopPingPong(numLoops);
        }

        // Waits 2 × 0.1 = 0.2 s here, the length of one ping-pong with a single loop.
        yield return new WaitForSeconds(2 * fadeTime);

        Vector3 moveTo = new Vector3(cltSampleGroup.transform.position.x, cltSampleGroup.transform.position.y + (sampleGroupHeight / 2) * SimCanvasAttributes.canvasScale);

        //Move the sample squares to the position of the sample group.
        for (int i = 0; i < _sampleSquares.Count; i++)
        {
            // Flight and fade both last 0.2 s, against 1 s in the normal variant.
            LeanTween.move(_sampleSquares[i], moveTo, 0.2f).setEase(LeanTweenType.easeInQuad);
            LeanTween.alpha(_sampleSquares[i].GetComponent<RectTransform>(), 0f, 0.2f);
            yield return null;
        }

        for (int i = 0; i < _sampleSquares.Count; i++)
        {
            while (LeanTween.isTweening(_sampleSquares[i]))
                yield return null;
            Destroy(_sampleSquares[i]);

        }
        isAnimatingTakeSample = false;
    }

    //Sample Mean
    public void doSampleMeanAnimation(CLTSampleGroup sampleGroup)
    {
        StartCoroutine(doSampleMeanAnimationCoroutine(sampleGroup));
    }

    public void doSampleMeanAnimationFast(CLTSampleGroup sampleGroup)
    {
        StartCoroutine(doSampleMeanAnimationFastCoroutine(sampleGroup));
    }

    IEnumerator doSampleMeanAnimationCoroutine(CLTSampleGroup cltSampleGroup)
    {
        isAnimatingSampleMean = true;

        float fadeTime = 0.1f;
        int numLoops = 4;

        // Waits 0.1 × 4 × 2 + 0.1 = 0.9 s before cloning.
        float secondsToWait = fadeTime * numLoops * 2 + 0.1f;

        LeanTween.alpha(cltSampleGroup.sampleMeanLineManager.SampleMeanLine.rectTransform, 0f, fadeTime).setLoopPingPong(numLoops);

        yield return new WaitForSeconds(secondsToWait);

        GameObject clonedMeanLine = Instantiate(cltSampleGroup.sampleMeanLineManager.SampleMeanLine.gameObject, cltSampleGroup.sampleMeanLineManager.SampleMeanLine.transform.position, Quaternion.identity);
        // Parented to the sample group first so the y scale of 30 is set relative to it; the
        // second SetParent keeps the world transform.
        clonedMeanLine.transform.SetParent(cltSampleGroup.transform);
        clonedMeanLine.transform.localScale = new Vector3(cltSampleGroup.sampleMeanLineManager.SampleMeanLine.transform.localScale.x, 30);
        clonedMeanLine.transform.SetParent(_sampleMeansGraph.transform);

        float flyTime = 1f;
        float flyFadeTime = 1.5f;
        // Movement takes 1 s while fade and rotation take 1.5 s, so the wait below lasts until the
        // longer tweens end.
        LeanTween.move(clonedMeanLine, _sampleMeansGraph.transform.position, flyTime).setEase(LeanTweenType.easeInQuad);
        LeanTween.alpha(clonedMeanLine.GetComponent<RectTransform>(), 0f, flyFadeTime);
        LeanTween.rotateZ(clonedMeanLine, 90, flyFadeTime).setEase(LeanTweenType.easeInQuad);

        while (LeanTween.isTweening(clonedMeanLine))
            yield return null;
        
        
        // The clone is destroyed before the flag clears, so a poller never sees the flag false
        // while the clone remains.
        Destroy(clonedMeanLine);
        isAnimatingSampleMean = false;

    }

    IEnumerator doSampleMeanAnimationFastCoroutine(CLTSampleGroup cltSampleGroup)
    {
        isAnimatingSampleMean = true;

        float fadeTime = 0.2f;
        int numLoops = 2;

        // Computes 0.2 × 2 × 2 + 0.1 = 0.9 s, the same wait as the normal variant; only the blink
        // rhythm differs.
        float secondsToWait = fadeTime * numLoops * 2 + 0.1f;

        LeanTween.alpha(cltSampleGroup.sampleMeanLineManager.SampleMeanLine.rectTransform, 0f, fadeTime).setLoopPingPong(numLoops);

        yield return new WaitForSeconds(secondsToWait);

        GameObject clonedMeanLine = Instantiate(cltSampleGroup.sampleMeanLineManager.SampleMeanLine.gameObject, cltSampleGroup.sampleMeanLineManager.SampleMeanLine.transform.position, Quaternion.identity);
        clonedMeanLine.transform.SetParent(cltSampleGroup.transform);
        clonedMeanLine.transform.localScale = new Vector3(cltSampleGroup.sampleMeanLineManager.SampleMeanLine.transform.localScale.x, 30);
        clonedMeanLine.transform.SetParent(_sampleMeansGraph.transform);

        // Flight timings match the normal variant, so the fast version saves no time after the
        // blink.
        float flyTime = 1f;
        float flyFadeTime = 1.5f;
        LeanTween.move(clonedMeanLine, _sampleMeansGraph.transform.position, flyTime).setEase(LeanTweenType.easeInQuad);
        LeanTween.alpha(clonedMeanLine.GetComponent<RectTransform>(), 0f, flyFadeTime);
        LeanTween.rotateZ(clonedMeanLine, 90, flyFadeTime).setEase(LeanTweenType.easeInQuad);

        while (LeanTween.isTweening(clonedMeanLine))
            yield return null;
        
        
        Destroy(clonedMeanLine);
        isAnimatingSampleMean = false;

    }

    // Highlight 

    public void setPopulationGraphHiglightOn()
    {
        // The highlight methods all tween over 0.2 s; the off versions fade to fully transparent.
        LeanTween.color(_populationGraphBackground.rectTransform, _backgroundHighlightColor, 0.2f);
    }

    public void setPopulationGraphHiglightOff()
    {
        LeanTween.color(_populationGraphBackground.rectTransform, Color.clear, 0.2f);
    }

    public void setMeanOfSampleMeansGraphHighlightOn()
    {
        LeanTween.color(_meanOfSampleMeansGraphBackground.rectTransform, _backgroundHighlightColor, 0.2f);
    }

    public void setMeanOfSampleMeansGraphHiglightOff()
    {
        LeanTween.color(_meanOfSampleMeansGraphBackground.rectTransform, Color.clear, 0.2f);
    }

    public void setSampleGraphHighlightOn(CLTSampleGroup cltSampleGroup)
    {
        LeanTween.color(cltSampleGroup.graphBackground.rectTransform, _backgroundHighlightColor, 0.2f);
    }

    public void setSampleGraphHighlightOff(CLTSampleGroup cltSampleGroup)
    {
        LeanTween.color(cltSampleGroup.graphBackground.rectTransform, Color.clear, 0.2f);
    }
}
