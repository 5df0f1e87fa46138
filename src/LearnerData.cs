/*
 * Keeps the learner's state, chiefly which tooltips have been seen, as JSON under
 * Application.persistentDataPath. Awake loads the file over this component's fields. On first use
 * OnEnable fills the tracker with sixteen unseen keys, and OnDisable saves. JsonUtility does not
 * serialize a Dictionary, so Save copies the tracker into the parallel locales and
 * tooltipViewBooleans arrays, and Load rebuilds the dictionary from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class LearnerData : MonoBehaviour
{
    public MasterDirector masterDirector;
    public bool learnerInitialized;
    public bool hasSeenCLTTooltips;
    public Dictionary<string, bool> tooltipViewTracker = new Dictionary<string, bool>();
    public string gameScribeJSON = string.Empty;
    public string[] locales;
    public bool[] tooltipViewBooleans;

    // The saved text itself, left out of what is saved, so a save never holds the one before it.
    [NonSerialized]
    public string learnerDataJson;

    private TextMeshProUGUI reachabilityDebugText;

    private void Awake()
    {
        Load();
        // Looked up after Load, so the scene's MasterDirector replaces whatever the load wrote
        // into this field.
        masterDirector = GameObject.Find("MasterDirector").GetComponent<MasterDirector>();
    }

    private void OnEnable()
    {
        // A loaded file that saved learnerInitialized as true skips the defaults and keeps the
        // loaded tracker.
        if (!learnerInitialized)
        {
            populateTooltipViewTrackerDict();
            learnerInitialized = true;
        }

    }

    private void OnDisable()
    {
        Save();
    }

    private void Update()
    {
    }


    public void Save()
    {
        prepareTooltipViewDictForSerialization();

        learnerDataJson = JsonUtility.ToJson(this);

        File.WriteAllText(Application.persistentDataPath + "/learnerData.dat", learnerDataJson);
    }

    void prepareTooltipViewDictForSerialization()
    {
        locales = new string[tooltipViewTracker.Count];
        tooltipViewBooleans = new bool[tooltipViewTracker.Count];

        // Both arrays are filled in the dictionary's enumeration order, so locales[t] and
        // tooltipViewBooleans[t] stay paired.
        for (int t = 0; t < tooltipViewTracker.Count; t++)
        {
            locales[t] = tooltipViewTracker.ElementAt(t).Key;
            tooltipViewBooleans[t] = tooltipViewTracker.ElementAt(t).Value;
        }
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/learnerData.dat"))
        {
            string data = File.ReadAllText(Application.persistentDataPath + "/learnerData.dat");

            // Unity class: overwrites existing learnerData with saved json from disk.
            try
            {
                JsonUtility.FromJsonOverwrite(data, this);
            }
            catch (ArgumentException)
            {
                // Malformed JSON stops here, before the dictionary is rebuilt, so the tracker
                // keeps its current entries.
                return;
            }


            loadTooltipViewDictFromArrays();
        }
    }

    void loadTooltipViewDictFromArrays()
    {
        tooltipViewTracker.Clear();

        // Expects both arrays to be the same length with no repeated key; Add throws on a
        // duplicate.
        for (int t = 0; t < locales.Length; t++)
        {
            tooltipViewTracker.Add(locales[t], tooltipViewBooleans[t]);
        }

    }

    void populateTooltipViewTrackerDict()
    {
        tooltipViewTracker.Add("stat_randomSampling", false);
        tooltipViewTracker.Add("stat_histograms", false);
        tooltipViewTracker.Add("stat_histogramExplorer", false);
        tooltipViewTracker.Add("stat_centralLimitTheorem", false);
        tooltipViewTracker.Add("stat_dice", false);
        tooltipViewTracker.Add("stat_confidenceIntervals", false);
        tooltipViewTracker.Add("stat_lineOfBestFit", false);
        tooltipViewTracker.Add("stat_regressionLineLive", false);
        tooltipViewTracker.Add("stat_correlationCoefficient", false);
        tooltipViewTracker.Add("stat_oneSampleTTest", false);
        tooltipViewTracker.Add("stat_distExpNormal", false);
        tooltipViewTracker.Add("stat_distExpBinomial", false);
        tooltipViewTracker.Add("stat_distExpXS", false);
        tooltipViewTracker.Add("stat_distExpF", false);
        tooltipViewTracker.Add("stat_distExpT", false);
        tooltipViewTracker.Add("stat_singleDie", false);
    }
}
