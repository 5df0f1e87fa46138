/*
 * Draws a random sample from the population and animates it into a pooled sample bin. takeSample
 * logs the button press and starts a coroutine. The coroutine locks the controls and bins, puts
 * everything in bin view, moves every bin up one slot and retires any bin pushed above the
 * ceiling. It then clones the chosen population items one at a time, flies each clone into the new
 * bin and registers it in that bin's sample list and clone-to-original map. Once the last clone
 * lands it unlocks everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RSSampleTaker : MonoBehaviour
{
    [SerializeField]
    private RSPopulationBin _rsPopulationBin;

    [SerializeField]
    private RSSamplesGroup _rsSamplesGroup;


    [SerializeField]
    private Slider _sampleSizeSlider;

    [SerializeField]
    private Button _takeSampleButton;

    [SerializeField]
    private SwitchButton _switchButton;
    [SerializeField]
    private Button _switchButtonButton;


    [SerializeField]
    private Dropdown _attributeDropdown;

    [SerializeField]
    private GameObject _sampleBinPrefab;

    [SerializeField]
    private SimDirector _simDirector;


    private float _sampleGroupsBuffer;

    /// <summary>
    /// Reset on each enable; the first draw after that runs at half the per-item speed of later
    /// draws.
    /// </summary>
    private int numTimesSampleTaken;

    [SerializeField]
    private Color _highlightColor;

    /// <summary>
    /// Indices into activePopulation picked for the current draw; the list is replaced on each
    /// draw.
    /// </summary>
    [SerializeField]
    private List<int> randomIndeces = new List<int>();

    /// <summary>
    /// Multiplied into each clone's local scale once the clone is parented under the bin.
    /// </summary>
    private float _canvasScale = SimCanvasAttributes.canvasScale;

    private void OnEnable()
    {
        numTimesSampleTaken = 0;
    }

    public void takeSample()
    {
        numTimesSampleTaken++;

        GameScribe.Sheet.jotDown(GScode.PRESS_BUTTON, _simDirector.gsWriter, "takeSample");

        StartCoroutine(takeSampleCoroutine());
    }

    public IEnumerator takeSampleCoroutine()
    {
        // Population toggles, the local controls and the bins stay locked for the whole coroutine
        // and are unlocked only at its end.
        _rsPopulationBin.setPopTogglesInteractable(false);

        setInteractablesInteractable(false);

        _switchButton.switchLeft();

        // Resets every bin and the population bin to bin view before anything moves.
        _rsSamplesGroup.setAllSampleViewsToBin();

       
        _rsPopulationBin.setBinView();

        setSampleGroupsNotInteractable();

        // Takes the first inactive pooled bin, which includes bins retired above the ceiling on
        // earlier draws.
        GameObject sampleBinGO = _rsSamplesGroup.getPooledObject();
        RSSampleBin sampleBin = sampleBinGO.GetComponent<RSSampleBin>();

        yield return new WaitForSeconds(.4f);

        sampleBinGO.SetActive(true);

        sampleBin.transform.position = _rsSamplesGroup.sampleGroupSpawnPos.position;

        float sampleBinMoveUpTime = .6f;

        // Each pooled bin, the new one included, moves up one slot of bin height plus buffer. With
        // a slot of 125 units, a bin at y 0 ends at y 125.
        foreach (GameObject sb in _rsSamplesGroup.sampleBinsList)
        {
            LeanTween.moveY(sb,
                sb.transform.position.y + _rsSamplesGroup._sampleBinHeight + _rsSamplesGroup._sampleBinBuffer,
                sampleBinMoveUpTime).setEase(LeanTweenType.easeOutQuart);
        }

        yield return new WaitForSeconds(sampleBinMoveUpTime);

        foreach (GameObject sb in _rsSamplesGroup.sampleBinsList)
        {
            // A bin whose local y now exceeds the ceiling's is retired: its clones are destroyed
            // and it goes inactive, so getPooledObject can hand it out again.
            if (sb.GetComponent<RectTransform>().localPosition.y >
                _rsSamplesGroup.ceiling.GetComponent<RectTransform>().localPosition.y)
            {
                List<GameObject> sampleToDestroy = sb.GetComponent<RSSampleBin>().sample;
                for (int i = 0; i < sampleToDestroy.Count; i++)
                {
                    Destroy(sampleToDestroy[i]);
                }

                sb.SetActive(false);
            }
        }

        


        randomIndeces.Clear();

        // The slider value is truncated to an int sample size, and the active population count
        // bounds the indices.
        randomIndeces = getUniqueRandomIndeces((int)_sampleSizeSlider.value, _rsPopulationBin.activePopulation.Count);

        sampleBin.sample.Clear();

        for (int i = 0; i < randomIndeces.Count; i++)
        {

            GameObject randomDataItemGO = _rsPopulationBin.activePopulation[randomIndeces[i]];

            // The clone starts at the original's world position and rotation, on top of the
            // population item.
            GameObject clonedDataItemGO =
                Instantiate(randomDataItemGO, randomDataItemGO.transform.position, randomDataItemGO.transform.rotation);

            RSDataItem clonedDataItem = clonedDataItemGO.GetComponent<RSDataItem>();

            // Not to mess with the original object, the clone's Collider2D is disabled and its
            // Rigidbody2D gravity is turned off while it moves from the population into the sample.
            clonedDataItem.c2D.enabled = false;
            // Read before gravity is zeroed, so the clone's gravity can be restored once it lands.
            float origGravScale = clonedDataItem.GetComponent<Rigidbody2D>().gravityScale;
            clonedDataItem.rb2D.gravityScale = 0;
            clonedDataItem.rb2D.velocity = Vector2.zero;
            
            LeanTween.color(clonedDataItemGO, _highlightColor, .1f);

            RectTransform clonedDataItemRectTrans = clonedDataItem.GetComponent<RectTransform>();
            RectTransform sampleBinRectTransform = sampleBin.GetComponent<RectTransform>();
            clonedDataItemRectTrans.SetParent(sampleBinRectTransform);
            // SetParent with one argument keeps the world transform, so this multiply adds the
            // canvas scale on top of it.
            clonedDataItemRectTrans.localScale *= _canvasScale;

            float delay;
            float moveTime;

            // The first draw since enabling waits 0.2 s and moves for 0.2 s per item; later draws
            // use 0.1 s for each. A sample of 10 therefore takes about 4 s the first time and
            // about 2 s after that.
            if (numTimesSampleTaken <= 1)
            {
                delay = .2f;
                moveTime = .2f;
            }
            else
            {
                delay = .1f;
                moveTime = .1f;
            }

            yield return new WaitForSeconds(delay);

            

            LeanTween.move(clonedDataItemGO, sampleBinRectTransform.position, moveTime).setEase(LeanTweenType.easeInOutExpo);

            // The clone fades to the original's colour at alpha .6 during the move, e.g. an opaque
            // blue becomes blue at .6.
            Color origDataItemOrigColor = randomDataItemGO.GetComponent<SpriteRenderer>().color;
            Color clonedDataItemColor = origDataItemOrigColor;
            clonedDataItemColor.a = .6f;
            LeanTween.color(clonedDataItemGO, clonedDataItemColor, moveTime);

            // Waits until every tween on the clone, both the move and the colour, has finished
            // before collisions are re-enabled.
            while (LeanTween.isTweening(clonedDataItemGO))
            {
                yield return null;
            }

            //re-enable and set gravity back to normal
            clonedDataItem.c2D.enabled = true;

            // Tweens the population item back to the colour read before the move.
            LeanTween.color(randomDataItemGO, origDataItemOrigColor, moveTime);

            clonedDataItem.rb2D.gravityScale = origGravScale;

            // Adding to both collections together keeps each clone in sample a key in
            // clonesAndOriginals, which highlight relies on.
            sampleBin.sample.Add(clonedDataItemGO);

            sampleBin.clonesAndOriginals.Add(clonedDataItemGO, randomDataItemGO);




        }

        
        setSampleGroupsInteractable();

        setInteractablesInteractable(true);

        _rsPopulationBin.setPopTogglesInteractable(true);


    }

    /// <summary>
    /// Draws without replacement. It starts from every index 0 to listCount-1 and removes each
    /// pick, so no index repeats. For 3 from 5 the pool starts as {0,1,2,3,4}; picking 2 leaves
    /// {0,1,3,4}, and so on. numIndecesToGet must not exceed listCount.
    /// </summary>
    List<int> getUniqueRandomIndeces(int numIndecesToGet, int listCount)
    {

        List<int> listToChooseFrom = new List<int>();

        List<int> indecesToReturn = new List<int>();

        for (int i = 0; i < listCount; i++)
        {
            listToChooseFrom.Add(i);
        }

        for (int i = 0; i < numIndecesToGet; i++)
        {

            // Unity's integer Random.Range excludes its maximum, so each pick is a valid position
            // in the remaining pool.
            int randomIndex = listToChooseFrom[Random.Range(0, listToChooseFrom.Count)];
            indecesToReturn.Add(randomIndex);
            // Removal is by value, which finds the right entry because the values are unique.
            listToChooseFrom.Remove(randomIndex);

        }

        return indecesToReturn;
    }

    public void setInteractablesInteractable(bool isInteractable)
    {
        _sampleSizeSlider.interactable = isInteractable;
        _takeSampleButton.interactable = isInteractable;
        _switchButton.IsInteractable = isInteractable;
        _switchButtonButton.interactable = isInteractable;
        _attributeDropdown.interactable = isInteractable;
    }

    

    private void setSampleGroupsInteractable()
    {
        _rsSamplesGroup.canToggleHighlighters = true;

        foreach (GameObject sb in _rsSamplesGroup.sampleBinsList)
        {
            sb.GetComponent<RSSampleBin>().setInteractable();
        }
    }

    /// <summary>
    /// Also clears each bin's highlight, so no population item stays highlighted while the draw
    /// runs.
    /// </summary>
    private void setSampleGroupsNotInteractable()
    {
        _rsSamplesGroup.canToggleHighlighters = false;

        foreach (GameObject sb in _rsSamplesGroup.sampleBinsList)
        {
            sb.GetComponent<RSSampleBin>().unhighlight();
            sb.GetComponent<RSSampleBin>().setNotInteractable();
        }
    }


}
