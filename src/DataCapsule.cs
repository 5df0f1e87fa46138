/*
 * Represents one bin of a frequency table and turns the statlings in it into a histogram column.
 * In histogram mode the bin sorts its statlings by number and tweens them into a scaled stack
 * above histogramStartPos. It then waits until no LeanTween tween is running, raises histogramBar
 * to the top statling, and reports to DataCapsuleManager, which checks whether every bin is done.
 * Leaving histogram mode lowers the bar, restores physics, and returns the statlings to the scale
 * recorded at the first stacking. statlingsInBin is the shared state: updateFrequencyCount or
 * addStatlingChildrenToList fills it, and every other step reads it.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class DataCapsule : MonoBehaviour
{
    private DataCapsuleManager _dataCapsuleManager;

    public TextMeshProUGUI intervalText;

    public Vector2 interval;

    public GameObject uiWallLeft;
    public GameObject uiWallRight;
    public GameObject uiFloor;
    public GameObject uiCeiling;

    public GameObject wallLeft;
    public GameObject wallRight;
    public GameObject floor;
    public GameObject ceiling;

    public Transform histogramStartPos;
    public GameObject histogramBar;

    /// <summary>
    /// Rebuilt from child OldStatling components; the histogram steps expect it sorted, with the
    /// top of the stack last.
    /// </summary>
    public List<GameObject> statlingsInBin;

    public bool hasHighestFrequencyCount;

    public bool histogramBarInPosition;

    /// <summary>
    /// Counts only children flagged inCorrectBin; updateFrequencyCount sets it and the manager
    /// reads it to find the tallest bin.
    /// </summary>
    public int frequencyCount;

    private Vector3 _statlingOriginalScale;

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Start()
    {
        histogramBarInPosition = false;
        // Finds the manager by the GameObject name "DataCapsuleManager". The wall fields are
        // replaced by the colliders that CreateWall exposes under each UI wall.
        _dataCapsuleManager = GameObject.Find("DataCapsuleManager").GetComponent<DataCapsuleManager>();
        wallLeft = uiWallLeft.GetComponentInChildren<CreateWall>().wallCollider;
        wallRight = uiWallRight.GetComponentInChildren<CreateWall>().wallCollider;
        floor = uiFloor.GetComponentInChildren<CreateWall>().wallCollider;
        ceiling = uiCeiling.GetComponentInChildren<CreateWall>().wallCollider;
    }

    void Update()
    {

    }

    public void resetStatlings()
    {
        // Resets only in histogram view; in any other view nothing happens.
        if (SimDirectorFTH.viewMode == SimDirectorFTH.ViewMode.HISTOGRAM)
        {
            resetHistogram();
        }
    }

    public void freezeStatlings()
    {
        foreach (GameObject statling in statlingsInBin)
        {
            OldStatling statlingScript = statling.GetComponent<OldStatling>();
            // With the collider off and the body kinematic, tweens move the statlings without
            // physics acting on them.
            statlingScript.coll2D.enabled = false;
            statlingScript.rb2D.isKinematic = true;
            statlingScript.frozen = true;
        }
    }

    public void addStatlingChildrenToList()
    {
        statlingsInBin.Clear();
        // Unlike updateFrequencyCount, this keeps every child whether or not it is in its correct
        // bin, and it leaves frequencyCount unchanged.
        foreach (OldStatling child in GetComponentsInChildren<OldStatling>())
        {
            statlingsInBin.Add(child.gameObject);
        }
    }

    public void updateFrequencyCount()
    {
        var count = 0;
        statlingsInBin.Clear();
        foreach (OldStatling child in GetComponentsInChildren<OldStatling>())
        {
            if (child.inCorrectBin == true)
            {
                statlingsInBin.Add(child.gameObject);
                count += 1;
            }
        }

        frequencyCount = count;

    }

    public void enterHistogramMode()
    {
        // An empty bin returns without tweening anything.
        if (this.statlingsInBin.Count > 0)
        {
            histogramBarInPosition = false;
            sortStatlings();
            StartCoroutine(moveSamplesAndBarToHistogramPos());

        }
    }

    public void sortStatlings()
    {
        statlingsInBin = statlingsInBin.OrderBy(gameObject => gameObject.GetComponent<OldStatling>().number).ToList();
    }

    IEnumerator moveSamplesAndBarToHistogramPos()
    {
        moveSamplesToHistogramPos();

        // isTweening() with no argument checks every LeanTween tween, so the bar waits for all
        // running tweens, not only this bin's.
        while (LeanTween.isTweening())
        {
            yield return null;
        }
        StartCoroutine(moveUpHistogramBar());
    }

    void fadeOutStatlings()
    {
        foreach (GameObject statling in statlingsInBin)
        {
            statling.GetComponent<OldStatling>().fadeOut();
        }
    }

    IEnumerator moveUpHistogramBar()
    {
        float histogramGoalHeight = getHistogramGoalPos();
        LeanTween.moveY(histogramBar, histogramGoalHeight, 1).setEase(LeanTweenType.easeOutExpo);
        while (LeanTween.isTweening(histogramBar))
        {
            yield return null;
        }

        histogramBarInPosition = true;
        _dataCapsuleManager.checkAllHistogramPositions();

    }

    private float getHistogramGoalPos()
    {
        // After sorting, the last statling is stacked highest, so its top edge (centre y plus half
        // the sprite's bounds height) is the bar's goal in world y.
        GameObject topStatling = statlingsInBin[statlingsInBin.Count - 1];

        return topStatling.transform.position.y + topStatling.GetComponent<SpriteRenderer>().bounds.extents.y;
    }

    public void moveSamplesToHistogramPos()
    {
        float scaleFactor = 1;

        float yOffset = 1.5f;

        float currentYPos = 0;

        float statlingHeight = 1;

        if (statlingsInBin.Count > 0)
        {
            statlingHeight = statlingsInBin[0].GetComponent<Renderer>().bounds.size.y;

            float highestFrequencyCount = _dataCapsuleManager.getHighestFrequencyCount();

            // Worked case: walls 400 apart give a bar height of 10. With a highest count of 4,
            // each statling must be 10 / 4 / 1.5 ≈ 1.67 tall. A statling 0.5 tall would need scale
            // 3.33, which the clamp cuts to 2.
            float histogramBarHeight = .025f * (uiWallRight.transform.localPosition.x - uiWallLeft.transform.localPosition.x);

            float requiredStatlingHeight = histogramBarHeight / highestFrequencyCount / yOffset;

            scaleFactor = requiredStatlingHeight / statlingHeight;

            scaleFactor = Mathf.Clamp(scaleFactor, 0.01f, 2f);

            // Kept from the first stacking only: a reset stacks statlings that are already shrunk.
            if (_statlingOriginalScale == Vector3.zero)
                _statlingOriginalScale = statlingsInBin[0].transform.localScale;

            for (int i = 0; i < statlingsInBin.Count; i++)
            {
                GameObject statling = statlingsInBin[i].gameObject;

                Debug.DrawLine(statling.transform.position, histogramStartPos.transform.position, Color.cyan, 20f);

                // The scale target is the current scale times scaleFactor, so it is relative to
                // whatever size the statling has now.
                LeanTween.scale(statling, statling.transform.localScale * scaleFactor, 2f);
                // Bounds come from the statling's current size, and multiplying by scaleFactor
                // gives the size it is tweening to. The first statling advances by half a spaced
                // height so its centre sits above the start point; each later one advances by a
                // full height × 1.5.
                if (i == 0)
                {
                    currentYPos += (statling.GetComponent<Renderer>().bounds.size.y / 2 * yOffset) * scaleFactor;
                }
                else
                {
                    currentYPos += (statling.GetComponent<Renderer>().bounds.size.y * yOffset) * scaleFactor;
                }
                // Moves in world space to histogramStartPos x and the running y offset over 2 s;
                // the rotation resets to 0 over 1 s.
                LeanTween.move(statling, new Vector3(histogramStartPos.position.x, histogramStartPos.position.y + currentYPos), 2f).setEase(LeanTweenType.easeInOutCubic);
                LeanTween.rotateZ(statling, 0, 1);
            }
        }
    }

    public void enterFrequencyTableView()
    {

        if (statlingsInBin.Count > 0)
        {
            shrinkHistogramBar();
            unfreezeStatlings();
            returnStatlingsToOrigScaleAndRot();
        }
    }

    void shrinkHistogramBar()
    {
        histogramBarInPosition = false;

        // In frequency-table view the bar collapses along world x, otherwise along world y; both
        // tween to 0 over 1 s.
        if (SimDirectorFTH.viewMode == SimDirectorFTH.ViewMode.FREQUENCY_TABLE)
        {
            LeanTween.moveX(histogramBar, 0, 1).setEase(LeanTweenType.easeOutExpo);
        }
        else
        {
            LeanTween.moveY(histogramBar, 0, 1).setEase(LeanTweenType.easeOutExpo);
        }
    }

    public void unfreezeStatlings()
    {
        foreach (GameObject statling in statlingsInBin)
        {
            OldStatling statlingScript = statling.GetComponent<OldStatling>();
            statlingScript.coll2D.enabled = true;
            statlingScript.rb2D.isKinematic = false;
            // Velocity is zeroed so each body restarts from rest when physics resumes.
            statlingScript.rb2D.velocity = Vector3.zero;
            statlingScript.frozen = false;
        }
    }

    public void returnStatlingsToOrigScaleAndRot()
    {
        for (int i = 0; i < statlingsInBin.Count; i++)
        {
            GameObject statling = statlingsInBin[i];
            // _statlingOriginalScale stays zero until moveSamplesToHistogramPos has run once for
            // this bin.
            LeanTween.scale(statling, _statlingOriginalScale, 1);
            LeanTween.rotateZ(statling, 0, 1);
        }
    }

    public void setWallsEnabled(bool wallsEnabled)
    {
        wallLeft.SetActive(wallsEnabled);
        wallRight.SetActive(wallsEnabled);
        floor.SetActive(wallsEnabled);
        ceiling.SetActive(wallsEnabled);
    }

    private void resetHistogram()
    {
        print(this.gameObject.name + " calling resetHistogram ");
        StartCoroutine(resetHistogramCoroutine());
    }

    private IEnumerator resetHistogramCoroutine()
    {
        shrinkHistogramBar();
        yield return new WaitForSeconds(.1f);

        foreach (GameObject statling in statlingsInBin)
        {
            // Each statling moves under the capsule it belongs to, so statlings in the wrong bin
            // leave this bin's hierarchy before the list is rebuilt from the remaining children.
            statling.transform.parent = statling.GetComponent<OldStatling>().correctCapsule.transform;
        }


        addStatlingChildrenToList();
        enterHistogramMode();


    }
}
