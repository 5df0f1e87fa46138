/*
 * Distribution generator whose generateDistribution does nothing; Start waits 0.1 seconds, then
 * sets the graph groups and starts the label-getting and label-setting coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObveNex;
using DarkTonic.MasterAudio;

public class CLTDistGenerator : DistributionGenerator {
    
    public override void Start() {
        base.Start();
        StartCoroutine(delayedStart());
    }

    public override void generateDistribution() {
    
    }

    private IEnumerator delayedStart() {
        yield return new WaitForSeconds(0.1f);
        setGraphGroups(_targetGraph, _targetSeries, numGroups);
        StartCoroutine(getLabels());
        StartCoroutine(setLabels(skipInterval));
    }

}
