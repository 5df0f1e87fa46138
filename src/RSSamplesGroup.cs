/*
 * Owns a pool of five sample bins stacked inside this panel and relays group-wide actions to them.
 * On start it sizes the bins from the prefab and panel heights and spaces them so three fit with
 * equal gaps. Any SwitchButton state change toggles every bin's view, and the ClearSamples event
 * destroys every bin's clones and deactivates the bins. canToggleHighlighters is the shared flag
 * that bins check before highlighting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RSSamplesGroup : MonoBehaviour
{

    [SerializeField]
    private SwitchButton _switchViewButton;

    public GameObject ceiling;

    [SerializeField]
    private GameObject _sampleBinPrefab;

    public float _samplesGroupHeight;

    public float _sampleBinHeight;
    public float _sampleBinBuffer;

    public List<GameObject> sampleBinsList = new List<GameObject>();

    public Transform sampleGroupSpawnPos;

    private float _maxNumBins = 3.0f;

    public bool canToggleHighlighters = true;


    void OnEnable()
    {
        RSEventManager.StartListening("ClearSamples", clearAllSampleBins);
        
        SwitchButton.onStateChange += toggleAllSampleViews;

    }

    void OnDisable()
    {
        RSEventManager.StopListening("ClearSamples", clearAllSampleBins);
        SwitchButton.onStateChange -= toggleAllSampleViews;
    }

    void Start()
    {
        initSampleBins(5);
    }

    void initSampleBins(int _sampleGroupPoolAmount)
    {
        _sampleBinHeight = _sampleBinPrefab.GetComponent<RectTransform>().rect.height * SimCanvasAttributes.canvasScale;
        _samplesGroupHeight = gameObject.GetComponent<RectTransform>().rect.height * SimCanvasAttributes.canvasScale;
        // With bins 100 tall and a panel 400 tall, unused is 1 - 300/400 = 0.25. The buffer is
        // then 0.25/4 × 400 = 25, which gives four equal gaps around three bins.
        float unusedPercentage = 1 - (_sampleBinHeight * _maxNumBins) / _samplesGroupHeight;

        _sampleBinBuffer = (unusedPercentage / (_maxNumBins + 1)) * _samplesGroupHeight;

        for (int i = 0; i < _sampleGroupPoolAmount; i++)
        {

            GameObject sampleBin =
                Instantiate(_sampleBinPrefab, sampleGroupSpawnPos.position, Quaternion.identity);
            // SetParent keeps the spawn world position while moving the bin under this panel.
            sampleBin.transform.SetParent(gameObject.transform);

            sampleBinsList.Add(sampleBin);

            // An inactive bin counts as free in getPooledObject.
            sampleBinsList[i].SetActive(false);
        }
    }


    void toggleAllSampleViews()
    {
        for (int i = 0; i < sampleBinsList.Count; i++)
        {
            sampleBinsList[i].GetComponent<RSSampleBin>().toggleView();
        }
    }

    public void setAllSampleViewsToBin()
    {
        _switchViewButton.switchLeft();

        for (int i = 0; i < sampleBinsList.Count; i++)
        {
            sampleBinsList[i].GetComponent<RSSampleBin>().setBinView();
        }


    }

    public void setAllSamplePieGraphData(string attr)
    {
        for (int i = 0; i < sampleBinsList.Count; i++)
        {
            // Only active bins are recounted; inactive bins keep their old slices until they are
            // reused.
            if(sampleBinsList[i].activeInHierarchy)
                sampleBinsList[i].GetComponent<RSSampleBin>().setPieGraphData(attr);
        }


    }

    public GameObject getPooledObject()
    {
        for (int i = 0; i < sampleBinsList.Count; i++)
        {
            if (!sampleBinsList[i].activeInHierarchy)
            {
                return sampleBinsList[i];
            }
        }

        // When every bin is active, an error is logged and null is returned to the caller.
        Debug.LogError("Didn't make a sampleGroup.");
        return null;
    }


    public void clearAllSampleBins()
    {
        foreach (GameObject sb in sampleBinsList)
        {
            List<GameObject> allSamples = sb.GetComponent<RSSampleBin>().sample;

            for (int i = 0; i < allSamples.Count; i++)
            {
                Destroy(allSamples[i]);
            }

            // Deactivating each bin returns all of them to the pool.
            sb.SetActive(false);
        }

    }
}
