/*
 * Draws a random sample from the active population and animates it into a pooled sample bin, one
 * item at a time. takeSample fires the "ResetTTest" event and starts the coroutine. The coroutine
 * locks all interactables and bins, takes an inactive bin from OSTTSamplesGroup's shared
 * sampleBinsList, and lifts every bin in that list by one bin height plus buffer. It then
 * deactivates bins that rose past the ceiling and clones each randomly chosen population item into
 * the new bin. Finally it restores interaction and gives the bin the t-test manager's
 * hypothesis-text setter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Take a sample from the population and store it in a pooled OSTTSampleBin from OSTTSamplesGroup's sampleBinsList.
/// </summary>
public class OSTTSampleTaker : MonoBehaviour
{
    [SerializeField]
    private TTestManager _tTestManager;

    [SerializeField]
    private OSTTInteractablesManager _osttInteractablesManager;

    [SerializeField]
    private OSTTPopulationBin _osttPopulationBin;

    [SerializeField]
    private OSTTSamplesGroup _osttSamplesGroup;

    [SerializeField]
    private Slider _sampleSizeSlider;

    private float _sampleGroupsBuffer;

    [SerializeField]
    private List<int> randomIndeces = new List<int>();

    [SerializeField]
    private Color _highlightColor;

    /// <summary>
    /// Counts takeSample calls since this component was last enabled; OnEnable resets it to zero.
    /// </summary>
    private int numTimesSampleTaken = 0;

    private void OnEnable()
    {
        numTimesSampleTaken = 0;
    }

    
    public void takeSample()
    {
        // The event goes out before the coroutine starts, so its listeners reset before any new
        // sample appears.
        OSTTEventManager.TriggerEvent("ResetTTest");

        numTimesSampleTaken++;
        StartCoroutine(takeSampleCoroutine());
    }

    public IEnumerator takeSampleCoroutine()
    {
        // Interaction stays off for the whole coroutine and is switched back on only after the
        // last item lands.
        _osttInteractablesManager.setAllInteractables(false);
        _osttSamplesGroup.setAllSampleViewsToBin();

        setSampleGroupsNotInteractable();

        // getPooledObject returns the first inactive bin, which stays hidden until after the short
        // wait below.
        GameObject sampleBinGO = _osttSamplesGroup.getPooledObject();
        OSTTSampleBin sampleBin = sampleBinGO.GetComponent<OSTTSampleBin>();

        yield return new WaitForSeconds(0.4f);

        sampleBinGO.SetActive(true);
        // The new bin is active and in sampleBinsList by now, so the lift loop below moves it up
        // from the spawn position too.
        sampleBin.transform.position = _osttSamplesGroup.sampleGroupSpawnPos.position;

        float sampleBinMoveUpTime = 0.6f;

        foreach (GameObject sb in _osttSamplesGroup.sampleBinsList)
        {
            // Each bin in the list rises by one bin height plus one buffer over 0.6 s; with height
            // 100 and buffer 25, every bin moves up 125 units.
            LeanTween.moveY(sb, sb.transform.position.y + _osttSamplesGroup.sampleBinHeight + _osttSamplesGroup.sampleBinBuffer, sampleBinMoveUpTime).setEase(LeanTweenType.easeOutQuart);
        }

        // The wait lets the lift tween finish, so the ceiling check reads final positions.
        yield return new WaitForSeconds(sampleBinMoveUpTime);

        foreach (GameObject sb in _osttSamplesGroup.sampleBinsList)
        {
            // A bin whose local y ends above the ceiling's has its cloned items destroyed and is
            // deactivated, which makes it available to getPooledObject again.
            if (sb.GetComponent<RectTransform>().localPosition.y > _osttSamplesGroup.ceiling.GetComponent<RectTransform>().localPosition.y)
            {
                List<GameObject> sampleToDestroy = sb.GetComponent<OSTTSampleBin>().sample;

                for(int i = 0; i < sampleToDestroy.Count; i++)
                {
                    Destroy(sampleToDestroy[i]);
                }

                sb.SetActive(false);
            }
        }

        randomIndeces.Clear();
        // The slider value is truncated to an int and used as the sample size; indices are drawn
        // without repeats from the active population.
        randomIndeces = getUniqueRandomIndeces((int)_sampleSizeSlider.value, _osttPopulationBin.activePopulation.Count);

        // A reused bin still holds its previous sample list, so the list is emptied before the new
        // clones are added.
        sampleBin.sample.Clear();

        for (int i = 0; i < randomIndeces.Count; i++)
        {
            GameObject randomDataItemGO = _osttPopulationBin.activePopulation[randomIndeces[i]];
                
            GameObject clonedDataItemGO;
            clonedDataItemGO = Instantiate(randomDataItemGO, randomDataItemGO.transform.position, randomDataItemGO.transform.rotation);

            OSTTDataItem clonedDataItem = clonedDataItemGO.GetComponent<OSTTDataItem>();
            // With its collider off, gravity at zero and velocity cleared, the clone floats
            // without falling or colliding during its flight; the saved gravity scale is restored
            // once it lands.
            clonedDataItem.coll2D.enabled = false;
            float origGravScale = clonedDataItem.GetComponent<Rigidbody2D>().gravityScale;
            clonedDataItem.rb2D.gravityScale = 0;
            clonedDataItem.rb2D.velocity = Vector2.zero;

            LeanTween.color(clonedDataItemGO, _highlightColor, 0.1f);

            RectTransform clonedDataItemRectTrans = clonedDataItem.GetComponent<RectTransform>();
            RectTransform sampleBinRectTransform = sampleBin.GetComponent<RectTransform>();

            // Parenting the clone to the bin makes it move with the bin on later lifts.
            clonedDataItemRectTrans.SetParent(sampleBinRectTransform);

            float delay = 0.1f;
            float moveTime = 0.1f;

            // Each item takes at least the delay plus the move time, about 0.2 s, so a sample of
            // 10 needs at least 2 s.
            yield return new WaitForSeconds(delay);

            LeanTween.move(clonedDataItemGO, sampleBinRectTransform.position, moveTime).setEase(LeanTweenType.easeInOutExpo);

            // The clone's final colour is the original item's sprite colour with alpha set to 0.6.
            Color origDataItemOrigColor = randomDataItemGO.GetComponent<SpriteRenderer>().color;
            Color clonedDataItemColor = origDataItemOrigColor;
            clonedDataItemColor.a = 0.6f;
            LeanTween.color(clonedDataItemGO, clonedDataItemColor, moveTime);

            // This waits until every tween on the clone has finished, both the move and the colour
            // fade.
            while (LeanTween.isTweening(clonedDataItemGO))
            {
                yield return null;
            }

            clonedDataItem.coll2D.enabled = true;

            // This puts the population item back to its original colour. The highlight tween above
            // targets the clone, not this item.
            LeanTween.color(randomDataItemGO, origDataItemOrigColor, moveTime);

            clonedDataItem.rb2D.gravityScale = origGravScale;

            // The bin records each clone and maps it back to the population item it was copied
            // from.
            sampleBin.sample.Add(clonedDataItemGO);
            sampleBin.clonesAndOriginals.Add(clonedDataItemGO, randomDataItemGO);
        }

        setSampleGroupsInteractable();
        _osttInteractablesManager.setAllInteractables(true);
        // The bin receives the setter only after its sample is complete.
        sampleBin.setNullHypText = _tTestManager.setHypText;
    }

    /// <summary>
    /// Builds the list 0..listCount-1, then repeatedly picks a random element and removes it, so no
    /// index repeats. For listCount 4 and 2 picks: [0,1,2,3]; Random.Range(0,4) gives 2, leaving
    /// [0,1,3]; Range(0,3) gives 0, picking value 0. numIndecesToGet must not exceed listCount.
    /// </summary>
    private List<int> getUniqueRandomIndeces(int numIndecesToGet, int listCount)
    {
        List<int> allIndeces = new List<int>();
        List<int> uniqueRandomIndeces = new List<int>();

        for (int i = 0; i < listCount; i++)
        {
            allIndeces.Add(i);
        }

        for (int i = 0; i < numIndecesToGet; i++)
        {
            int randIndex = allIndeces[Random.Range(0, allIndeces.Count)];

            uniqueRandomIndeces.Add(randIndex);
            allIndeces.Remove(randIndex);
        }

        return uniqueRandomIndeces;
    }

    /// <summary>
    /// Allows highlighter toggling again and gives every bin its interactable state and colour.
    /// </summary>
    private void setSampleGroupsInteractable()
    {
        _osttSamplesGroup.canToggleHighlighters = true;
        foreach(GameObject samGO in _osttSamplesGroup.sampleBinsList)
        {
            samGO.GetComponent<OSTTSampleBin>().setInteractable(true);
            samGO.GetComponent<OSTTSampleBin>().setInteractableColor();
        }
    }

    /// <summary>
    /// Every bin is unhighlighted before it is made non-interactable and greyed.
    /// </summary>
    private void setSampleGroupsNotInteractable()
    {
        _osttSamplesGroup.canToggleHighlighters = false;
        foreach (GameObject samGO in _osttSamplesGroup.sampleBinsList)
        {
            samGO.GetComponent<OSTTSampleBin>().unhighlight();
            samGO.GetComponent<OSTTSampleBin>().setInteractable(false);
            samGO.GetComponent<OSTTSampleBin>().setNotInteractableColor();
        }
    }
}
