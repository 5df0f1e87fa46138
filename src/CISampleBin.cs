/*
 * One pooled sample bin: holds the cloned items of a single sample, counts them into a bar graph
 * over the shared frequency table, and computes the sample mean and a margin of error for its
 * confidence interval. CISampleTaker fills sample and then calls analyzeBin, which switches to the
 * bar view, has the mean line manager compute and show the mean, and tweens the
 * confidence-interval lines around it. CISamplesGroup fades bins in and out and sets their
 * frequency table.
 */
using UnityEngine;
using UnityEngine.UI;
using ObveNex;
using System.Collections.Generic;

public class CISampleBin : MonoBehaviour {

    [SerializeField]
    private CriticalZValueManager _critZValueManager;
    public CISamplesGroup _ciSamplesGroup;
    /// <summary>
    /// Cloned items in this bin; CISampleTaker clears it before adding each new sample.
    /// </summary>
    public List<GameObject> sample = new List<GameObject>();
    /// <summary>
    /// Maps each clone to the population item it was copied from.
    /// </summary>
    public Dictionary<GameObject, GameObject> clonesAndOriginals = new Dictionary<GameObject, GameObject>();
    [SerializeField]
    private WMG_Axis_Graph _barGraph;
    public WMG_Series series;
    public CISampleMeanLineManager sampleMeanLineManager;
    public ConfidenceIntervalLineManager _sampleConfidenceIntervalLineManager;
    [SerializeField]
    private ObveNex.FreqTable _frequencyTable;
    [SerializeField]
    private CanvasGroup _canvasGroup, _barGraphCanvasGroup, _meanGraphCanvasGroup, _sampleConfidenceIntervalCanvasGroup;
    [SerializeField]
    private Image _image;
    [SerializeField]
    private Outline _outline;
    [SerializeField]
    private Color _highlightColor, _interactableColor, _notInteractableColor;
    public bool isHighlighted;
    /// <summary>
    /// Matches the 0.6 alpha CISampleTaker gives clones, so the item view restores that look.
    /// </summary>
    private float dataItemOrigAlpha = 0.6f;
    private float _sampleStandardDev;
    public delegate void SetText();
    public SetText setNullHypText;

    public FreqTable FrequencyTable {
        get { return this._frequencyTable; } set { this._frequencyTable = value; }
    }

    private void Awake() {
        // The scene must hold an object named "CriticalZValueGraph" with a CriticalZValueManager,
        // or Find returns null and the GetComponent call throws.
        _critZValueManager = GameObject.Find("CriticalZValueGraph").GetComponent<CriticalZValueManager>();

    }

    void OnEnable() {
        // Looked up on each enable, so a bin moved under another parent finds its current group.
        _ciSamplesGroup = GetComponentInParent<CISamplesGroup>();
    }

    void OnDisable() {
    }

    /// <summary>
    /// getGraphMean starts setMeanLine, whose first step stores realMean before its first yield, so
    /// realMean already holds the new mean when the next lines read it. The margin of error then
    /// sets the half-width of the interval lines.
    /// </summary>
    public void analyzeBin() {
        setBarGraphView();
        sampleMeanLineManager.getGraphMean();
        sampleMeanLineManager.setMeanText(sampleMeanLineManager.realMean);
        sampleMeanLineManager.setNSizeText(sample.Count);
        StartCoroutine(_sampleConfidenceIntervalLineManager.tweenConfidenceIntervalLines(sampleMeanLineManager.realMean, getMarginOfError()));
    }

    public void setBarGraphView() {
        getBarGraphData();
        fadeOutDataItems();
        fadeInBarGraph();
    }

    public void setBinView() {
        fadeOutBarGraph();
        fadeInDataItems();
    }

    void fadeOutDataItems() {
        for (int i = 0; i < sample.Count; i++) {
            LeanTween.alpha(sample[i], 0f, 0.1f);
        }
    }

    void fadeInDataItems() {
        for (int i = 0; i < sample.Count; i++) {
            LeanTween.alpha(sample[i], dataItemOrigAlpha, 0.1f);
        }
    }

    /// <summary>
    /// Fades the whole bin and its items; fadeInSampleBin is the reverse, with items returning to
    /// 0.6 alpha.
    /// </summary>
    public void fadeOutSampleBin() {
        LeanTween.value(_canvasGroup.gameObject, _canvasGroup.alpha, 0, 0.1f).setOnUpdate((float _a) => {
            _canvasGroup.alpha = _a;
        });
        fadeOutDataItems();
    }

    public void fadeInSampleBin() {
        LeanTween.value(_canvasGroup.gameObject, _canvasGroup.alpha, 1, 0.1f).setOnUpdate((float _a) => {
            _canvasGroup.alpha = _a;
        });
        fadeInDataItems();
    }

    public void fadeOutBarGraph() {
        LeanTween.value(_barGraphCanvasGroup.gameObject, _barGraphCanvasGroup.alpha, 0, 0.1f).setOnUpdate((float _a) => {
            _barGraphCanvasGroup.alpha = _a;
        });
        LeanTween.value(_meanGraphCanvasGroup.gameObject, _meanGraphCanvasGroup.alpha, 0, 0.1f).setOnUpdate((float _a) => {
            _meanGraphCanvasGroup.alpha = _a;
        });
        LeanTween.value(_sampleConfidenceIntervalCanvasGroup.gameObject, _sampleConfidenceIntervalCanvasGroup.alpha, 0, 0.1f).setOnUpdate((float _a) => {
            _sampleConfidenceIntervalCanvasGroup.alpha = _a;
        });
    }

    void fadeInBarGraph() {
        LeanTween.value(_barGraphCanvasGroup.gameObject, _barGraphCanvasGroup.alpha, 1, 0.1f).setOnUpdate((float _a) => {
            _barGraphCanvasGroup.alpha = _a;
        });
        LeanTween.value(_meanGraphCanvasGroup.gameObject, _meanGraphCanvasGroup.alpha, 1, 0.1f).setOnUpdate((float _a) => {
            _meanGraphCanvasGroup.alpha = _a;
        });
        LeanTween.value(_sampleConfidenceIntervalCanvasGroup.gameObject, _sampleConfidenceIntervalCanvasGroup.alpha, 1, 0.1f).setOnUpdate((float _a) => {
            _sampleConfidenceIntervalCanvasGroup.alpha = _a;
        });
    }

    /// <summary>
    /// Same counting rule as the population bin: an item goes into the first bin with floor &lt;=
    /// size &lt; ceiling, and items outside every bin are left out. The y axis is then rescaled to
    /// the new highest count.
    /// </summary>
    private void getBarGraphData() {

        // reset data
        resetSeries();

        // for each dataItem in the sample...
        for (int i = 0; i < sample.Count; i++) {

            float currDataItemSize = sample[i].GetComponent<CIDataItem>().size;

            // for each bin in the frequency table
            for (int j = 0; j < _frequencyTable.bins.Count; j++) {

                // get floor of current bin
                float currBinFloor = (float)_frequencyTable.bins[j].floor;

                // get ceiling of current bin
                float currBinCeil = (float)_frequencyTable.bins[j].ceiling;

                if (currBinFloor <= currDataItemSize && currBinCeil > currDataItemSize) {
                    float currBinSeriesValue = series.pointValues[j].y + 1;
                    series.pointValues[j] = new Vector2(series.pointValues[j].x, currBinSeriesValue);
                    break;
                }
            }
        }

        setGraphHighestY(series);
    }

    public void resetSeries() {
        for (int i = 0; i < series.pointValues.Count; i++) {
            series.pointValues[i] = new Vector2(series.pointValues[i].x, 0f);
        }
    }

    /// <summary>
    /// Uses n - 1 as the divisor, and the square root is taken in float. Example: sizes 3, 5 and 7
    /// with mean 5 give a sum of 8, variance 4 and deviation 2.
    /// </summary>
    private double getSampleStandardDeviation(double mean) {
        double n = sample.Count;
        double sumOfSquaredDeviations = 0;
        double varianceOfPopulation = 0;
        double standardDeviation = 0;

        for (int i = 0; i < sample.Count; i++) {
            sumOfSquaredDeviations = sumOfSquaredDeviations +
                (MathX.Square(sample[i].GetComponent<CIDataItem>().size - mean));
        }

        // (1 / n-1) * sumOfSquaredDeviations
        varianceOfPopulation = (1 / (n - 1)) * sumOfSquaredDeviations;

        // standard deviation is the square root of the variance
        standardDeviation = Mathf.Sqrt((float)varianceOfPopulation);

        return standardDeviation;
    }

    /// <summary>
    /// The margin is the critical z value times s / sqrt(n). Example: s = 3 and n = 9 give a
    /// standard error of 1, so with a critical z of 1.96 the margin is 1.96.
    /// </summary>
    public double getMarginOfError() {
        // x bar = mean
        // Population Std dev = sp = standard dev.
        // n = sample size
        // Zc = z value for conf int level

        double sampleStDev = getSampleStandardDeviation(sampleMeanLineManager.realMean);
        double standardError = getStandardError(sampleStDev, sample.Count);
        return _critZValueManager.CriticalZValue * standardError;
    }

    double getStandardError(double stDev, float n) {

        return stDev / Mathf.Sqrt(n);

    }

    public void setInteractable(bool isInteractable) {
        print("Commented this out. If you're using it, comment it back in.");
    }

    /// <summary>
    /// Rounds the highest count up to a multiple of ten for the axis maximum. Example: 23 becomes
    /// 30, 40 stays 40, and an all-zero series sets the maximum to 0.
    /// </summary>
    public virtual void setGraphHighestY(WMG_Series s) {

        float highestY = 0f;
        foreach (Vector2 coord in s.pointValues) {
            if (coord.y > highestY) {
                highestY = coord.y;
            }
        }
        float nearestTenHighestY = Mathf.Ceil(highestY / 10f) * 10f;
        _barGraph.yAxis.AxisMaxValue = nearestTenHighestY;

    }

    /// <summary>
    /// Same scan as setGraphHighestY but only returns the value; starting from 0 means a series
    /// with no positive y returns 0.
    /// </summary>
    protected float getGraphHighestYValue(WMG_Series s) {
        float highestY = 0f;
        foreach (Vector2 coord in s.pointValues) {
            if (coord.y > highestY) {
                highestY = coord.y;
            }
        }
        return highestY;
    }




}
