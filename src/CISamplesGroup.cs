/*
 * Holds the pool of sample-bin objects that CISampleTaker draws from, sizes the vertical gap
 * between bins, and applies a view or fade to every bin at once. initSampleBins must run before
 * getPooledObject or the methods that loop over the bins, since it fills sampleBinsList.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using ObveNex;


public class CISamplesGroup : MonoBehaviour {

    public List<GameObject> sampleBinsList = new List<GameObject>();
    public GameObject ceiling;
    [SerializeField]
    private GameObject _sampleBinPrefab;
    public Transform sampleGroupSpawnPos;
    [SerializeField]
    private float _maxNumBins = 1;
    public float _samplesGroupHeight;
    public float sampleBinHeight;
    public float sampleBinBuffer;
    public bool canToggleHighlighters = true;

    void OnEnable() {
    }

    void OnDisable() {
    }

    public void setAllSampleViewsToBin() {
        for (int i = 0; i < sampleBinsList.Count; i++) {
            sampleBinsList[i].GetComponent<CISampleBin>().setBinView();
        }
    }

    public void initSampleBins(int _sampleGroupPoolAmount) {

        // Both heights are multiplied by the canvas scale, so the gap matches the world-space
        // moves in CISampleTaker.
        sampleBinHeight = _sampleBinPrefab.GetComponent<RectTransform>().rect.height * SimCanvasAttributes.canvasScale;
        _samplesGroupHeight = this.gameObject.GetComponent<RectTransform>().rect.height * SimCanvasAttributes.canvasScale;

        // Splits the free height into _maxNumBins + 1 equal gaps. Example: group height 10, bin
        // height 2 and three bins leave 1 - 0.6 = 0.4, so each buffer is 0.1 * 10 = 1, and the
        // three bins plus four gaps fill 10.
        float remainingAvailableSpace = 1f - (sampleBinHeight * _maxNumBins) / _samplesGroupHeight;
        sampleBinBuffer = (remainingAvailableSpace / (_maxNumBins + 1)) * _samplesGroupHeight;

        for (int i = 0; i < _sampleGroupPoolAmount; i++) {
            GameObject sampleGroupInstance = Instantiate(_sampleBinPrefab, sampleGroupSpawnPos.position, Quaternion.identity);
            sampleGroupInstance.transform.SetParent(this.gameObject.transform);
            sampleBinsList.Add(sampleGroupInstance);
            // New bins start inactive, so getPooledObject treats them as free.
            sampleBinsList[i].SetActive(false);
        }

    }

    public void setAllSampleBinFreqTables(FreqTable freqTable) {
        for (int i = 0; i < sampleBinsList.Count; i++) {
            sampleBinsList[i].GetComponent<CISampleBin>().FrequencyTable = freqTable;
        }
    }

    /// <summary>
    /// Returns the first inactive bin in list order; with none free it logs an error and returns
    /// null.
    /// </summary>
    public GameObject getPooledObject() {
        for (int i = 0; i < sampleBinsList.Count; i++) {
            if (!sampleBinsList[i].activeInHierarchy) {
                return sampleBinsList[i];
            }
        }

        Debug.LogError("Didn't make a sampleGroup.");

        return null;
    }

    public void showAllBins() {
        for (int i = 0; i < sampleBinsList.Count; i++) {
            // Compares each bin with this group object, so every pooled bin passes.
            if (sampleBinsList[i] != this.gameObject) {
                CISampleBin sampleBin = sampleBinsList[i].GetComponent<CISampleBin>();
                sampleBin.fadeInSampleBin();
                sampleBin.setBinView();
            }
        }
    }

    public void hideAllBinsExcept(GameObject bin) {
        for (int i = 0; i < sampleBinsList.Count; i++) {
            if (sampleBinsList[i] != bin) {
                sampleBinsList[i].GetComponent<CISampleBin>().fadeOutSampleBin();
            }
        }
    }

    public void clearAllBins() {
        for (int i = 0; i < sampleBinsList.Count; i++) {
            sampleBinsList[i].GetComponent<CISampleBin>().fadeOutBarGraph();
            sampleBinsList[i].SetActive(false);
        }
    }

}
