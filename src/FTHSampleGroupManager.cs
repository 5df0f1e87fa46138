/*
 * Coordinates the bin groups that form either a frequency table or a histogram. It keeps one
 * prepared list of FTHSampleGroup objects for each bin count from 4 to 10 and activates the list
 * chosen by a slider. It asks the dataset for a frequency table to label each group's interval,
 * then reassigns every data item to its group. Switching views rotates this object by 90 degrees,
 * freezes or frees item physics, tells each group to enter the new view, and locks the switch and
 * slider until the change finishes. It also reports the largest group count, which the groups use
 * to size their items.
 */
using ObveNex;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class FTHSampleGroupManager : MonoBehaviour {

   [SerializeField] private FTHInteractablesManager _fthInteractablesManager;
  [SerializeField] private TextMeshProUGUI FTHLabelText;
  [SerializeField] private Slider _numBinsSlider;
  public bool isFreqTableView = true;

  public Dataset dataset;
  
  public FreqTable freqTable;

  public List <FTHSampleGroup> sampleGroups;

  /// <summary>
  /// Prepared groups for each bin count; after Start only the size-4 groups stay active, matching
  /// the initial _numBins.
  /// </summary>
  [SerializeField] private List<FTHSampleGroup> _size4SampleGroups;
  [SerializeField] private List<FTHSampleGroup> _size5SampleGroups;
  [SerializeField] private List<FTHSampleGroup> _size6SampleGroups;
  [SerializeField] private List<FTHSampleGroup> _size7SampleGroups;
  [SerializeField] private List<FTHSampleGroup> _size8SampleGroups;
  [SerializeField] private List<FTHSampleGroup> _size9SampleGroups;
  [SerializeField] private List<FTHSampleGroup> _size10SampleGroups;

  private int _numBins = 4;


  /// <summary>
  /// Maps a bin count to its group list; keys 4 to 10 are added once in Start.
  /// </summary>
  private Dictionary<int,List<FTHSampleGroup>> _sampleGroupsDictionary = new Dictionary<int, List<FTHSampleGroup>>();




  void OnEnable() {
    // A new population returns to the frequency table view without re-enabling the controls.
    FTHEventManager.StartListening("NewPopulation", setFreqTableViewWithoutInteractables);
    SwitchButton.onStateChange += changeView;

  }

  void OnDisable() {
    FTHEventManager.StopListening("NewPopulation", setFreqTableViewWithoutInteractables);
    SwitchButton.onStateChange -= changeView;
  }

	// Use this for initialization
	void Start () {
    initSampeGroupsDictionary();
    StartCoroutine(delayedTurnOffSampelGroups());
	}

  /// <summary>
  /// Deactivation is delayed by 0.1 s, so groups in the other lists have run their own Start,
  /// recording their bar origins, before they are turned off.
  /// </summary>
  private IEnumerator delayedTurnOffSampelGroups() {
    yield return new WaitForSeconds(.1f);
    turnOffOtherSampleGroups();
  }

  private void turnOffOtherSampleGroups() {
    turnOffSampleGroups(_size5SampleGroups);
    turnOffSampleGroups(_size6SampleGroups);
    turnOffSampleGroups(_size7SampleGroups);
    turnOffSampleGroups(_size8SampleGroups);
    turnOffSampleGroups(_size9SampleGroups);
    turnOffSampleGroups(_size10SampleGroups);
  }

  private void turnOffSampleGroups(List<FTHSampleGroup> sgs) {
    for ( int i = 0; i < sgs.Count; i++) {
      sgs[i].gameObject.SetActive(false);
    }
  }

  private void initSampeGroupsDictionary() {
    _sampleGroupsDictionary.Add(4,_size4SampleGroups);
    _sampleGroupsDictionary.Add(5,_size5SampleGroups);
    _sampleGroupsDictionary.Add(6,_size6SampleGroups);
    _sampleGroupsDictionary.Add(7,_size7SampleGroups);
    _sampleGroupsDictionary.Add(8,_size8SampleGroups);
    _sampleGroupsDictionary.Add(9,_size9SampleGroups);
    _sampleGroupsDictionary.Add(10,_size10SampleGroups);
  }

  public void setSampleGroupIntervals() {
    // Bins are built from the dataset's number field for the current bin count; sampleGroups must
    // not have more entries than there are bins.
    freqTable = dataset.getFreqTable("number",_numBins, 20,30, false);
    for (int i = 0; i < sampleGroups.Count; i++) {
      FTHSampleGroup sg = sampleGroups[i].GetComponent<FTHSampleGroup>();
      // Each bin after the first shows its floor plus 0.1. A bin from 22.5 to 25 that follows one
      // ending at 22.5 is labelled from 22.6, so neighbouring labels do not share an endpoint.
      if (i > 0) {
        sg.interval = new Vector2((float)freqTable.bins[i].floor + .1f, (float)freqTable.bins[i].ceiling);
      }
      else {
        sg.interval = new Vector2((float)freqTable.bins[i].floor, (float)freqTable.bins[i].ceiling);
      }
      
      sg.setIntervalText();
      
    }
  }



  private void setHistogramView() {
    // Freezing first refreshes each group's item list and count and stops physics before this
    // object rotates.
    freezeAllDataItems();
    StartCoroutine(setHistogramViewCoroutine());
  }

  public IEnumerator setHistogramViewCoroutine() {
    // The autofill button is disabled here and is not re-enabled by this coroutine.
    _fthInteractablesManager.setAutofillButtonInteractable(false);
    _fthInteractablesManager.setSwitchViewButtonInteractable(false);
    _fthInteractablesManager.setNumBinsSliderInteractable(false);
    FTHLabelText.text = "Histogram";
    LeanTween.rotateZ(this.gameObject, 90f,1f).setEase(LeanTweenType.easeInOutExpo);
    foreach (FTHSampleGroup sg in sampleGroups) {
      sg.rotateTexts(360f);
    }

    // Groups enter histogram view only after the 90-degree rotation tween has finished.
    while (LeanTween.isTweening(this.gameObject)) {
      yield return null;
    }
    foreach (FTHSampleGroup sg in sampleGroups) {
      sg.enterHistogramView();
    }
    // The controls stay locked until every group has set histogramBarInPosition.
    while (!checkAllHistogramBarsInPosition()) {
      yield return null;
    }
    _fthInteractablesManager.setSwitchViewButtonInteractable(true);
    _fthInteractablesManager.setNumBinsSliderInteractable(true);
    isFreqTableView = false;

  }

  private bool checkAllHistogramBarsInPosition() {
    return sampleGroups.All(sg => sg.GetComponent<FTHSampleGroup>().histogramBarInPosition == true);
  }


  public void setFreqTableView() {
    _fthInteractablesManager.setSwitchViewButtonInteractable(false);
    _fthInteractablesManager.setNumBinsSliderInteractable(false);
    unfreezeAllDataItems();
    StartCoroutine(setFreqTableViewCoroutine(true));
   
  }

  /// <summary>
  /// Used for the NewPopulation event; same as setFreqTableView but leaves the switch and slider
  /// disabled.
  /// </summary>
  private void setFreqTableViewWithoutInteractables() {
    unfreezeAllDataItems();
    StartCoroutine(setFreqTableViewCoroutine(false));
  }

  public IEnumerator setFreqTableViewCoroutine(bool turnInteractablesBackOn) {
    _fthInteractablesManager.setSwitchViewButtonInteractable(false);
    _fthInteractablesManager.setNumBinsSliderInteractable(false);
    FTHLabelText.text = "Frequency Table";
    LeanTween.rotateZ(this.gameObject, 0f,1f).setEase(LeanTweenType.easeInOutExpo);
    foreach (FTHSampleGroup sg in sampleGroups) {
      sg.rotateTexts(0f);
    }

    while (LeanTween.isTweening(this.gameObject)) {
      yield return null;
    }

    foreach (FTHSampleGroup sg in sampleGroups) {
      sg.enterFrequencyTableView();     
    }
    foreach (FTHSampleGroup sg in sampleGroups) {
      sg.moveDownHistogramBar();     
    }

    isFreqTableView = true;
    if (turnInteractablesBackOn) {
    _fthInteractablesManager.setSwitchViewButtonInteractable(true);
    _fthInteractablesManager.setNumBinsSliderInteractable(true);

    }
  }


  public void changeView() {
    StartCoroutine(changeViewCoroutine());
  }

  /// <summary>
  /// Waits only on this object's rotation; the view coroutine it starts keeps running on its own.
  /// </summary>
  public IEnumerator changeViewCoroutine() {
    if (isFreqTableView) {
      setHistogramView();
    }
    else  {
      setFreqTableView();
    }
    while (LeanTween.isTweening(this.gameObject)) {
      yield return null;
    }
  }


  public void freezeAllDataItems() {
    foreach (FTHSampleGroup sg in sampleGroups) {
      sg.updateDataItemList();
      sg.freezeDataItems();
    }
  }

  public void unfreezeAllDataItems() {
    foreach (FTHSampleGroup sg in sampleGroups) {
      sg.unfreezeDataItems();
    }
  }

  /// <summary>
  /// OrderBy is stable, so on a tie the group that comes last in sampleGroups gets the flag; each
  /// call clears all flags first. An empty sampleGroups throws.
  /// </summary>
  public int getHighestFrequencyCount() {
    List<FTHSampleGroup> sampleGroupsClone = sampleGroups.OrderBy(sg => sg.frequencyCount).ToList();
    foreach(FTHSampleGroup sg in sampleGroupsClone) {
      sg.hasHighestFrequencyCount = false;
    }
    sampleGroupsClone[sampleGroupsClone.Count - 1].hasHighestFrequencyCount = true;

    return sampleGroupsClone[sampleGroupsClone.Count - 1].frequencyCount;
  }

  public FTHSampleGroup getSampleGroupWithHighestFrequencyCount() {
    List<FTHSampleGroup> sampleGroupsClone = sampleGroups.OrderBy(sg => sg.frequencyCount).ToList();


    return sampleGroupsClone[sampleGroupsClone.Count - 1];
  }

  public void setNumBins() {
    StartCoroutine(setNumBinsCoroutine());
  }
  public IEnumerator setNumBinsCoroutine() {
    // Collected before the groups change, from the children of the groups that are currently
    // active.
    FTHDataItem [] allDataItems = gameObject.GetComponentsInChildren<FTHDataItem>();
    //get rid of all parents
    for (int i = 0; i < allDataItems.Length; i++) {
      // Items are detached first so that deactivating the old groups does not deactivate them as
      // well.
      allDataItems[i].gameObject.transform.SetParent(null);
    }

    for (int i = 0; i < sampleGroups.Count; i++) {
      sampleGroups[i].gameObject.SetActive(false);
    }

    
    // The slider value must be one of the dictionary keys, 4 to 10.
    _numBins = (int)_numBinsSlider.value;
    sampleGroups = _sampleGroupsDictionary[_numBins];
    for (int i = 0; i < sampleGroups.Count; i++) {
      sampleGroups[i].gameObject.SetActive(true);
    }
    // Intervals are updated before the items are reassigned to groups.
    setSampleGroupIntervals();
    for (int i = 0; i < allDataItems.Length; i++) {
      allDataItems[i].findCorrectGroup();
      allDataItems[i].transform.SetParent(allDataItems[i].correctSampleGroup.transform);
    }


    for (int i = 0; i < sampleGroups.Count; i++) {
      // Recounts each group after reparenting, which also refreshes the highest count used for
      // sizing.
      sampleGroups[i].updateDataItemList();

    }


    if (isFreqTableView) {
      for (int i = 0; i < sampleGroups.Count; i++) {
        sampleGroups[i].instantlyMoveDownHistogramBar();
        sampleGroups[i].instantlyRotateText(0f);

      }
      for (int i = 0; i< allDataItems.Length; i++) {
        allDataItems[i].moveToNewFreqTableGroup();
      }    
    }
    else {
      for (int i = 0; i < sampleGroups.Count; i++) {
        sampleGroups[i].sortDataItems();
        sampleGroups[i].instantlyRotateText(0f);
        StartCoroutine(sampleGroups[i].instantlyMoveDataItemsToHistogramPos());

      }
      // Bars are raised after this 0.1 s wait, the same delay the stacking coroutines use before
      // placing items, because each bar's height is read from its top item.
      yield return new WaitForSeconds(.1f);
      for (int i = 0; i < sampleGroups.Count; i++) {
        sampleGroups[i].instantlyMoveUpHistogramfBar();

      }      

    }

  }
}
