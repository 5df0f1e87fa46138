/* The weird family tree of the NormalDistributionGenerator classes is attempts
 * to solve the problem of carrying over behavior from the Sheer Speed sim to the 
 * Slack and Order Up (Normal Dist and Student's T) and NDE sims. The problem 
 * revolved around which behaviors belong in the DistributionGenerator and
 * which in the NormalDistributionGenerator, and which I should use in a particular situation.
 */

using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the curve from the sample size, mean and variance sliders, then notifies listeners.
/// </summary>
public class NDGeneratorNDisExp : NormalDistributionGenerator {

    [SerializeField]
    protected Slider _sampleSizeSlider;
    [SerializeField]
    protected Slider _meanSlider;
    [SerializeField]
    protected Slider _varianceSlider;
	[SerializeField]
	private Toggle _standardDeviationToggle;

    override public void Start() {
        // Waits one frame before running the base start, so other components have finished their
        // own Start first.
        StartCoroutine (delayedStart());
    }

    override public void generateDistribution() {
        generateNormalDistribution (_sampleSizeSlider.value, _meanSlider.value, _varianceSlider.value);

        //Execute events for listening systems.
        NDEEventManager.TriggerEvent("GetPopulationMean");
		// The variance graphs are only refreshed while the standard deviation toggle is on.
		if (_standardDeviationToggle.isOn) {
			NDEEventManager.TriggerEvent ("SetAllVarianceGraphs");
		}
    }

    IEnumerator delayedStart(){
        yield return null;
        base.Start ();
        StartCoroutine (delayedGenerateDistribution());
    }

    IEnumerator delayedGenerateDistribution(){
        // The 0.2 s delay lets the graph series exist before the first curve is written.
        yield return new WaitForSeconds (0.2f);
        generateDistribution ();
    }
}
