/*
 * Builds a population of 200 data items with a normally distributed size attribute, spawns one
 * GameObject per item, and shows the population either as scattered items or as a bar graph of
 * counts per frequency-table bin. Start runs the chain in order: the data set and its frequency
 * table are built first, then the items are spawned, three sample bins are pooled and handed the
 * same table, and two seconds later the bar view is shown and populationInitialized is set. Event
 * listeners and the switch button's state change flip between the two views, and the "OnSetMean"
 * event updates the mean texts and the stored standard deviation.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using ObveNex;
using System.Collections.Generic;
using System.Collections;

public class CIPopulationBin : MonoBehaviour {

    [SerializeField]
    private CanvasGroup _barGraphCanvasGroup, _meanGraphCanvasGroup, _ciPopMeanLineCanvasGroup;
    public GameObject dataItemPrefab;
    [Range(10, 250)]
    public int poolSize = 150;
    [SerializeField]
    private GameObject _spawnPos, _dataItemParent;
    public Color[] colors;
    [SerializeField]
    private GameObject _floor;
    public List<GameObject> activePopulation = new List<GameObject>();
    [SerializeField]
    private WMG_Axis_Graph _populationGraph;
    [SerializeField]
    private WMG_Series _populationSeries;
    [SerializeField]
    private WMG_Axis_Graph _populationMeanGraph;
    [SerializeField]
    private WMG_Series _popoulationMeanSeries;
    [SerializeField]
    private CISamplesGroup _ciSamplesGroup;
    [SerializeField]
    private CIPopMeanLineManager _meanLineManager, _confIntervalPopMeanLineManager;
    public bool populationInitialized;
    /// <summary>
    /// Generated in initDataSet; showDataItems reads each item's size from it, and the frequency
    /// table is built from it.
    /// </summary>
    ObveNex.Dataset _ds1 = new ObveNex.Dataset();
    /// <summary>
    /// Replaced in initDataSet, so any reader before that step sees this empty table instead of the
    /// size table.
    /// </summary>
    ObveNex.FreqTable _ft1 = new ObveNex.FreqTable();
    private float dataItemOrigAlpha = 1f;
    /// <summary>
    /// True while the bar graph is shown; toggleView reads it to choose the other view.
    /// </summary>
    public bool _isBarGraphView;
    /// <summary>
    /// Set by onSetMean from the population sizes, using n - 1 as the divisor.
    /// </summary>
    public float standardDeviation;
    [SerializeField]
    private FreqTable _frequencyTable;

    public FreqTable FrequencyTable {
        get { return this._frequencyTable; } set { this._frequencyTable = value; }
    }

    // Use this for initialization
    void Start() {

        // init data set
        initDataSet();

        StartCoroutine(showDataItems());

        _ciSamplesGroup.initSampleBins(3);

        // Must follow initDataSet, which replaces _ft1; the sample bins then hold the same table
        // instance, so every sample histogram uses the population's bin edges.
        _ciSamplesGroup.setAllSampleBinFreqTables(_ft1);

        // The two-second wait comes before the first bar view and before sampling is allowed.
        StartCoroutine(delayedSetBarGraphView());

    }

    private void initDataSet() {
        ObveNex.SetParam sp1 = new ObveNex.SetParam {
            n = 200
        };
        ObveNex.Attr attr1 = new ObveNex.Attr {
            keyName = "size",
            dataType = "n",
            distribution = "normal",
            min = 0.1,
            max = 20
        };
        sp1.addAttr(attr1);
        _ds1.generateNewSet(sp1);
        _ds1.sortOn("size");
        // The table is built after sorting, from the "size" attribute; its bins are used by both
        // the population and the sample bar graphs.
        _ft1 = _ds1.getFreqTable("size", 10, 0d, 20, false);
    }

    private IEnumerator delayedSetBarGraphView() {
        yield return new WaitForSeconds(2f);
        _meanLineManager.getGraphMean();
        _confIntervalPopMeanLineManager.getGraphMean();
        setBarGraphView();
        // CISampleTaker's Update starts samples only once this is true.
        populationInitialized = true;
    }

    /// <summary>
    /// Spawns every item in one frame; the single yield comes after the loop.
    /// </summary>
    private IEnumerator showDataItems() {


        for (int i = 0; i < _ds1.setLength; i++) {

            GameObject dataItemGO = Instantiate(dataItemPrefab, this.transform.position, Quaternion.identity);
            ObveNex.SetItem si = _ds1.itemByIndex(i);
            CIDataItem ciDataItem = dataItemGO.GetComponent<CIDataItem>();
            ciDataItem.setItem = si;
            ciDataItem.setSize((float)si.valueOf<double>("size"));


            // Each item starts above the spawn point, jittered by up to 0.1 sideways and 2 to 15
            // upward, so the items do not all start at one spot.
            dataItemGO.transform.position = _spawnPos.transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(2f, 15f));

            dataItemGO.name = "DataItem" + i;

            dataItemGO.gameObject.transform.SetParent(_dataItemParent.transform);
            // activePopulation is the list CISampleTaker draws random indices from, and the graph
            // and standard deviation code read sizes from it.
            activePopulation.Add(dataItemGO.gameObject);
        }
        yield return null;
    }

    private void OnEnable() {
        LeanTween.init(6000);
        // "NewPopulation" returns to the item view, and "OnSetMean" refreshes the mean texts and
        // the standard deviation; OnDisable removes the same handlers.
        CIEventManager.StartListening("NewPopulation", setBinView);
        CIEventManager.StartListening("OnSetMean", onSetMean);
        SwitchButton.onStateChange += toggleView;
    }

    private void OnDisable() {
        CIEventManager.StopListening("NewPopulation", setBinView);
        CIEventManager.StopListening("OnSetMean", onSetMean);
        SwitchButton.onStateChange -= toggleView;
    }

    public void toggleView() {

        // Ignored while this object is inactive, so the view flag does not change without a
        // visible switch.
        if (this.gameObject.activeInHierarchy) {
            if (!_isBarGraphView) {
                setBarGraphView();
            } else {
                setBinView();
            }
        }

    }

    /// <summary>
    /// Counts each item into the first bin whose floor &lt;= size &lt; ceiling; series point j
    /// holds the count for bin j, so the series needs at least as many points as the table has
    /// bins. Example: with bins [0,2) and [2,4), a size of 2.0 is counted in bin 1, not bin 0. A
    /// size outside every bin is not counted.
    /// </summary>
    private void getBarGraphData() {


        // reset data
        resetSeries();

        // for each dataItem in the population...
        for (int i = 0; i < activePopulation.Count; i++) {

            float currDataItemSize = activePopulation[i].GetComponent<CIDataItem>().size;

            // for each bin in the frequency table
            for (int j = 0; j < _ft1.bins.Count; j++) {

                // get floor of current bin
                float currBinFloor = (float)_ft1.bins[j].floor;

                // get ceiling of current bin
                float currBinCeil = (float)_ft1.bins[j].ceiling;

                if (currBinFloor <= currDataItemSize && currBinCeil > currDataItemSize) {
                    float currBinSeriesValue = _populationSeries.pointValues[j].y + 1;
                    _populationSeries.pointValues[j] = new Vector2(_populationSeries.pointValues[j].x, currBinSeriesValue);
                    break;
                }
            }
        }

    }

    /// <summary>
    /// Zeroes only the y counts and keeps each point's x, so repeated recounts do not add to old
    /// counts.
    /// </summary>
    void resetSeries() {
        for (int i = 0; i < _populationSeries.pointValues.Count; i++) {
            _populationSeries.pointValues[i] = new Vector2(_populationSeries.pointValues[i].x, 0);
        }
    }



    /// <summary>
    /// Recounts before fading in, so the bars match the current items each time the view is shown.
    /// </summary>
    public void setBarGraphView() {
        getBarGraphData();
        fadeOutDataItems();
        fadeInBarGraph();
        _meanLineManager.getGraphMean();
        _confIntervalPopMeanLineManager.getGraphMean();
        _isBarGraphView = true;
    }

    public void setBinView() {
        fadeOutBarGraph();
        fadeInDataItems();
        _isBarGraphView = false;
    }

    void fadeOutDataItems() {
        for (int i = 0; i < activePopulation.Count; i++) {
            LeanTween.alpha(activePopulation[i], 0f, 0.1f);
        }
    }

    /// <summary>
    /// Restores items to dataItemOrigAlpha, which is 1 here, unlike the 0.6 used for sample items.
    /// </summary>
    void fadeInDataItems() {
        for (int i = 0; i < activePopulation.Count; i++) {
            LeanTween.alpha(activePopulation[i], dataItemOrigAlpha, 0.1f);
        }
    }

    /// <summary>
    /// Each tween lasts 0.1 seconds and starts from the group's current alpha, so a fade begun
    /// partway continues from where it is.
    /// </summary>
    void fadeOutBarGraph() {
        LeanTween.value(_barGraphCanvasGroup.gameObject, _barGraphCanvasGroup.alpha, 0, 0.1f).setOnUpdate((float _a) => {
            _barGraphCanvasGroup.alpha = _a;
        });
        LeanTween.value(_barGraphCanvasGroup.gameObject, _meanGraphCanvasGroup.alpha, 0, 0.1f).setOnUpdate((float _a) => {
            _meanGraphCanvasGroup.alpha = _a;
        });
        LeanTween.value(_ciPopMeanLineCanvasGroup.gameObject, _ciPopMeanLineCanvasGroup.alpha, 0, 0.1f).setOnUpdate((float _a) => {
            _ciPopMeanLineCanvasGroup.alpha = _a;
        });
    }

    void fadeInBarGraph() {
        LeanTween.value(_barGraphCanvasGroup.gameObject, _barGraphCanvasGroup.alpha, 1, 0.1f).setOnUpdate((float _a) => {
            _barGraphCanvasGroup.alpha = _a;
        });
        LeanTween.value(_meanGraphCanvasGroup.gameObject, _meanGraphCanvasGroup.alpha, 1, 0.1f).setOnUpdate((float _a) => {
            _meanGraphCanvasGroup.alpha = _a;
        });
        LeanTween.value(_ciPopMeanLineCanvasGroup.gameObject, _ciPopMeanLineCanvasGroup.alpha, 1, 0.1f).setOnUpdate((float _a) => {
            _ciPopMeanLineCanvasGroup.alpha = _a;
        });
    }

    /// <summary>
    /// Uses n - 1 as the divisor, so at least two items are needed for a finite result. Example:
    /// sizes 2, 4 and 6 with mean 4 give squared deviations 4, 0 and 4, a sum of 8, variance 8 / 2
    /// = 4 and standard deviation 2.
    /// </summary>
    private float getStandardDeviation(float mean) {
        float n = activePopulation.Count;
        float sumOfSquaredDeviations = 0;
        float varianceOfPopulation = 0;
        float standardDeviation = 0;

        for (int i = 0; i < activePopulation.Count; i++) {
            sumOfSquaredDeviations = sumOfSquaredDeviations +
                (Mathf.Pow((activePopulation[i].GetComponent<CIDataItem>().size - mean), 2));
        }

        // (1 / n-1) * sumOfSquaredDeviations
        varianceOfPopulation = (1 / (n - 1)) * sumOfSquaredDeviations;

        // standard deviation is the square root of the variance
        standardDeviation = Mathf.Sqrt(varianceOfPopulation);

        return standardDeviation;
    }

    /// <summary>
    /// Both texts show the population manager's realMean, so the confidence-interval panel is
    /// labelled with the population mean as well.
    /// </summary>
    void onSetMean() {
        standardDeviation = getStandardDeviation(_meanLineManager.realMean);
        _meanLineManager.setMeanText(_meanLineManager.realMean);
        _confIntervalPopMeanLineManager.setMeanText(_meanLineManager.realMean);
    }
}
