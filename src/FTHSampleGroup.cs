/*
 * Represents one bin of a frequency table that can turn into a histogram column. It collects the
 * FTHDataItem children it holds, shows their count and interval, and freezes or frees their
 * physics. For histogram view it sorts the items by number and scales them so the fullest bin fits
 * the bin width. It then stacks them upward from a start point, raises a bar to the top of the
 * stack, and sets histogramBarInPosition, which the manager polls. The animated and instant paths
 * share the same sizing and stacking, and both rely on updateDataItemList having filled dataItems
 * and frequencyCount first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using TMPro;

public class FTHSampleGroup : MonoBehaviour {
  [SerializeField] private FTHSampleGroupManager _fthSampleGroupManager;
  /// <summary>
  /// Reference size of one item in the sizing math; the animated path resets it to 0.8 before each
  /// use.
  /// </summary>
  [SerializeField]private float _dataItemSize = 0.8f;

  public GameObject wallLeft;
  public GameObject wallRight;
  public GameObject floor;
  public GameObject ceiling;
  public GameObject histogramBar;

  [SerializeField] private Image _binMeasurer;
  [SerializeField] private Transform histogramStartPos;

  [SerializeField] private TextMeshProUGUI _intervalText;
  public TextMeshProUGUI frequencyCountText;

  public bool histogramBarInPosition = false;
  private bool dataItemMovementComplete = false;

  public bool hasHighestFrequencyCount = false;

  public int frequencyCount = 0;
  public Vector2 interval; 
  /// <summary>
  /// Base scale that new sizes are multiplied from; Start sets it to 6, and the animated stack
  /// overwrites it with the first item's current scale.
  /// </summary>
  private Vector3 _dataItemOriginalScale;

  /// <summary>
  /// Serialized, but Start overwrites it with the bar's starting world position, which both
  /// move-down methods return to.
  /// </summary>
  [SerializeField] private Vector3 histogramBarOrigPos;

  public List <FTHDataItem> dataItems;


	// Use this for initialization
	void Start () {
    _dataItemOriginalScale = new Vector3(6f,6f,6f);
    histogramBarOrigPos = histogramBar.transform.position;
	}

  public void resetFreqCount() {
    frequencyCount = 0;
    frequencyCountText.text = frequencyCount.ToString();
  }

  public void setIntervalText() {
    _intervalText.text = interval.ToString();
  }

  /// <summary>
  /// An empty bin has no stack, so it reports its bar as in position at once; without this the
  /// manager's poll for all bars would never finish.
  /// </summary>
  public void enterHistogramView() {
    if (dataItems.Count > 0) {
      sortDataItems();
      StartCoroutine(moveSamplesAndBarToHistogramPos());
    }
    else {
      histogramBarInPosition = true;
    }
  }

  public void enterFrequencyTableView() {
    if (dataItems.Count > 0) {
      unfreezeDataItems();
      returnDataItemsToOrigScaleAndRot();
    }
  }

  public void rotateTexts(float rot) {
    LeanTween.rotateZ(frequencyCountText.gameObject, rot,1f).setEase(LeanTweenType.easeInOutExpo);
  }



  public void instantlyRotateText(float rot) {
    // A near-zero duration puts the rotation in place on the next tween update with no visible
    // animation.
    LeanTween.rotateZ(frequencyCountText.gameObject, rot,.0001f);
  }

  


  public void sortDataItems() {
    dataItems = dataItems.OrderBy(di => di.number).ToList();
  }

  public void returnDataItemsToOrigScaleAndRot() {
    for (int i = 0; i < dataItems.Count; i++) {
      GameObject di = dataItems[i].gameObject;
      LeanTween.scale(di, _dataItemOriginalScale,1f);
      LeanTween.rotateZ(di, 0f,1f);
    }

  }

  /// <summary>
  /// Polls the flag set at the end of the stack animation, so the bar rises only after the items
  /// have settled; the bar height is read from the top item.
  /// </summary>
  private IEnumerator moveSamplesAndBarToHistogramPos() {
    dataItemMovementComplete = false;
    StartCoroutine(moveDataItemsToHistogramPos());
    while (!dataItemMovementComplete) {
      yield return null;
    }
    StartCoroutine(moveUpHistogramBar());
  }

  /// <summary>
  /// Rebuilds the list from the current children and takes the count from it, so it must run after
  /// items are reparented.
  /// </summary>
  public void updateDataItemList() {
    dataItems.Clear();
    FTHDataItem [] managedDataItems = gameObject.GetComponentsInChildren<FTHDataItem>();
    foreach (FTHDataItem dataItem in managedDataItems) {
      dataItems.Add(dataItem);
    }
    frequencyCount = dataItems.Count;
    frequencyCountText.text = frequencyCount.ToString();
  }

  /// <summary>
  /// Disabling colliders and making bodies kinematic stops physics from pushing items while tweens
  /// move them.
  /// </summary>
  public void freezeDataItems() {
    foreach (FTHDataItem dataItem in dataItems) {
      dataItem.coll2D.enabled = false;
      dataItem.rb2D.isKinematic = true;
      dataItem.frozen = true;
    }
  }

  public void unfreezeDataItems() {
    foreach (FTHDataItem dataItem in dataItems) {
      dataItem.coll2D.enabled = true;
      dataItem.rb2D.isKinematic = false;
      // Items start from rest when dynamic physics resumes.
      dataItem.rb2D.velocity = Vector2.zero;
      dataItem.frozen = false;
    }
  }

  public IEnumerator instantlyMoveDataItemsToHistogramPos() {
    float scaleFactor = 1f;
    float offset = 0f;
    yield return new WaitForSeconds(.1f);
    if (dataItems.Count > 0) {

      float highestFreqCount = _fthSampleGroupManager.getHighestFrequencyCount();
      float binWidth = _binMeasurer.rectTransform.rect.width;
      // Example: bin width 100, canvasScale 0.01 and highest count 5 give 0.2 world units per
      // item. The clamp keeps this between 0.01 and a tenth of this group's width in world units,
      // and scaleFactor becomes 0.2 / 0.8 = 0.25.
      float wantedObjectSize = binWidth * SimCanvasAttributes.canvasScale/ highestFreqCount;
      wantedObjectSize = Mathf.Clamp(wantedObjectSize, .01f, GetComponent<RectTransform>().rect.width / 10 * SimCanvasAttributes.canvasScale);
      scaleFactor = wantedObjectSize / _dataItemSize;
      for (int i = 0; i < dataItems.Count; i++) {
        GameObject di = dataItems[i].gameObject;
        di.transform.localScale =  _dataItemOriginalScale * scaleFactor;
      }
      for (int i = 0; i < dataItems.Count; i++) {
        GameObject di = dataItems[i].gameObject;

        // The first item is lifted by its half-height and each later one by a full height. With
        // half-heights of 0.1, the centres sit at 0.1, 0.3 and 0.5 above the start point, touching
        // without overlap.
        if (i == 0) {
          offset += di.GetComponent<SpriteRenderer>().bounds.extents.y; 
        }
        else {
          offset += di.GetComponent<SpriteRenderer>().bounds.extents.y * 2f; 
        }
        di.transform.position = new Vector3(histogramStartPos.position.x, histogramStartPos.position.y + offset);
      }
      dataItemMovementComplete = true; 
    }

  }

  public IEnumerator moveDataItemsToHistogramPos() {
    float scaleFactor = 1f;
    float offset = 0f;
    if (dataItems.Count > 0) {

      _dataItemSize = 0.8f; 
      float highestFreqCount = _fthSampleGroupManager.getHighestFrequencyCount();
      float binWidth = _binMeasurer.rectTransform.rect.width;
      float wantedObjectSize = binWidth * SimCanvasAttributes.canvasScale/ highestFreqCount;
      wantedObjectSize = Mathf.Clamp(wantedObjectSize, .01f, GetComponent<RectTransform>().rect.width / 10 * SimCanvasAttributes.canvasScale);
      scaleFactor = wantedObjectSize / _dataItemSize;
      // Captured before scaling, so enterFrequencyTableView can tween the items back to their
      // pre-histogram size.
      _dataItemOriginalScale = dataItems[0].transform.localScale;
      float rotateAndScaleTime = .2f;
      for (int i = 0; i < dataItems.Count; i++) {
        GameObject di = dataItems[i].gameObject;
        LeanTween.scale(di, di.transform.localScale * scaleFactor, rotateAndScaleTime);
        LeanTween.rotateZ(di, 0f, rotateAndScaleTime);
      }
      // The wait is longer than the 0.2 s scale tween, so the bounds used for stacking reflect the
      // new size.
      yield return new WaitForSeconds(.5f);
      float moveTime = 2f;
      for (int i = 0; i < dataItems.Count; i++) {
        GameObject di = dataItems[i].gameObject;

        if (i == 0) {
          offset += di.GetComponent<SpriteRenderer>().bounds.extents.y; 
        }
        else {
          offset += di.GetComponent<SpriteRenderer>().bounds.extents.y * 2f; 
        }
        LeanTween.move(di, new Vector3(histogramStartPos.position.x,histogramStartPos.position.y + offset), moveTime).setEase(LeanTweenType.easeInOutCubic);
      }
      // The flag is set only after the full move time, so the bar rises onto a finished stack.
      yield return new WaitForSeconds(moveTime);
      dataItemMovementComplete = true; 
    }

  }

  public IEnumerator moveUpHistogramBar() {
    
    float histogramGoalHeight = getHistogramGoalPos();
    LeanTween.moveY(histogramBar, histogramGoalHeight, 1f).setEase(LeanTweenType.easeOutExpo);
    while (LeanTween.isTweening(histogramBar)) {
      yield return null;
    }
    histogramBarInPosition = true;
  }

  public void instantlyMoveUpHistogramfBar() {
    if (dataItems.Count > 0 ) {
      float histogramGoalHeight = getHistogramGoalPos();
      // Resets the bar's local x to 0 before setting its world y to the top of the stack.
      histogramBar.transform.localPosition = new Vector3(0f,histogramBar.transform.localPosition.y,histogramBar.transform.localPosition.z);
      histogramBar.transform.position = new Vector3(histogramBar.transform.position.x, histogramGoalHeight, histogramBar.transform.position.z);
    }
    histogramBarInPosition = true;
  }

  public void moveDownHistogramBar() {
    histogramBarInPosition = false;
    // Only x is tweened back to the original position.
    LeanTween.moveX(histogramBar, histogramBarOrigPos.x, .1f).setEase(LeanTweenType.easeOutExpo);
  }

  public void instantlyMoveDownHistogramBar() {
    histogramBar.transform.position = histogramBarOrigPos;
  }

  /// <summary>
  /// Returns the top edge of the last, highest item in the sorted stack; the list must not be
  /// empty.
  /// </summary>
  private float getHistogramGoalPos() {
    GameObject topOfHistogram = dataItems[dataItems.Count-1].gameObject;
    return  topOfHistogram.transform.position.y + topOfHistogram.GetComponent<SpriteRenderer>().bounds.extents.y;
  }




}
