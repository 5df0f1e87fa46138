using System.Collections;

using UnityEngine;
using System.Collections.Generic;

using XCharts;
using DG.Tweening;

    public class NDGeneratorTTest : NormalDistributionGenerator
    {
	public override void Start()
	{
		setGraphGroups(_targetGraph, _targetSeries, numGroups);
		StartCoroutine(getLabels());
		StartCoroutine(setLabels(skipInterval));
	}
	/// <summary>
	/// Before generating a new distribution, all t graph visuals and the population mean MUST be set to non-interactable.
	/// </summary>
	public override void generateDistribution()
    	{

		// The int overload excludes its upper bound, so the sample size is 9 to 28. The float
		// ranges include both ends.
		_sampleSize = Random.Range(9, 29);
		_mean = Random.Range(3f, 7f);
		_variance = Random.Range(1f, 2f);

		generateNormalDistribution(_sampleSize, _mean, _variance);

		//have to create new sample distribution BEFORE setting the t-parameter sliders.
		TTestEventManager.TriggerEvent("GetPopulationMean");
		// Old supplemental graphs are cleared and the controls re-enabled before the t
		// distribution is rebuilt from the new population.
		TTestEventManager.TriggerEvent("ClearSupplementalGraphs");
		TTestEventManager.TriggerEvent("SetTTestInteractable");
		TTestEventManager.TriggerEvent("GenerateTDistribution");

	}
	IEnumerator delayedGenerateTDist()
	{

		yield return new WaitForSeconds(1.0f);

		TTestEventManager.TriggerEvent("GenerateTDistribution");
	}
}
