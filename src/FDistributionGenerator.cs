using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DWMaths;


/// <summary>
/// Plots the F distribution density for the d1 and d2 slider values over the x axis range.
/// </summary>
public class FDistributionGenerator: DistributionGenerator
{
        [SerializeField] Slider D1Slider;
        [SerializeField] Slider D2Slider;

        float _d1;
        float _d2;

	public override void Start()
        {
            base.Start();
            // Short delay before the first draw, so the graph and sliders are set up first.
            StartCoroutine(delayedGenerateDistribution(0.1f));
	}

        public override void setGraphGroups(WMG_Axis_Graph graph, WMG_Series series, int numGroups)
        {
             List<string> allGroups = new List<string>();
                    List<Vector2> allPointValues = new List<Vector2>();

                    // Each group index maps linearly onto the axis range; with 100 groups on 0 to
                    // 5, group 20 is labelled 1.
                    for (float i = 0; i < numGroups; i ++)
                    {
                        float groupRemapedValue = ExtensionMethods.Remap(i, 0, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);
                        allGroups.Add(groupRemapedValue.ToString());
                        allPointValues.Add(new Vector2(i, 0));
                    }

                      // add the groups to the graph.
                    graph.groups.SetList(allGroups);
                    series.pointValues.SetList(allPointValues);
        }

        /// <summary>
        /// The mean event is fired after the points are set, so the mean uses the new curve.
        /// </summary>
        public override void generateDistribution()
	    {
                generateFDistribution();
                FDEEventManager.TriggerEvent("GetPopulationMean");
	    }

     void generateFDistribution()
        {
            distributionPVs = new List<Vector2>();
           
           setGraphGroups(_targetGraph, _targetSeries, numGroups);

             // Need to reset the labels
            StartCoroutine(getLabels());
            StartCoroutine(setLabels(skipInterval));

            // Each point's x is the group index; its y is the density at the remapped axis value.
            foreach(Vector2 pv in _targetSeries.pointValues)
            {
                double remapedGroupValue = ExtensionMethods.Remap(pv.x, 0, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);
                float fVal = (float)getFVal(remapedGroupValue);
                distributionPVs.Add(new Vector2(pv.x, fVal));
            }
            _targetSeries.pointValues.SetList(distributionPVs);
        }

	/// <summary>
	/// F density: sqrt((d1 x)^d1 d2^d2 / (d1 x + d2)^(d1+d2)) / (x B(d1/2, d2/2)); the sliders are
	/// read again on every call.
	/// </summary>
	double getFVal(double x)
    {
	_d1  = D1Slider.value;
	_d2 = D2Slider.value;
	// The powers are taken of ratios, (d1 x / (d1 x + d2))^d1 over ((d1 x + d2) / d2)^d2, so large
	// d1 and d2 don't overflow to infinity over infinity.
	var numerator= System.Math.Pow(_d1 * x / (_d1 * x + _d2), _d1);
	var denominator1 = System.Math.Pow((_d1 * x + _d2) / _d2, _d2);
		
        var densityNumerator = System.Math.Sqrt(numerator / denominator1);
        var densityDenominator = x * MathX.beta (_d1 / 2f, _d2 / 2f);
        var density = densityNumerator / densityDenominator;
	// A NaN result, 0 divided by 0 at x = 0, is plotted as the density's limit there: 0 for
	// d1 > 2, 1 for d1 = 2 (and 1 in place of the infinite limit for d1 = 1).
	if (double.IsNaN(density))
	    {
		    return _d1 > 2 ? 0 : 1;
	    }
	else
	    {
		    return density;
	    }
    }
}
