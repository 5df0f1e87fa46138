/*
 * Draws a Student's t density curve on the target graph. setGraphGroups lays out evenly spaced x
 * positions across the x axis with zero heights. generateTDistribution then takes the degrees of
 * freedom from the sample-size slider, computes the gamma normalising constant once, and replaces
 * each point's height with the density at that x, raising "GetPopulationMean" when done. Private
 * helpers give the two-tailed tail probability for t and find t for a probability by bisection;
 * both depend on halfPi, which Start sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TDistributionGenerator : DistributionGenerator
{
    [SerializeField]
    protected Slider _sampleSizeSlider;

    protected float _degreesOfFreedom;
    float pi = Mathf.PI;
    /// <summary>
    /// Zero until Start runs, and twoTailedProbability divides by it.
    /// </summary>
    float halfPi;

    public float DegreesOfFreedom
    {
        get { return _degreesOfFreedom; }
    }

    public override void Start()
    {
        halfPi = pi / 2;
        StartCoroutine(delayedGenerateDistribution(0.1f));
    }

    public override void setGraphGroups(WMG_Axis_Graph graph, WMG_Series series, int numGroups)
    {
        List<string> curvePointLabels = new List<string>();
        newPointValues = new List<Vector2>();
        distributionXValues.Clear();
        // Runs numGroups + 1 times so both axis ends get a point: with numGroups 4 and an axis
        // from -4 to 4 the x values are -4, -2, 0, 2, 4. Point x is the index i, not the axis
        // value.
        for (float i = 0; i < numGroups + 1; i++)
        {
            float evenedOutXValuePoint = i.Remap(0, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);
            distributionXValues.Add(evenedOutXValuePoint);
            curvePointLabels.Add(evenedOutXValuePoint.ToString());

            newPointValues.Add(new Vector2(i, 0f));
            
        }

        graph.groups.SetList(curvePointLabels);
        series.pointValues.SetList(newPointValues);
    }
    
    public override void generateDistribution()
    {
        generateTDistribution();
    }

    public virtual void generateTDistribution()
    {
        // Rebuilds the series as indices with zero heights, so the loop below reads index x values
        // and must remap them.
        setGraphGroups(_targetGraph, _targetSeries, numGroups);
        StartCoroutine(getLabels());
        StartCoroutine(setLabels(skipInterval));


        distributionPVs.Clear();
        
        // One less than the slider value: a sample size of 10 gives 9 degrees of freedom.
        _degreesOfFreedom = _sampleSizeSlider.value - 1;

        float gammaNumerator = (float)MathX.gamma((_degreesOfFreedom + 1) / 2);
        float gammaDenominator = Mathf.Sqrt(_degreesOfFreedom * pi) * (float)MathX.gamma(_degreesOfFreedom / 2);

        // Γ((ν+1)/2) / (√(νπ)·Γ(ν/2)) does not depend on x, so it is computed outside the loop;
        // for ν = 1 it is 1/(√π·√π) = 1/π ≈ 0.318.
        float tGammaFraction = gammaNumerator / gammaDenominator;

        foreach (Vector2 xPV in _targetSeries.pointValues)
        {
            float xVal = xPV.x.Remap(0f, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);
            
            float kernelBase = 1 + Mathf.Pow(xVal, 2f) / _degreesOfFreedom;
            float kernelExponent = -1f * ((_degreesOfFreedom + 1f) / 2f);
            float orderPower = Mathf.Pow(kernelBase, kernelExponent);

            // At x = 0 the kernel base is 1, so the peak height equals the constant alone.
            float yVal = tGammaFraction * orderPower;
            distributionPVs.Add(new Vector2(xPV.x, yVal));
        }
        _targetSeries.pointValues.SetList(distributionPVs);
        TDEEventManager.TriggerEvent("GetPopulationMean");

    }

    /// <summary>
    /// Gives P(|T| &gt; t) for n degrees of freedom through theta = atan(|t|/√n). For n = 1 the
    /// closed form applies: t = 1 gives 1 - (π/4)/(π/2) = 0.5.
    /// </summary>
    private float twoTailedProbability(float t, float n)
    {
        t = Mathf.Abs(t);
        float theta = t / Mathf.Sqrt(n);
        float ATan = Mathf.Atan(theta);
        if (n == 1)
        {
            return 1 - ATan/halfPi;
        }

        float st = Mathf.Sin(ATan);
        float ct = Mathf.Cos(ATan);
        // Odd and even df take different series, both summed by seriesSum in steps of two.
        if (n % 2 == 1)
        {
            return 1 - (ATan + st * ct * seriesSum(ct * ct, 2, n - 3, -1)) / halfPi;
        }

        return 1 - st * seriesSum(ct * ct, 1, n - 3, -1);
    }

    /// <summary>
    /// Returns 1 plus terms where each multiplies the previous by q·k/(k - b), with k rising from i
    /// by 2 while k ≤ j; with b = -1 the divisor is k + 1. When i &gt; j it returns 1, so for n = 2
    /// the even branch yields 1 - sin(theta).
    /// </summary>
    private float seriesSum(float q, float i, float j, float b)
    {
        float zz = 1;
        float z = zz;
        float k = i;
        while (k <= j)
        {
            zz = zz * q * k / (k - b);
            z = z + zz;
            k = k + 2;
        }
        return z;
    }

    /// <summary>
    /// Bisects on a in (0, 1), mapping it to t = 1/a - 1 on [0, ∞). The tail probability falls as t
    /// grows, so a probability above p means t is too small and a is lowered. The step d halves
    /// from 0.5 until it is at most 1e-6, which takes 19 passes.
    /// </summary>
    private float tForTwoTailedProbability(float p, float n)
    {
        float a = 0.5f;
        float d = a;
        float y = 0;
        float tolerance = 0.000001f;
        while(d > tolerance)
        {
            y = 1 / a - 1;
            d *= 0.5f;
            if (twoTailedProbability(y, n) > p)
            {
                a -= d;
            }
            else
            {
                a += d;
            }
        }
        return y;
    }

    /// <summary>
    /// Moves x by 5e-7 away from zero; zero itself counts as positive and becomes 5e-7.
    /// </summary>
    private float nudgeAwayFromZero(float x)
    {
        float t;
        if(x >= 0)
        {
            t = x + 0.0000005f;
        }
        else
        {
            t = x - 0.0000005f;
        }
        return t;
    }


}
