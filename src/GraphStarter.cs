/*
 * Waits the configured number of seconds after Start, then enables every listed axis graph, pie
 * graph and distribution generator, in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GraphStarter : MonoBehaviour {

    [SerializeField]
    private float secondsToDelayGraphStart;
    [SerializeField]
    private WMG_Axis_Graph[] _axisGraphs;
    [SerializeField]
    private WMG_Pie_Graph[] _pieGraphs;
    [SerializeField]
    private DistributionGenerator[] _distributionGenerators;

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(delayedGraphStart(secondsToDelayGraphStart));
	}

    IEnumerator delayedGraphStart(float delay)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < _axisGraphs.Length; i++)
        {
            // When a disabled component is enabled, its OnEnable runs then, and on its first
            // enable its Start follows, so their setup happens only after the delay.
            _axisGraphs[i].enabled = true;
        }
        for (int i = 0; i < _pieGraphs.Length; i++)
        {
            _pieGraphs[i].enabled = true;
        }
        for (int i = 0; i < _distributionGenerators.Length; i++)
        {
            _distributionGenerators[i].enabled = true;
        }
    }
}
