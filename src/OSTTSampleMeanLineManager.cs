/*
 * Computes the sample mean from the bin's items and places the mean bar and the population-mean
 * line on the mean graph, then raises OnSetMean once they have settled.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;


public class OSTTSampleMeanLineManager : MeanLineManager
{

    [SerializeField] private OSTTSampleBin _osttSampleBin;
    public float realMean;

    ///// <summary>
    ///// Set mean graph attributes
    ///// </summary>
    public override float getGraphMean()
    {
        float sumOfSize = 0f;

        for (int i = 0; i < _osttSampleBin.sample.Count; i++)
        {
            sumOfSize += _osttSampleBin.sample[i].GetComponent<OSTTDataItem>().size;
        }
        // Float division: sizes 2, 4 and 9 give 15 / 3 = 5, and an empty sample gives 0 / 0, which
        // is NaN rather than an exception. The mean is returned at once, before the coroutine has
        // placed the lines.
        float mean = sumOfSize / _osttSampleBin.sample.Count;
        StartCoroutine(setMeanLines(mean));
        return mean;
    }

    public void setNSizeText(int n)
    {
        nSizeText.text = "n = " + n.ToString();
    }

    public void setMeanText(float mean)
    {
        float roundedMean = Mathf.Round(mean * 100f) / 100f;
        meanText.text = roundedMean.ToString();
    }

    public IEnumerator setMeanLines(float mean)
    {
        // Stored first so that OnSetMean listeners and the results text read this value.
        realMean = mean;
        // The bar is drawn at half the y-axis maximum, for example 10 for a maximum of 20.
        _meanBarHeight = _targetMeanGraph.yAxis.AxisMaxValue * 0.5f;
        _targetMeanSeries.pointValues[0] = new Vector2(realMean, _meanBarHeight);

        StartCoroutine(getNodeParents());
        while (!_gotMeanSeriesBars)
        {
            yield return null;
        }

        _populationMeanLine.transform.SetParent(_meanSeriesPopMeanBar.transform);

        if (!_hidingMeanLine)
        {
            _populationMeanLine.transform.localScale = new Vector2(_populationMeanLine.transform.localScale.x, _meanLineScale);
            Vector3 moveTo = new Vector3(_meanSeriesPopMeanBarImage.rectTransform.rect.width / 2, _meanLineYOffset);
            _populationMeanLine.transform.localPosition = moveTo;
        }
        else
        {
            _populationMeanLine.transform.localScale = new Vector2(_populationMeanLine.transform.localScale.x, 0);
        }


        // The symbols follow the line every frame while it tweens and are set once more when it
        // stops; only then is OnSetMean raised.
        while (LeanTween.isTweening(_populationMeanLine.gameObject))
        {
            setMeanSymbols();
            yield return null;
        }
        setMeanSymbols();
        OSTTEventManager.TriggerEvent("OnSetMean");
    }
}
