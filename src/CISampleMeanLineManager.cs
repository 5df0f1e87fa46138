/*
 * Mean line for one sample bin: getGraphMean averages the sizes of the bin's cloned items and
 * starts setMeanLine, which places the mean bar on the mean graph and attaches the mean line to
 * that bar.
 */
using UnityEngine;
using System.Collections;

public class CISampleMeanLineManager : MeanLineManager {

    [SerializeField]
    private float _muYOffset;
    private GameObject _muOriginalParent;
    [SerializeField]
    private CISampleBin _ciSampleBin;
    public float realMean;

    public override void Start() {
        base.Start();
        _populationMeanLine.color = _popMuOriginalColor;
    }

    public void setNSizeText(int n) {
        nSizeText.text = "n = " + n.ToString();
    }

    public void setMeanText(float mean) {
        // Rounds to two decimals. Example: 5.4567 becomes 545.67, rounds to 546, and shows as
        // 5.46.
        float meanRounded = Mathf.Round(mean * 100) / 100f;
        meanText.text = meanRounded.ToString();
    }

    public override float getGraphMean() {

        // sum up all values in sample, divide by n (sample.Count)

        float sum = 0;
        float result = 0;

        // for each sample data item..
        for (int i = 0; i < _ciSampleBin.sample.Count; i++) {

            // get size
            sum += _ciSampleBin.sample[i].GetComponent<CIDataItem>().size;
        }

        // An empty sample gives 0 / 0, which is NaN for floats.
        result = sum / _ciSampleBin.sample.Count;

        StartCoroutine(setMeanLine(result));

        return result;
    }

    public IEnumerator setMeanLine(float mean) {
        realMean = mean;
        // The bar is half the current y-axis maximum, so it scales with the axis the sample bin
        // has set.
        _meanBarHeight = _targetMeanGraph.yAxis.AxisMaxValue * 0.5f;
        _targetMeanSeries.pointValues[0] = new Vector2(realMean, _meanBarHeight);
        StartCoroutine(getNodeParents());
        // Waits frame by frame until _gotMeanSeriesBars is true, because the following lines
        // parent and place the line using _meanSeriesPopMeanBar.
        while (!_gotMeanSeriesBars) {
            yield return null;
        }
        _populationMeanLine.transform.SetParent(_meanSeriesPopMeanBar.transform);
        if (!_hidingMeanLine) {
            _populationMeanLine.transform.localScale = new Vector2(_populationMeanLine.transform.localScale.x, _meanLineScale);
            Vector3 newPos = new Vector3(((RectTransform)_meanSeriesPopMeanBarImage.transform).rect.width / 2, _meanLineYOffset);
            _populationMeanLine.transform.localPosition = newPos;
        } else {
            _populationMeanLine.transform.localScale = new Vector2(_populationMeanLine.transform.localScale.x, 0);
        }
        yield return null;
        setMeanSymbols();
    }


}
