/*
 * Takes random samples from the population and moves them into pooled sample bins, either once per
 * takeSample call or repeatedly while the button is held. Each run disables interactables, raises
 * the existing bins, retires any bin pushed above the ceiling, clones randomly chosen population
 * items into the new bin, then has the bin analysed and the confidence interval drawn on the
 * intervals graph. takeSampleCoroutineRunning keeps Update from overlapping runs, and holding the
 * button for a second speeds up time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CISampleTaker : MonoBehaviour {
    [SerializeField]
    private Slider _sampleSizeSlider;
    [SerializeField]
    private CIPopulationBin _ciPopulationBin;
    [SerializeField]
    private CISamplesGroup _ciSamplesGroup;
    [SerializeField]
    private CIConfidenceIntervalsGraphsGroup _confIntervalGraphsGroup;
    [SerializeField]
    private CIInteractablesManager _ciInteractablesManager;
    [SerializeField]
    List<int> randomIndeces;
    [SerializeField]
    private Button _takeSampleButton;
    private bool _buttonHeld;

    public bool takeSampleCoroutineRunning;
    [SerializeField]
    private float _buttonHeldTimer;
    [SerializeField]
    private Color _highlightColor;
    private float _origGravScale;

    /// <summary>
    /// While the button is held and the population is ready, a new run starts as soon as the last
    /// one ends. After one second held, time scale grows by 0.1 per frame while below 99; releasing
    /// the button resets it to 1.
    /// </summary>
    void Update() {
        if (_buttonHeld) {
            if (_ciPopulationBin.populationInitialized) {
                if (!takeSampleCoroutineRunning) {
                    StartCoroutine(takeSampleCoroutine());
                }
                _buttonHeldTimer += Time.deltaTime;
                if (_buttonHeldTimer >= 1f) { // wave time machine wand
                    if (Time.timeScale < 99f) {
                        Time.timeScale += 0.1f;
                    }

                }
            }


        } else {
            Time.timeScale = 1f;
        }

    }

    public void takeSample() {
        StartCoroutine(takeSampleCoroutine());
    }

    public IEnumerator takeSampleCoroutine() {

        _ciInteractablesManager.setAllInteractables(false);


        takeSampleCoroutineRunning = true;

        // The bin is taken from the pool while it is still inactive; getPooledObject returns null
        // when every bin is active.
        GameObject sampleBinGO = _ciSamplesGroup.getPooledObject();
        CISampleBin sampleBin = sampleBinGO.GetComponent<CISampleBin>();

        yield return new WaitForSeconds(0.4f);

        sampleBinGO.SetActive(true);
        sampleBin.transform.position = _ciSamplesGroup.sampleGroupSpawnPos.position;

        float sampleBinMoveUpTime = 0.6f;

        //raise every line up (in the immediate group) by the commensurate amount
        foreach (GameObject sb in _ciSamplesGroup.sampleBinsList) {
            // Every bin in the list, the new one included, rises by one bin height plus the buffer
            // over 0.6 seconds.
            LeanTween.moveY(sb, sb.transform.position.y + _ciSamplesGroup.sampleBinHeight + _ciSamplesGroup.sampleBinBuffer, sampleBinMoveUpTime).setEase(LeanTweenType.easeOutQuart);
        }

        yield return new WaitForSeconds(sampleBinMoveUpTime);

        // check if top bin is OVER the ceiling
        // if so, destroy all dataItems in it and hide it
        foreach (GameObject sb in _ciSamplesGroup.sampleBinsList) {
            // A bin above the ceiling has its clones destroyed and is deactivated, which returns
            // it to the pool for later runs.
            if (sb.GetComponent<RectTransform>().localPosition.y > _ciSamplesGroup.ceiling.GetComponent<RectTransform>().localPosition.y) {
                List<GameObject> sampleToDestroy = sb.GetComponent<CISampleBin>().sample;
                for (int j = 0; j < sampleToDestroy.Count; j++) {
                    Destroy(sampleToDestroy[j]);
                }
                sb.GetComponent<CISampleBin>().fadeOutBarGraph();
                sb.SetActive(false);
            }
        }


        randomIndeces.Clear();
        // The slider value is cut to an int and must not exceed the population count.
        randomIndeces = getUniqueRandomIndeces((int)_sampleSizeSlider.value, _ciPopulationBin.activePopulation.Count);
        sampleBin.sample.Clear();


        for (int j = 0; j < randomIndeces.Count; j++) {

            GameObject randomDataItemGO = _ciPopulationBin.activePopulation[randomIndeces[j]];
            GameObject clonedDataItemGO = Instantiate(randomDataItemGO, randomDataItemGO.transform.position, randomDataItemGO.transform.rotation);
            CIDataItem clonedDataItem = clonedDataItemGO.GetComponent<CIDataItem>();

            // Collider off, gravity zero and velocity cleared, so physics does not move the clone
            // while it is tweened into the bin.
            clonedDataItem.coll2D.enabled = false;
            // Only the last clone's value is kept; it is restored to every clone after the move
            // starts.
            _origGravScale = clonedDataItem.GetComponent<Rigidbody2D>().gravityScale;
            clonedDataItem.rb2D.gravityScale = 0;
            clonedDataItem.rb2D.velocity = Vector2.zero;

            LeanTween.color(clonedDataItemGO, _highlightColor, 0.1f);

            RectTransform clonedDataItemRectTrans = clonedDataItem.GetComponent<RectTransform>();
            RectTransform sampleBinRectTransform = sampleBin.GetComponent<RectTransform>();

            clonedDataItemRectTrans.SetParent(sampleBinRectTransform);

            float moveTime = 1f;

            // The target is the bin's centre jittered by up to 2 sideways and 1 vertically.
            LeanTween.move(clonedDataItemGO, sampleBinRectTransform.position + new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-1f ,1f)), moveTime).setEase(LeanTweenType.easeInOutExpo);

            Color origDataItemOrigColor = randomDataItemGO.GetComponent<SpriteRenderer>().color;

            Color clonedDataItemColor = origDataItemOrigColor;
            // Clones end at 0.6 alpha, the value the sample bin restores in its item view.
            clonedDataItemColor.a = 0.6f;

            LeanTween.color(clonedDataItemGO, clonedDataItemColor, moveTime);


            sampleBin.sample.Add(clonedDataItemGO);
            sampleBin.clonesAndOriginals.Add(clonedDataItemGO, randomDataItemGO);

            LeanTween.color(randomDataItemGO, origDataItemOrigColor, moveTime);


        }

        yield return new WaitForSeconds(0.1f);

        // Colliders and gravity return 0.1 seconds into the 1-second move.
        for (int j = 0; j < sampleBin.sample.Count; j++) {
            sampleBin.sample[j].GetComponent<CIDataItem>().coll2D.enabled = true;
            sampleBin.sample[j].GetComponent<CIDataItem>().rb2D.gravityScale = _origGravScale;
        }


        yield return new WaitForSeconds(1.1f);

        // The 1.1-second wait lets the move finish before the bin counts its items.
        sampleBin.analyzeBin();

        double sampleMarginOfError = sampleBin.getMarginOfError();

        yield return new WaitForSeconds(0.8f);

        // Waits for the interval graph, so the running flag below stays set until the interval is
        // shown.
        yield return StartCoroutine(_confIntervalGraphsGroup.showConfInt(sampleBin.sampleMeanLineManager.realMean, sampleMarginOfError));

        takeSampleCoroutineRunning = false;

        // While the button is held, interactables stay off because Update starts the next run.
        if (!_buttonHeld) {
            _ciInteractablesManager.setAllInteractables(true);
        }

    }

    /// <summary>
    /// Draws without replacement by removing each picked value from the remaining list. Example:
    /// with listCount 4 the list is [0,1,2,3]; picking position 2 returns 2 and leaves [0,1,3];
    /// picking position 2 again returns 3. If numIndecesToGet exceeds listCount the list runs empty
    /// and indexing throws.
    /// </summary>
    List<int> getUniqueRandomIndeces(int numIndecesToGet, int listCount) {

        List<int> remainingIndeces = new List<int>();
        List<int> result = new List<int>();

        for (int i = 0; i < listCount; i++) {
            remainingIndeces.Add(i);
        }

        for (int i = 0; i < numIndecesToGet; i++) {
            int randIndex = remainingIndeces[UnityEngine.Random.Range(0, remainingIndeces.Count)];

            result.Add(randIndex);
            remainingIndeces.Remove(randIndex);
        }

        return result;
    }

    public void setButtonHeldTrue() {
        // Resetting the timer makes each press wait a full second before time speeds up.
        _buttonHeldTimer = 0f;
        _buttonHeld = true;
    }

    public void setButtonHeldFalse() {
        _buttonHeld = false;
    }

}
