/*
 * Holds the pool of sample bins and the layout sizes that OSTTSampleTaker uses to stack them.
 * initSampleBins must run before sampling. It computes bin height and spacing and creates the
 * inactive bins that getPooledObject hands out; an inactive bin counts as free. The remaining
 * methods apply one change to every bin in sampleBinsList: switching views, setting frequency
 * tables, or fading bins in and out. View toggling follows SwitchButton.onStateChange only while
 * this component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class OSTTSamplesGroup : MonoBehaviour
{
    public GameObject ceiling;

    [SerializeField]
    private GameObject _sampleBinPrefab;

    public Transform sampleGroupSpawnPos;

    /// <summary>
    /// Filled by initSampleBins()
    /// </summary>
    public List<GameObject> sampleBinsList = new List<GameObject>();

    /// <summary>
    /// The number of bins the layout spaces evenly within the group's height.
    /// </summary>
    private float _maxNumBins = 3;
    
    public float _samplesGroupHeight;
    public float sampleBinHeight;
    public float sampleBinBuffer;

    public bool canToggleHighlighters = true;

    private void OnEnable()
    {
        SwitchButton.onStateChange += toggleAllSampleViews;
    }

    private void OnDisable()
    {
        SwitchButton.onStateChange -= toggleAllSampleViews;
    }

    private void Start()
    {

    }

    public void setAllSampleViewsToBin()
    {
        for (int i = 0; i < sampleBinsList.Count; i++)
        {
            sampleBinsList[i].GetComponent<OSTTSampleBin>().setBinView();
        }
    }

    public void initSampleBins(int _sampleGroupPoolAmount)
    {
        // Both heights are converted with the canvas scale, so the buffer below comes out in the
        // same scaled units.
        sampleBinHeight = _sampleBinPrefab.GetComponent<RectTransform>().rect.height * SimCanvasAttributes.canvasScale;
        _samplesGroupHeight = gameObject.GetComponent<RectTransform>().rect.height * SimCanvasAttributes.canvasScale;

        // This is the fraction of the group's height left uncovered by the bins. With a bin height
        // of 100 and a group height of 400: 1 − 300/400 = 0.25.
        float totalUnusedHeight = 1 - (sampleBinHeight * _maxNumBins) / _samplesGroupHeight;

        // The free space is split into four gaps around three bins. Continuing the example: 0.25 /
        // 4 × 400 = 25.
        sampleBinBuffer = (totalUnusedHeight / (_maxNumBins + 1)) * _samplesGroupHeight;

        for (int i = 0; i < _sampleGroupPoolAmount; i++)
        {
            GameObject sampleBin;
            sampleBin = Instantiate(_sampleBinPrefab, sampleGroupSpawnPos.position, Quaternion.identity);
            sampleBin.transform.SetParent(gameObject.transform);
            sampleBinsList.Add(sampleBin);

            // New bins start inactive, so getPooledObject treats them as free.
            sampleBinsList[i].SetActive(false);
        }
    }

    private void toggleAllSampleViews()
    {
        for (int i = 0; i < sampleBinsList.Count; i++)
        {
            sampleBinsList[i].GetComponent<OSTTSampleBin>().toggleView();
        }
    }

    public void setAllSampleBinFreqTables(ObveNex.FreqTable freqTable)
    {
        for (int i = 0; i < sampleBinsList.Count; i++)
        {
            sampleBinsList[i].GetComponent<OSTTSampleBin>().FrequencyTable = freqTable;
        }
    }

    /// <summary>
    /// Returns the first inactive bin; when every bin is active, it logs an error and returns null.
    /// </summary>
    public GameObject getPooledObject()
    {
        for (int i = 0; i < sampleBinsList.Count; i++)
        {
            if (sampleBinsList[i].activeInHierarchy == false)
            {
                return sampleBinsList[i];
            }
        }
        Debug.LogError("Didn't make a sampleGroup.");
        return null;
    }

    public void showAllBins()
    {
        for (int i = 0; i < sampleBinsList.Count; i++)
        {
            // The group's own object is skipped if it appears in the list.
            if (sampleBinsList[i] != this.gameObject)
            {
                OSTTSampleBin bin = sampleBinsList[i].GetComponent<OSTTSampleBin>();

                bin.fadeInSampleBin();
                bin.setBinView();
                bin.unhighlight();
            }
        }
    }

    public void hideAllBinsExcept(GameObject bin)
    {
        for(int i = 0; i < sampleBinsList.Count; i++)
        {
            if(sampleBinsList[i] != bin)
            {
                sampleBinsList[i].GetComponent<OSTTSampleBin>().fadeOutSampleBin();
            }
        }
    }
}
