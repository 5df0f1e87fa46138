/*
 * Fills a graph series with chi-squared density values, using the degrees of freedom from a
 * slider. Each point's x is mapped from group index to axis value and evaluated with the density
 * formula. Non-finite results are plotted as zero, and the "GetPopulationMean" event fires after
 * the series is replaced.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;


public class ChiSquaredDistributionGenerator : DistributionGenerator {
	[SerializeField]
	Slider _degreesOfFreedomSlider;

    public float x;
    float e = 2.71828182845904523536f;

	public override void Start(){
        base.Start();
		// Generation is delayed by 0.1 s through the inherited coroutine instead of running
		// directly in Start.
		StartCoroutine(delayedGenerateDistribution(0.1f));
    }
		
	public override void generateDistribution() {
		generateChiSquaredDistribution();
		XSEEventManager.TriggerEvent("GetPopulationMean");
	}

	void generateChiSquaredDistribution() {
		distributionPVs = new List<Vector2>();

		setGraphGroups(_targetGraph, _targetSeries, numGroups);

		StartCoroutine(getLabels());
		StartCoroutine(setLabels(skipInterval));

		foreach (Vector2 point in _targetSeries.pointValues) {
			// Maps the point's group index from 0..numGroups onto the x axis range, so with 20
			// groups on an axis from 0 to 10, group 4 is evaluated at x = 2.
			float xValue = point.x.Remap(0, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);
			double newChiSquaredVal = getChiSquaredVal(xValue);

			// Positive infinity or NaN from the formula is stored as 0 so the series always gets a
			// finite float.
			if (newChiSquaredVal == Mathf.Infinity || double.IsNaN(newChiSquaredVal)) {
				newChiSquaredVal = 0;
			}
			distributionPVs.Add(new Vector2(point.x, Convert.ToSingle(newChiSquaredVal)));
		}
			
		_targetSeries.pointValues.SetList(distributionPVs);
	}


	/// <summary>
	/// Uses the density x^(k/2-1)·e^(-x/2) / (2^(k/2)·gamma(k/2)), with k rounded from the slider.
	/// For k = 2 the power term is x^0 = 1. The result stays 0 for x &lt;= 0.
	/// </summary>
	double getChiSquaredVal(float x) {
		float degreeOfFreedom = Mathf.Round(_degreesOfFreedomSlider.value);

		double density = 0, denominator,xPowerTerm,exponentialTerm;
		denominator=(Math.Pow((2), (degreeOfFreedom / 2)) * MathX.gamma(degreeOfFreedom/2));
		xPowerTerm=(Math.Pow(x, (degreeOfFreedom / 2) - 1));
		exponentialTerm=(Math.Pow(e, ((-1) * (x / 2))));
		if (x > 0) {
			density = xPowerTerm * exponentialTerm / denominator;
		}
		return density;
	}
}
