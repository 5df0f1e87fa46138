/*
 * Computes the two-tailed critical z value for the confidence level set on a slider, shows it as
 * text, and highlights the tails of a normal curve beyond ±z. Start waits 0.3 s and calls
 * getCriticalVal, which may be called again later. getCriticalVal turns the slider's percent into
 * a fraction, converts it between tail types in critz, and passes the result to
 * showCritValue2Tail. That method copies points from _targetSeries into _zValueSeries wherever the
 * generator's x value lies in a tail, so the generator's x list and both series must line up index
 * by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CriticalZValueManager : SupplementalGraph
{


    [SerializeField]
    WMG_Axis_Graph _zValueGraph;
    [SerializeField]
    WMG_Series _zValueSeries;

    [SerializeField]
    CINormalDistributionGenerator _nDistributionGenerator;
    [SerializeField]
    TextMeshProUGUI _criticalZText;
    [SerializeField]
    Slider _confidenceLevelSlider;

    [SerializeField]
    double _criticalZValue;
    public double CriticalZValue { get { return _criticalZValue; } }

    void Start()
    {
        StartCoroutine(delayedGetCriticalValue());
    }

    IEnumerator delayedGetCriticalValue()
    {
        yield return new WaitForSeconds(.3f);
        getCriticalVal();
    }


    public void getCriticalVal()
    {
        // The slider is in percent, so 95 becomes 0.95. Traced through critz with "middle", 0.95
        // becomes 0.975 and then 0.475 for percentile_z, which returns about 1.96.
        _criticalZValue = critz(_confidenceLevelSlider.value/ 100, "middle");

        showCritValue2Tail(_criticalZValue);
    }

    void showCritValue2Tail(double zScore)
    {
        resetGraph(_zValueGraph, _zValueSeries);

        // Only the magnitude is used, because the highlighted band is symmetric around zero.
        zScore = MathX.Abs(zScore);

        setCriticalZScoreText(zScore);

        for (int i = 0; i < _nDistributionGenerator.distributionXValues.Count; i++)
        {
            float zXValue = _nDistributionGenerator.distributionXValues[i];
            // Indices with |x| < z keep whatever resetGraph left; only tail points are copied.
            if (zXValue >= zScore || zXValue <= -zScore)
            {
                _zValueSeries.pointValues[i] = new Vector2(_targetSeries.pointValues[i].x, _targetSeries.pointValues[i].y);
            }
        }
    }

    void setCriticalZScoreText(double zScore)
    {
        _criticalZText.text = zScore.ToString();
    }


    float critz(float percentile, string tailType)
    {
        // The sign comes from the input tail type before conversion; with "middle" checkneg always
        // returns false, so the result is never negated.
        bool isNegative = checkneg(percentile, tailType);

        percentile = typechg(percentile, tailType, "half", isNegative);
        float zscore = percentile_z(percentile);

        if (isNegative)
        {
            zscore = -zscore;
        }

        return zscore;
    }

    /// <summary>
    /// Only "left" below 0.5 or "right" above 0.5 yields a negative z; every other type returns
    /// false.
    /// </summary>
    bool checkneg(float percentile, string tailType)
    {
        bool isNegative = false;

        if (tailType == "left" && percentile < .5)
        {
            isNegative = true;
        }

        if (tailType == "right" && percentile > .5)
        {
            isNegative = true;
        }

        return isNegative;
    }

    /// <summary>
    /// Two steps: chgleft turns the input into a left-tail fraction, and chgright turns that into
    /// the target type.
    /// </summary>
    float typechg(float percentile, string fType, string tType, bool isNegative)
    {
        float converted_pct = chgleft(percentile, fType, isNegative);
        converted_pct = chgright(converted_pct, tType, isNegative);
        return converted_pct;
    }

    float chgleft(float percentile, string frm, bool isNegative)
    {
        // "left" and "right" return before the isNegative flip below, so the flip applies only to
        // twotail, middle and half. Example: middle 0.9 gives 0.9 / 2 + 0.5 = 0.95.
        if (frm == "left")
        {
            return percentile;
        }
        else if (frm == "right")
        {
            return 1f - percentile;
        }
        else if (frm == "twotail")
        {
            percentile = 1f - percentile / 2f;
        }
        else if (frm == "middle")
        {
            percentile = percentile / 2f + .5f;
        }
        else if (frm == "half")
        {
            percentile = percentile + .5f;
        }

        if (isNegative)
        {
            percentile = 1f - percentile;
        }

        return percentile;
    }

    float chgright(float percentile, string type, bool isNegative)
    {
        if (type == "left")
        {
            return percentile;
        }

        if (type == "right")
        {
            return 1f - percentile;
        }


        // Left and right targets skip this flip; for twotail, middle and half it is applied here
        // as well, so a negative input of those types is flipped in both helpers.
        if (isNegative)
        {
            percentile = 1f - percentile;
        }

        if (type == "twotail")
        {
            return 2f * (1f - percentile);
        }

        if (type == "middle")
        {
            return 2f * percentile - 1f;
        }

        if (type == "half")
        {
            return percentile - .5f;
        }

        // An unknown type name logs and returns -1 rather than throwing.
        Debug.Log("DID NOT USE CORRECT STRING TYPE");
        return -1f;
    }

    float percentile_z(float p)
    {
        float p0 = 2.50662823884f;
        float p1 = -18.61500062529f;
        float p2 = 41.39119773534f;
        float p3 = -25.44106049637f;
        float q0 = -8.47351093090f;
        float q1 = 23.08336743743f;
        float q2 = -21.06224101826f;
        float q3 = 3.13082909833f;
        float b0 = -2.78718931138f;
        float b1 = -2.29796479134f;
        float b2 = 4.85014127135f;
        float b3 = 2.32121276858f;
        float n0 = 3.54388924762f;
        float n1 = 1.63706781897f;

        float ystar, y;
        // Two rational polynomials in Horner form: above 0.42 the tail formula works on
        // sqrt(-ln(0.5 - p)), otherwise the central formula works on p squared. The log needs p
        // below 0.5. For p = 0.475, ystar ≈ sqrt(3.69) ≈ 1.92 and y ≈ 27.13 / 13.85 ≈ 1.96.
        if (p > .42)
        {
            ystar = Mathf.Sqrt(-Mathf.Log(.5f - p));
            y = ((b3 * ystar + b2) * ystar + b1) * ystar + b0;
            y = y / ((n1 * ystar + n0) * ystar + 1);
        }
        else
        {
            ystar = p * p;
            y = p * (((p3 * ystar + p2) * ystar + p1) * ystar + p0);
            y = y / ((((q3 * ystar + q2) * ystar + q1) * ystar + q0) * ystar + 1);
        }
        return y;
    }
}
