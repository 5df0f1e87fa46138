/*
 * Draws random samples from the population bar graph, shows each sample as a bar chart in a pooled
 * panel, and adds its mean to the sample-means histogram. takeSampleCoroutine does one or more
 * draws: it builds cumulative probabilities in _probabilities, getSamples turns them into
 * population x values, and a group from getPooledObject is reset and filled. Every group then
 * shifts up one slot, and addToMeanOfSampleMeansGraph bins the mean. Update repeats runs while the
 * button is held, raising Time.timeScale each run and moving to ten-draw runs without animation as
 * it grows. The sampleTaken flag keeps held-button runs from overlapping, and the "Clear" and
 * "ClearPopulation" events reset the graphs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CLTSampleTaker : MonoBehaviour
{
    //This class manages the creation and display of sample groups in the CLT scene.
    //It also updates the SampleMeans Graph.

    [SerializeField]
    private TakeSampleAnimator _takeSampleAnimator;

    [SerializeField]
    private CLTInteractablesManager _interactablesManager;

    [SerializeField]
    private Button _takeSampleButton;

    public GameObject sampleGroupPrefab;

    [SerializeField]
    private Slider _sampleSizeSlider;

    [SerializeField]
    private SampleTube _sampleTubePtS;

    [SerializeField]
    private SampleTube _sampleTubeStSM;

    [SerializeField]
    private GameObject _sampleGroupsCeiling;

    /// <summary>
    /// Component of the group the current draw fills; it is replaced at each draw.
    /// </summary>
    private CLTSampleGroup _cltSampleGroup;

    [SerializeField]
    private CLTDistGenerator _cltDistGenerator;

    public TextMeshProUGUI sampleCountText;

    public Transform sampleGroupSpawnPos;

    public WMG_Series populationSeries;//the population graph's series object

    [SerializeField]
    private WMG_Axis_Graph _sampleMeansGraph;

    [SerializeField]
    private WMG_Series _sampleMeansSeries;//the sampleMeansGraph's series object

    [SerializeField]
    private SampleMeansMeanLineManager _sampleMeansMLM;

    public bool doAnimation = true;

    private bool _showingToolTips = true;

    /// <summary>
    /// False while takeSampleCoroutine runs; Update starts held-button runs only while it is true.
    /// </summary>
    public bool sampleTaken = true;

    /// <summary>
    /// Overwritten in Start with the gap that fits _maxNumPanels groups in the panel, so the
    /// serialized value matters only before Start.
    /// </summary>
    [SerializeField]
    private float _sampleGroupsBuffer = 3f;

    [SerializeField]
    private List<Vector2> tempPVs = new List<Vector2>();

    [SerializeField]
    private int _maxNumPanels = 3;//the max number of sample panels that fit in the _sampleGroupsPanel without filling it up

    public bool gotWMGNodeRectTransforms;
    public bool buttonHeld;


    /// <summary>
    /// How many sample group panels initSampleGroupsCoroutine creates, and so the most groups that
    /// can be shown at once.
    /// </summary>
    public int sampleGroupPoolAmount = 10;
    [SerializeField]
    public List<GameObject> sampleGroupsList = new List<GameObject>();

    /// <summary>
    /// Samples taken since the last Clear, shown zero-padded to four digits, so 7 shows as 0007.
    /// </summary>
    private int sampleCount;
    private Color _sampleSeriesColor;
    private float _sampleGroupHeight;//size of CLTSampleGroup prefab--used for scrolling
    private float _sampleGroupsPanelHeight;//size of SampleGroups panel--also used for scrolling
    /// <summary>
    /// Cumulative share of the population up to each bin, rebuilt before every draw; with a
    /// non-empty population the last entry is 1.
    /// </summary>
    [SerializeField]
    private float[] _probabilities;
    public int number;

    // Gallery Scene logging
    [SerializeField]
    private SimDirector simDirector;
    public string gsWriter = "unsetCLT";
    /// <summary>
    /// sampleCount at the last button press or hold log, so the difference gives the samples taken
    /// during a hold; ClearPopulation sets it to 0.
    /// </summary>
    private int gsSpiggotCnt = 0;
    private int gsBtnPressStartTime;
    private int gsSampleCnt = 0;
    private bool gsLastSample = false;
    private int gsClearCnt = 0;
    // ****** End of Gallery Scene code block

    //Header-----------------------------------------
    //---PtS
    [SerializeField]
    private RectTransform _populationSeriesNodeParentRTrans;
    [SerializeField]
    private GameObject sampleSquareImagePrefab;
    private float _sampleSquareWidth;
    private float _sampleSquareHeight;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        // Heights are converted to world units with the canvas scale because groups are moved by
        // their world-space position.
        _sampleGroupHeight = sampleGroupPrefab.GetComponent<RectTransform>().rect.height * SimCanvasAttributes.canvasScale;
        _sampleGroupsPanelHeight = this.gameObject.GetComponent<RectTransform>().rect.height * SimCanvasAttributes.canvasScale;

        // Divides the height left over after _maxNumPanels groups by 4; a 1000-unit panel with
        // 300-unit groups and 3 panels gives (1000 - 900) / 4 = 25.
        _sampleGroupsBuffer = (_sampleGroupsPanelHeight - _maxNumPanels * _sampleGroupHeight) / 4;

        // The pool fills one group per frame, so it is complete only after sampleGroupPoolAmount
        // frames.
        StartCoroutine(initSampleGroupsCoroutine());
        gsWriter = simDirector.gsWriter;//**************** Gallery Scene code
    }

    private void OnEnable()
    {
        // Each subscription made here is undone in OnDisable, so a disabled taker gets no resets
        // or colour changes.
        CLTEventManager.StartListening("Clear", Clear);
        CLTEventManager.StartListening("ClearPopulation", ClearPopulation);
        CLTEventManager.StartListening("changeTooltipStatus", changeTooltipStatus);
        CLTPopulationToggle.OnNewPopulation += setSampleColor;
    }

    private void OnDisable()
    {
        CLTEventManager.StopListening("Clear", Clear);
        CLTEventManager.StopListening("ClearPopulation", ClearPopulation);
        CLTEventManager.StopListening("changeTooltipStatus", changeTooltipStatus);
        CLTPopulationToggle.OnNewPopulation -= setSampleColor;
    }

    /// <summary>
    /// Hides every group, which returns all of them to the pool, zeroes each sample-means bin while
    /// keeping its x value, and puts the y axis back to the 40 that addToMeanOfSampleMeansGraph
    /// only grows past.
    /// </summary>
    private void Clear()
    {
        
        for (int i = 0; i < sampleGroupsList.Count; i++)
        {
            sampleGroupsList[i].SetActive(false);
        }

        for (int i = 0; i < _sampleMeansSeries.pointValues.Count; i++)
        {
            _sampleMeansSeries.pointValues[i] = new Vector2(_sampleMeansSeries.pointValues[i].x, 0);
        }

        _sampleMeansGraph.yAxis.AxisMaxValue = 40;

        sampleCount = 0;
        sampleCountText.text = sampleCount.ToString("D4");
    }

    //Clear Pop
    private void ClearPopulation() 
    {
        // Logs the clear together with the samples taken since the last press, then restarts that
        // count at 0.
        GameScribe.Sheet.jotDown(GScode.PRESS_BUTTON, gsWriter, "clear");// **** Gallery Scene
        GameScribe.Sheet.jotDown(GScode.PRESS_CLEAR, gsWriter, ++gsClearCnt, gsSpiggotCnt);
        gsSpiggotCnt = 0;

        // Update's hold loop needs the button to be interactable, so held-button runs stop while
        // the population is empty.
        _takeSampleButton.interactable = false;

        for (int i = 0; i < populationSeries.pointValues.Count; i++)
        {
            populationSeries.pointValues[i] = new Vector2(populationSeries.pointValues[i].x, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //tests to see if you can hold the button
        if (buttonHeld && _takeSampleButton.interactable)
        {
            //when you hold the button, Sample buttonHeld becomes true, and the following is ran
            if (sampleTaken == true)
            {
                // Each run started during a hold raises the time scale by 1, up to 100, so the
                // scaled waits in the animated path get shorter as the hold goes on.
                if (Time.timeScale <= 99)
                {
                    Time.timeScale = Time.timeScale + 1;
                }
                // A hold's run k sets the scale to k + 1, so the 25th run (scale 26) is the first
                // that draws ten samples instead of one.
                if (Time.timeScale <= 25)
                {
                    StartCoroutine(takeSampleCoroutine(1));
                }
                else
                {
                    StartCoroutine(takeSampleCoroutine(10));
                }
            }
        }
        else
        {
            // Releasing the button, or the button becoming non-interactable, drops back to normal
            // speed at once.
            Time.timeScale = 1;
        }

        //turns off the animation
        if (Time.timeScale > 2)
        {
            // A run reads this flag at each animated step, as the latest Update left it. With the
            // flag false a run has no yields, so its whole batch of draws finishes inside the
            // StartCoroutine call.
            doAnimation = false;
        }
        //turns the animation back on when you stop
        else
        {
            doAnimation = true;
        }
    }

    /// <summary>
    /// Each group stays active for one frame after it is parented, then is hidden and added to the
    /// pool.
    /// </summary>
    private IEnumerator initSampleGroupsCoroutine()
    {
        for (int i = 0; i < sampleGroupPoolAmount; i++)
        {
            GameObject sampleGroup = Instantiate(sampleGroupPrefab, sampleGroupSpawnPos.position, Quaternion.identity);
            sampleGroup.transform.SetParent(this.gameObject.transform);
            yield return null;
            sampleGroup.SetActive(false);
            sampleGroupsList.Add(sampleGroup);
        }
    }

    
    /// <summary>
    /// Returns the first hidden group in list order and hides any group above the ceiling on the
    /// way; with every group active it logs an error and returns null.
    /// </summary>
    public GameObject getPooledObject()
    {
        for (int i = 0; i < sampleGroupsList.Count; i++)
        {
            // A group scrolled above the ceiling goes back to the pool here as well, since a run of
            // 10 samples takes its groups before the check at the end of the run.
            if (sampleGroupsList[i].transform.position.y > _sampleGroupsCeiling.transform.position.y)
            {
                sampleGroupsList[i].SetActive(false);
            }

            if (!sampleGroupsList[i].activeInHierarchy)
            {
                return sampleGroupsList[i];
            }
        }

        Debug.LogError("Didn't make a sampleGroup.");
        return null;

    }

    public IEnumerator takeSampleCoroutine(int timesToRun)
    {
        // Everything that could change the population or the sample size stays locked for the
        // whole run and is unlocked after the last draw.
        _interactablesManager.setDrawableBarChartInteractable(false);

        _interactablesManager.setSampleSizeSliderInteractable(false);

        _interactablesManager.setDistributionTogglesInteractable(false);

        CLTEventManager.TriggerEvent("setPopTogglesOff");

        _sampleSizeSlider.interactable = false;

        sampleTaken = false;

        for (int i = 0; i < timesToRun; i++)
        {
            // For bins with heights 2, 3 and 5 the total is 10 and the table becomes 0.2, 0.5,
            // 1.0.
            _probabilities = new float[populationSeries.pointValues.Count];

            float totalPopulationSamples = 0;

            foreach (Vector2 pointValue in populationSeries.pointValues)
            {
                totalPopulationSamples += pointValue.y;
            }

            float growingTotal = 0;
            for (int j = 0; j < populationSeries.pointValues.Count; j++)
            {
                growingTotal += populationSeries.pointValues[j].y;

                // The first-bin case gives the same value the running total would.
                if (j == 0)
                {
                    _probabilities[j] = populationSeries.pointValues[j].y / totalPopulationSamples;
                }
                else
                {
                    _probabilities[j] = growingTotal / totalPopulationSamples;
                }
            }

            // The slider value is truncated to an int and gives the number of draws in this
            // sample.
            List<int> samples = getSamples((int)_sampleSizeSlider.value);

            GameObject sampleGroup = getPooledObject();
            _cltSampleGroup = sampleGroup.GetComponent<CLTSampleGroup>();

            sampleGroup.SetActive(true);

            _cltSampleGroup.sampleMeanLineManager.clearMeanText();

            for (int j = 0; j < _cltSampleGroup.sampleSeries.pointValues.Count; j++)
            {
                _cltSampleGroup.sampleSeries.pointValues[j] = new Vector2(_cltSampleGroup.sampleSeries.pointValues[j].x, 0);
            }

            // The group goes to the spawn point before the shift below, so it ends up one slot
            // above the spawn point along with every other group.
            sampleGroup.transform.position = sampleGroupSpawnPos.position;

            if (doAnimation)
            {

                _cltSampleGroup.sampleMeanLineManager.hideMeanLines();

                yield return new WaitForSeconds(.4f);

                // Every pooled group moves, hidden ones included, by one group height plus the
                // gap. Groups pushed past the ceiling are hidden at the end of the run or when
                // getPooledObject scans them.
                foreach (GameObject sg in sampleGroupsList)
                {
                    LeanTween.moveY(sg, sg.transform.position.y + _sampleGroupHeight + _sampleGroupsBuffer, .6f).setEase(LeanTweenType.easeInOutExpo);
                }
            }
            else
            {
                foreach (GameObject sg in sampleGroupsList)
                {
                    sg.transform.position += new Vector3(0, _sampleGroupHeight + _sampleGroupsBuffer);
                }
            }

            if (doAnimation)
            {
                _takeSampleAnimator.setPopulationGraphHiglightOn();

                _takeSampleAnimator.setSampleGraphHighlightOn(_cltSampleGroup);

                _takeSampleAnimator.doTakeSampleAnimation(samples, _cltSampleGroup);


                // Polls once per frame until the animator clears its flag, so the bars are filled
                // only after the animation ends.
                while (_takeSampleAnimator.isAnimatingTakeSample)
                {
                    yield return null;
                }

                yield return new WaitForSeconds(.2f);
            }

            for (int j = 0; j < samples.Count; j++)
            {
                // Population x values are used as 1-based bin numbers: a sample of 3 adds 1 to bin
                // index 2, so x values have to run 1, 2, … up to the sample graph's bin count.
                Vector2 pointValueToIncrease = _cltSampleGroup.sampleSeries.pointValues[samples[j] - 1];

                // The += changes a local copy, and the new vector takes the incremented y.
                _cltSampleGroup.sampleSeries.pointValues[samples[j] - 1] = new Vector2(pointValueToIncrease.x, pointValueToIncrease.y += 1);

            }

            //raise Panel of Bars graph height if neccessar to keep all bars on visible graph
            float highestYValue = getGraphHighestYValue(_cltSampleGroup.sampleSeries);

            // The axis top is the tallest bar rounded up to a multiple of 10: a tallest bar of 23
            // gives 30, and one of exactly 20 gives 20.
            _cltSampleGroup.sampleGraph.yAxis.AxisMaxValue = Mathf.Ceil(highestYValue / 10) * 10;

            //get sample mean from sampleMeanLineManager
            float sampleMean = _cltSampleGroup.sampleMeanLineManager.getGraphMean();

            if (doAnimation)
            {
                _takeSampleAnimator.setPopulationGraphHiglightOff();

                _takeSampleAnimator.setMeanOfSampleMeansGraphHighlightOn();

                yield return new WaitForSeconds(1f);

                _takeSampleAnimator.doSampleMeanAnimation(_cltSampleGroup);


                while (_takeSampleAnimator.isAnimatingSampleMean)
                {
                    yield return null;
                }

                _takeSampleAnimator.setSampleGraphHighlightOff(_cltSampleGroup);

                _takeSampleAnimator.setMeanOfSampleMeansGraphHiglightOff();

            }


            addToMeanOfSampleMeansGraph(sampleMean);

            CLTEventManager.TriggerEvent("UpdateMeanSampleMeansGraph");

            // Counts samples (groups), not individual draws.
            sampleCount += 1;
            sampleCountText.text = sampleCount.ToString("D4");
        

        }

        sampleTaken = true;
        _sampleSizeSlider.interactable = true;

        // Groups shifted past the ceiling during the run are hidden here, which frees them for
        // getPooledObject.
        foreach (GameObject sg in sampleGroupsList)
        {
            if(sg.transform.position.y > _sampleGroupsCeiling.transform.position.y)
            {
                sg.SetActive(false);
            }
        }

        CLTEventManager.TriggerEvent("setPopTogglesOn");

        _interactablesManager.setDrawableBarChartInteractable(true);

        _interactablesManager.setSampleSizeSliderInteractable(true);

        _interactablesManager.setDistributionTogglesInteractable(true);

        // Logs once, after release, how many samples were taken since the press and how long the
        // button was held.
        if (gsLastSample)
        {
            int pressTime = GameScribe.Sheet.getTimer() - gsBtnPressStartTime;
            GameScribe.Sheet.jotDown(GScode.SPIGGOT_ACTION, gsWriter, "takeSample", sampleCount-gsSpiggotCnt, sampleCount, pressTime);
            // The next hold's sample count starts from here.
            gsSpiggotCnt = sampleCount;
            gsLastSample = false;
        }
    }

    /// <summary>
    /// Records the mean for the mean-line manager and adds one to the histogram bin of the mean
    /// rounded to the nearest 0.5.
    /// </summary>
    public void addToMeanOfSampleMeansGraph(float sampleMean)
    {
        _sampleMeansMLM.sampleMeans.Add(sampleMean);

        // Rounds to the nearest 0.5 despite the name: 3.27 / 0.5 = 6.54 rounds to 7, giving 3.5. A
        // halfway value such as 3.25 gives 6.5, which Mathf.Round takes to the even 6, giving 3.0.
        float meanRoundedNearestFive = Mathf.Round(sampleMean / .5f) * .5f;

        // Sample means bin i matches distribution x value i.
        int indexToIncrease = _cltDistGenerator.distributionXValues.FindIndex(i => i == meanRoundedNearestFive);

        // The rounded mean has to equal an entry of distributionXValues exactly, because FindIndex
        // returns -1 when no entry matches.
        float tempPVy = _sampleMeansSeries.pointValues[indexToIncrease].y;
        _sampleMeansSeries.pointValues[indexToIncrease] = new Vector2(_sampleMeansSeries.pointValues[indexToIncrease].x, tempPVy += 1);

        float highestYValue = getGraphHighestYValue(_sampleMeansSeries);

        // The axis only grows past its starting top of 40; a tallest bin of 41 makes it 50.
        if (highestYValue > 40)
        {
            _sampleMeansGraph.yAxis.AxisMaxValue = Mathf.Ceil(highestYValue / 10) * 10;
        }
    }
    

    /// <summary>
    /// Inverse-CDF draw: each uniform value picks the bin whose range [previous entry, own entry)
    /// contains it, with the first range starting at 0 and the last ending at 1. With the table
    /// 0.2, 0.5, 1.0, a value of 0.37 falls in the second bin and yields that bin's x value.
    /// </summary>
    public List<int> getSamples(int sampleSize)
    {
        List<int> samples = new List<int>();

        for (int i = 0; i < sampleSize; i++)
        {
            float random = Random.value;



            // The ranges don't overlap, so at most one bin matches per draw, and zero-height bins
            // have empty ranges. An all-zero population gives NaN bounds that match nothing, so
            // the list comes back empty.
            for (int j = 0; j < _probabilities.Length; j++)
            {

                float probabilityLarge = 0; //the cumulative probability below our value
                float probabilityLess = 1; //the cumulative probability above our value

                if (j == 0)
                {
                    probabilityLarge = 0;
                }
                else
                {
                    probabilityLarge = _probabilities[j - 1];
                }

                if (j == _probabilities.Length - 1)
                {
                    probabilityLess = 1;
                }
                else
                {
                    probabilityLess = _probabilities[j];
                }

                if (random >= probabilityLarge && random < probabilityLess)
                {
                    int sample = (int)populationSeries.pointValues[j].x;

                    samples.Add(sample);

                }
            }
        }

        return samples;
    }

    public void setButtonHeldTrue()
    {
        // Starts the hold timer and the sample count that the logging block at the end of
        // takeSampleCoroutine reads; a Clear since the last press restarts sampleCount at 0.
        gsBtnPressStartTime = GameScribe.Sheet.getTimer();//*************** Gallery Scene
        gsSpiggotCnt = sampleCount;
        GameScribe.Sheet.jotDown(GScode.PRESS_BUTTON, gsWriter, "takeSample", ++gsSampleCnt);//*** Gallery Scene
        buttonHeld = true;
    }

    public void setButtonHeldFalse()
    {
        // Marks the release: the next run to finish writes the hold log, and Update stops raising
        // the time scale.
        gsLastSample = true;
        buttonHeld = false;
    }

    private float getGraphHighestYValue(WMG_Series s)
    {
        // Starts from 0, so an empty series, or one with no positive y, gives 0.
        float highestYValue = 0;

        foreach (Vector2 pv in s.pointValues)
        {
            if (pv.y > highestYValue)
            {
                highestYValue = pv.y;
            }
        }

        return highestYValue;

    }

    private void setSampleColor(Color c)
    {
        _sampleSeriesColor = c;
    }

    //Header Stuff
    private void changeTooltipStatus() 
    {
        // Only ever switches tooltips off; a later event leaves them off.
        if (_showingToolTips == true)///if tooltips are true
        {
            _showingToolTips = false;///turns tooltips off
        }
    }
}
