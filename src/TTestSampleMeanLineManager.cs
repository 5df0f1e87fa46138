/*
 * Defers the first population-mean request by 0.1 seconds and runs later requests at once. The
 * enable and disable hooks are overridden empty, so the base versions are not called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellFired;

public class TTestSampleMeanLineManager : MeanLineManager
{
    bool isFirstTime = true;

    public override void OnEnable()
    {
    }

    public override void OnDisable()
    {
    }

    public override void getPopulationMean()
    {
        resetGraph(_targetMeanGraph, _targetMeanSeries);
        setNSizeText();
        // The flag flips before the delayed call runs, so a second request within 0.1 s goes
        // straight to the base call.
        if(isFirstTime)
        {
            StartCoroutine(delayedGetPopulationMean());
            isFirstTime = false;
        }
        else
        {
            base.getPopulationMean();
        }
        
        
    }

    IEnumerator delayedGetPopulationMean()
    {
        yield return new WaitForSeconds(0.1f);
        base.getPopulationMean();
    }
}
