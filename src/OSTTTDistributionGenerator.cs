/*
 * Draws the Student's t density curve for a sample of size n on a graph, and converts between t
 * values and two-tailed probabilities. The generateDistribution override is empty, so Start and
 * delayedStart draw nothing; the curve appears only when generateTDistribution is called. That
 * method sets degrees of freedom to n − 1, rebuilds evenly spaced x positions through
 * setGraphGroups, and evaluates the density at each point. The two-tailed probability uses a
 * closed-form trigonometric series, and tForTwoTailedProbability inverts it by bisection.
 */
using ObveNex;
using TMPro;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OSTTTDistributionGenerator : DistributionGenerator
{
    private int _degreesOfFreedom;

    [SerializeField]
    private TextMeshProUGUI degreesOfFreedomText;

    /// <summary>
    /// Only Start sets this, and twoTailedProbability divides by it.
    /// </summary>
    private float halfPi;

    private float pi = Mathf.PI;

    public override void Start()
    {
        halfPi = pi / 2;

        base.Start();

        generateDistribution();
    }

    public IEnumerator delayedStart(float delay)
    {
        yield return new WaitForSeconds(delay);
        base.Start();

        generateDistribution();
    }

    

    public override void setGraphGroups(WMG_Axis_Graph graph, WMG_Series series, int numGroups)
    {
        //needed for labels
        List<string> quickGroupList = new List<string>();
        newPointValues = new List<Vector2>();

        distributionXValues.Clear();

        // Produces numGroups + 1 points spread evenly over the x-axis range. With numGroups 4 and
        // an axis from −4 to 4, the values are −4, −2, 0, 2 and 4.
        for (float drawPointsCount = 0; drawPointsCount < numGroups + 1; drawPointsCount++)
        {
            float newVal = ExtensionMethods.Remap(drawPointsCount, 0, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);

            distributionXValues.Add(newVal);

            quickGroupList.Add(newVal.ToString());

            newPointValues.Add(new Vector2(drawPointsCount, 0));
        }

        graph.groups.SetList(quickGroupList);
        series.pointValues.SetList(newPointValues);
    }

    public override void generateDistribution()
    {
    }

    public virtual void generateTDistribution(int n)
    {
        _degreesOfFreedom = n - 1;
        setDegreesOfFreedomText(_degreesOfFreedom);

        setGraphGroups(_targetGraph, _targetSeries, numGroups);

        StartCoroutine(getLabels());
        StartCoroutine(setLabels(skipInterval));

        //Clear series points
        distributionPVs.Clear();

        // Computes the density coefficient Γ((ν+1)/2) / (√(νπ)·Γ(ν/2)). For ν = 1 this gives 1/π ≈
        // 0.318, the peak height at x = 0.
        float numerator = (float)MathX.gamma((_degreesOfFreedom + 1) / 2f);
        float sqrtVPi = Mathf.Sqrt(_degreesOfFreedom * pi);
        float gammaHalfV = (float)MathX.gamma(_degreesOfFreedom / 2f);
        float denom = sqrtVPi * gammaHalfV;
        float coef = numerator / denom;
        

        foreach (Vector2 pv in _targetSeries.pointValues)
        {
            float x = ExtensionMethods.Remap(pv.x, 0, numGroups, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);
            // The density is coef·(1 + x²/ν)^(−(ν+1)/2), where x is remapped from the point index
            // onto the axis range.
            float xin = 1 + (Mathf.Pow(x, 2) / _degreesOfFreedom);
            float d = -1 * ((_degreesOfFreedom + 1) / 2f);
            float pow = Mathf.Pow(xin, d);

            float yval = coef * pow;
            // The point is stored at index pv.x + 1, with the density as its y value.
            distributionPVs.Add(new Vector2(pv.x + 1, yval));
        }

        //Set series points
        _targetSeries.pointValues.SetList(distributionPVs);
    }

    /// <summary>
    /// Returns P(|T| &gt; t) for n degrees of freedom. For n = 1 and t = 1: 1 − (π/4)/(π/2) = 0.5.
    /// For n = 2, the series is 1, so the result is 1 − sin(atan(t/√2)); t = √2 gives about 0.293.
    /// </summary>
    private float twoTailedProbability(float t, float n)
    {
        t = Mathf.Abs(t);
        float scaledT = t / Mathf.Sqrt(n);
        float arct = Mathf.Atan(scaledT);
        float r;

        if (n == 1) return 1 - arct / halfPi;

        float sarct = Mathf.Sin(arct);
        float carct = Mathf.Cos(arct);

        if (n % 2 == 1)
        {
            r = 1 - (arct + sarct* carct * seriesSum(carct * carct, 2, n - 3, -1))/halfPi;
        } else
        {
            r = 1 - sarct * seriesSum(carct * carct, 1, n - 3, -1);
        }

        return r;
    }

    /// <summary>
    /// Starts at 1 and adds terms, each the previous one times q·k/(k − b), for k = i, i+2, … up to
    /// j. When i &gt; j, it returns 1.
    /// </summary>
    private float seriesSum(float q, float i, float j, float b)
    {
        float zz = 1;
        float z = zz;
        float k = i;
        while (k <= j)
        {
            zz = zz * q * k / (k - b);
            z += zz;
            k = k + 2;
        }
        return z;
    }

    /// <summary>
    /// Bisects over v in (0, 1) with t = 1/v − 1. A probability above p means t is too small, so v
    /// is lowered to raise t. The step halves from 0.5 and the loop ends after 19 iterations, once
    /// it reaches about 9.5e-7.
    /// </summary>
    public float tForTwoTailedProbability(float p, float n)
    {
        float v = 0.5f;
        float dv = 0.5f;
        float t = 0;

        while (dv > Mathf.Pow(10, -6)) {
            t = 1 / v - 1;
            dv = dv / 2;
            if (twoTailedProbability(t, n) > p)
            {
                v = v - dv;
            } else {
                v = v + dv;
            }
        }

        return t;
    }

    /// <summary>
    /// Moves x by 5e-7 away from zero; zero itself moves in the positive direction.
    /// </summary>
    private float nudgeAwayFromZero(float x)
    {
        float y;
        if (x >= 0)
        {
            y = x + 0.0000005f;
        } else
        {
            y = x - 0.0000005f;
        }

        return y;
    }

    public void setDegreesOfFreedomText(int dF)
    {
        degreesOfFreedomText.text = "dF: " + dF.ToString();
    }
}
