/*
 * Manages a pool of twelve bin objects for a frequency table and histogram, showing as many as the
 * slider value asks and giving each one an interval from IntervalDivider. Intervals are reassigned
 * after every change in the shown count and whenever a population is created, and the static
 * assignedIntervals event is raised afterwards. changeView rotates the container, freezes and
 * counts statlings when entering histogram view, waits for the rotation, and then switches every
 * active bin to the new view. Each bin reports back through checkAllHistogramPositions, which
 * raises OnHistogramComplete once all active bins have their bars in place.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class DataCapsuleManager : MonoBehaviour
{
    public Slider dataCapsuleSlider;

    public GameObject dataCapsulePrefab;
    /// <summary>
    /// The pool is fixed at 12, and the slider value and interval count both index dataCapsules
    /// directly, so neither may exceed it.
    /// </summary>
    private int _dataCapsulePoolSize = 12;
    public List<GameObject> dataCapsules = new List<GameObject>();

    public RectTransform FTHRotater;
    public RectTransform FTHContainer;
    public Transform startPos;
    private Vector2 _firstDataCapsulePos;
    private Vector2 _capsuleWidthAndHeight;
    private float _capsuleOffset;

    /// <summary>
    /// Never assigned in this class, so it keeps the default 0, and frequency-table view turns z
    /// back to 0 degrees.
    /// </summary>
    private float _frequencyTableRotation;
    private float _histogramRotation = 90;

    private int _numActiveCapsules;

    public IntervalDivider intervalDivider;

    private List<Vector2> _intervals = new List<Vector2>();

    public static event AssignedIntervalEvent assignedIntervals;
    public delegate void AssignedIntervalEvent();

    public static event HistogramCompleteEvent OnHistogramComplete;
    public delegate void HistogramCompleteEvent();

    void OnEnable()
    {
        PopulationToggleGroup.populationCreated += assignIntervals;
    }

    void OnDisable()
    {
        PopulationToggleGroup.populationCreated -= assignIntervals;
    }

    void Start()
    {
        initializeDataCapsules();
    }

    void Update()
    {

    }

    void sliderValueChangeAction()
    {
        StartCoroutine(setCapsulesToShow((int)dataCapsuleSlider.value));
    }

    void initializeDataCapsules()
    {
        for (int i = 0; i < _dataCapsulePoolSize; i++)
        {
            // Pool objects start inactive under FTHContainer; setCapsulesToShow activates the ones
            // needed.
            GameObject dc = Instantiate(dataCapsulePrefab);
            dc.name = "DataCapsule" + i;
            dc.transform.SetParent(FTHContainer.transform);
            dc.SetActive(false);
            dataCapsules.Add(dc);
        }

        StartCoroutine(setCapsulesToShow((int)dataCapsuleSlider.value));
    }

    void getDataCapsuleSizeAndPosition(int capsuleCount)
    {
        float width = FTHContainer.rect.width;
        // Each capsule gets the full container width and an equal share of its height, e.g. a
        // 600-high container with 5 capsules gives 120 each. Every pooled capsule is resized,
        // shown or not.
        float height = FTHContainer.rect.height / capsuleCount;

        _capsuleWidthAndHeight = new Vector2(width, height);

        for (int i = 0; i < dataCapsules.Count; i++)
        {
            dataCapsules[i].GetComponent<RectTransform>().sizeDelta = _capsuleWidthAndHeight;
        }
    }

    IEnumerator setCapsulesToShow(int capsulesToShow)
    {
        for (int i = 0; i < capsulesToShow; i++)
        {
            dataCapsules[i].SetActive(true);
        }
        // Capsules beyond the requested count are hidden; for a value of 5, indices 0–4 show and
        // 5–11 hide.
        for (int i = capsulesToShow; i < dataCapsules.Count; i++)
        {
            dataCapsules[i].SetActive(false);
        }

        // Intervals are assigned one frame after activation.
        yield return null;
        assignIntervals();
    }

    void assignIntervals()
    {
        _intervals.Clear();
        // The interval count comes from the slider, so only that many leading capsules receive
        // intervals; hidden ones keep their older values.
        _intervals = intervalDivider.GetIntervals(intervalDivider.startPoint, intervalDivider.endPoint, (int)dataCapsuleSlider.value);
        for (int i = 0; i < _intervals.Count; i++)
        {
            dataCapsules[i].GetComponent<DataCapsule>().interval = _intervals[i];
            dataCapsules[i].GetComponent<DataCapsule>().intervalText.text = _intervals[i].ToString();
            dataCapsules[i].name = "DataCapsule" + i + " " + _intervals[i].ToString();
        }

        assignedIntervals();
    }

    public void changeView()
    {
        StartCoroutine(changeViewCoroutine());
    }

    public IEnumerator changeViewCoroutine()
    {
        StartCoroutine(rotateContainer());
        // viewMode is the view being entered, since rotateContainer also uses it to pick the
        // angle; statlings are frozen here before the rotation finishes.
        if (SimDirectorFTH.viewMode == SimDirectorFTH.ViewMode.HISTOGRAM)
        {
            freezeAllStatlings();
        }

        while (LeanTween.isTweening(FTHContainer.gameObject))
        {

            yield return null;
        }

        // Only active capsules are switched; inactive pool members are skipped.
        foreach (GameObject dataCapsule in dataCapsules)
        {
            if (dataCapsule.activeInHierarchy)
            {
                DataCapsule dc = dataCapsule.GetComponent<DataCapsule>();
                if (SimDirectorFTH.viewMode == SimDirectorFTH.ViewMode.HISTOGRAM)
                {
                    dc.enterHistogramMode();
                }
                else
                {
                    dc.enterFrequencyTableView();
                    // The list is cleared after leaving histogram mode; the next freeze refills it.
                    dc.statlingsInBin.Clear();
                }
            }

        }


    }

    IEnumerator rotateContainer()
    {
        float containerRotation = SimDirectorFTH.viewMode == SimDirectorFTH.ViewMode.FREQUENCY_TABLE ? _frequencyTableRotation : _histogramRotation;

        // Only z turns; x and y keep their Euler angles.
        LeanTween.rotate(FTHRotater.gameObject, new Vector3(FTHRotater.eulerAngles.x, FTHRotater.eulerAngles.y, containerRotation), 1).setEase(LeanTweenType.easeInOutExpo);
        LeanTween.rotate(FTHContainer.gameObject, new Vector3(FTHContainer.eulerAngles.x, FTHContainer.eulerAngles.y, containerRotation), 1).setEase(LeanTweenType.easeInOutExpo);

        while (LeanTween.isTweening(FTHContainer.gameObject))
        {
            yield return null;
        }
    }

    public void freezeAllStatlings()
    {
        // GetComponentsInChildren skips inactive objects by default, so only the shown bins are
        // counted and frozen.
        foreach (DataCapsule dc in FTHContainer.gameObject.GetComponentsInChildren<DataCapsule>())
        {
            dc.updateFrequencyCount();
            dc.freezeStatlings();
        }
    }

    public int getHighestFrequencyCount()
    {
        // The sort is ascending by count, and OrderBy is stable, so among ties the capsule latest
        // in pool order is flagged. All twelve pooled capsules take part, shown or not.
        List<GameObject> sortedDataCapsules = dataCapsules.OrderBy(gameObject => gameObject.GetComponent<DataCapsule>().frequencyCount).ToList();

        foreach (GameObject dc in sortedDataCapsules)
        {
            dc.GetComponent<DataCapsule>().hasHighestFrequencyCount = false;
        }

        sortedDataCapsules[sortedDataCapsules.Count - 1].GetComponent<DataCapsule>().hasHighestFrequencyCount = true;

        return sortedDataCapsules[sortedDataCapsules.Count - 1].GetComponent<DataCapsule>().frequencyCount;

    }

    public DataCapsule getDataCapsuleWithHighestFrequencyCount()
    {
        List<GameObject> sortedDataCapsules = dataCapsules.OrderBy(gameObject => gameObject.GetComponent<DataCapsule>().frequencyCount).ToList();

        return sortedDataCapsules[sortedDataCapsules.Count - 1].GetComponent<DataCapsule>();
    }

    public void checkAllHistogramPositions()
    {
        // Only active bins are checked, and the event is raised on every call that finds all of
        // them in place, so it can fire more than once.
        bool isInPosition = FTHContainer.gameObject.GetComponentsInChildren<DataCapsule>().All(dc => dc.histogramBarInPosition);

        if (isInPosition == true)
        {
            OnHistogramComplete();
        }

    }


}
