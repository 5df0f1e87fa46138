/*
 * Ties the shared mean-line logic to the "GetPopulationMean" event while enabled, and updates the
 * n-size text before each calculation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HEMeanLineManager : MeanLineManager
{
    public override void OnEnable()
    {
        HEEventManager.StartListening("GetPopulationMean", getPopulationMean);
    }

    public override void OnDisable()
    {
        HEEventManager.StopListening("GetPopulationMean", getPopulationMean);
    }

    public override void getPopulationMean()
    {
        setNSizeText();
        base.getPopulationMean();
    }
}
