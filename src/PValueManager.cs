/*
 * Shades the tail area of a plotted t distribution and computes p-values from a t score. The show
 * methods reset _pValueSeries and copy the _targetSeries points whose distribution x lies in the
 * tail. They then find the graph x at the tail edge and start a PValueLineManager coroutine to
 * draw the bound lines. getPVal turns t and degrees of freedom into a two-tailed p through TtoP.
 * TtoP uses closed forms for df 1 to 4; for other df it converts t to z with TtoZ and evaluates
 * the normal tail in Norm_p. The shading relies on distributionXValues, _targetSeries and
 * _pValueSeries lining up index by index.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PValueManager : SupplementalGraph
{
    [SerializeField] protected WMG_Axis_Graph _pValueGraph;
    /// <summary>
    /// The shaded tail series. Its indexes match _targetSeries and the generator's
    /// distributionXValues.
    /// </summary>
    [SerializeField] public WMG_Series _pValueSeries;
    [SerializeField] OSTTTDistributionGenerator _tDistributionGenerator;
    [SerializeField] PValueLineManager _pValueLineManager;

    public string criticalPValue;

    void OnEnable()
    {
        OSTTEventManager.StartListening("ClearSupplementalGraphs", Clear);
    }

    void OnDisable()
    {
        OSTTEventManager.StopListening("ClearSupplementalGraphs", Clear);
    }

    void Clear()
    {
        for (int i = 0; i < _pValueSeries.pointValues.Count; i++)
        {
            _pValueSeries.pointValues[i] = new Vector2(_targetSeries.pointValues[i].x, 0);
        }
    }

    public void showPValue1Tail(float tScore, string eqSign)
    {
        resetGraph(_pValueGraph, _pValueSeries);
        // The score keeps its sign: "<" shades at or below it, any other sign at or above it.

        if (eqSign == "<")//when doing a less than (<) sign, we want the left side
        {
            // Copies the full curve point where x is at or below tScore. Every other point keeps
            // the value resetGraph left.
            for (int i = 0; i < _tDistributionGenerator.distributionXValues.Count; i++)
            {
                float x = _tDistributionGenerator.distributionXValues[i];
                if (x <= tScore)
                {
                    _pValueSeries.pointValues[i] = new Vector2(_targetSeries.pointValues[i].x, _targetSeries.pointValues[i].y);
                }
            }
            bool foundIndex = false;
            // Stays 0 when no checked x is at or below tScore. The stored value is the graph x
            // from _targetSeries, not the distribution x.
            float lowerBoundIndex = 0;
            // Walks from the right end down to index 1, and the flag keeps the first match, so the
            // bound is the largest x at or below tScore. Index 0 is never checked.
            for (int i = _tDistributionGenerator.distributionXValues.Count - 1; i > 0; i--) //we will iterate through the data backwards
            {
                float x = _tDistributionGenerator.distributionXValues[i];
                if (!foundIndex && x <= tScore)
                {
                    lowerBoundIndex = _targetSeries.pointValues[i].x;
                    foundIndex = true;
                }
            }
            StartCoroutine(_pValueLineManager.setPValueLines1Tail(lowerBoundIndex, eqSign));
        }
        else//we want the right side
        {
            for (int i = 0; i < _tDistributionGenerator.distributionXValues.Count; i++)
            {
                float x = _tDistributionGenerator.distributionXValues[i];
                if (x >= tScore)
                {
                    _pValueSeries.pointValues[i] = new Vector2(_targetSeries.pointValues[i].x, _targetSeries.pointValues[i].y);
                }
            }
            bool foundIndex = false;
            float upperBoundIndex = 0;
            // This forward walk starts at index 0 and keeps the first match, so the bound is the
            // smallest x at or above tScore, or 0 if none.
            for (int i = 0; i < _tDistributionGenerator.distributionXValues.Count; i++)
            {
                float x = _tDistributionGenerator.distributionXValues[i];
                if (!foundIndex && x >= tScore)
                {
                    upperBoundIndex = _targetSeries.pointValues[i].x;
                    foundIndex = true;
                }
            }
            StartCoroutine(_pValueLineManager.setPValueLines1Tail(upperBoundIndex, eqSign));
        }
    }

    public void showPValue2Tail(float tScore)
    {
        resetGraph(_pValueGraph, _pValueSeries);
        // Taking the absolute value makes a negative t shade the same two tails; t = -2.1 shades x
        // ≥ 2.1 and x ≤ -2.1.
        tScore = Mathf.Abs(tScore);
        for (int i = 0; i < _tDistributionGenerator.distributionXValues.Count; i++)
        {
            float x = _tDistributionGenerator.distributionXValues[i];
            if (x >= tScore || x <= -tScore)
            {
                _pValueSeries.pointValues[i] = new Vector2(_targetSeries.pointValues[i].x, _targetSeries.pointValues[i].y);
            }
        }
        bool foundLower = false;
        bool foundHigher = false;

        // These defaults are used when no point falls in the matching tail: 2 for the lower bound
        // and Count-1 for the upper.
        float lowerBoundIndex = 2;
        float higherBoundIndex = _tDistributionGenerator.distributionXValues.Count - 1 ;

        // The backward walk keeps the first match, which is the largest negative x at or below
        // -tScore. The x < 0 test keeps x = 0 out when tScore is 0.
        for (int i = _tDistributionGenerator.distributionXValues.Count - 1; i > 0; i--) //we will iterate through the data backwards
        {
            float x = _tDistributionGenerator.distributionXValues[i];
            if (!foundLower && x <= -tScore && x < 0)
            {
                lowerBoundIndex = _targetSeries.pointValues[i].x;
                foundLower = true;
            }
        }
        for (int i = 0; i < _tDistributionGenerator.distributionXValues.Count; i++) 
        {
            float x = _tDistributionGenerator.distributionXValues[i];
            // This forward walk keeps the smallest positive x at or above tScore; x > 0 likewise
            // leaves out 0 when tScore is 0.
            if (!foundHigher && x >= tScore && x > 0)
            {
                higherBoundIndex = _targetSeries.pointValues[i].x;
                foundHigher = true;
            }
        }
        StartCoroutine(_pValueLineManager.setPValueLines2Tail(lowerBoundIndex, higherBoundIndex));
    }

    /// <summary>
    /// Returns the two-tailed probability for |t|, and getPVal halves it for one tail. Exact
    /// formulas are used only when df is exactly 1, 2, 3 or 4. For example, t = 1 and df = 1 give 1
    /// - 2·(π/4)/π = 0.5.
    /// </summary>
    private double TtoP(double t, double df)  // t may be negative
    {
        double a = MathX.Abs(t);
        double tsq = t * t;

        double p;
        if (df == 1)
            p = 1 - 2 * UnityEngine.Mathf.Atan((float)a) / (float)Math.PI;
        else if (df == 2)
            p = 1 - a / UnityEngine.Mathf.Sqrt((float)(tsq + 2));
        else if (df == 3)
            p = 1 - 2 * (UnityEngine.Mathf.Atan((float)(a / UnityEngine.Mathf.Sqrt(3))) + a * UnityEngine.Mathf.Sqrt(3) / (tsq + 3)) / (float)Math.PI;
        else if (df == 4)
            p = 1 - a * (1 + 2 / (tsq + 4)) / UnityEngine.Mathf.Sqrt((float)(tsq + 4));
        else
        {
            // Passes |t|, so z is non-negative. Both branches below give the same call, so every
            // other df, including non-integer ones, uses the normal approximation.
            double z = TtoZ(a, df);
            if (df > 4)
                p = Norm_p(z);
            else
                p = Norm_p(z);
        }
        return p;
    }

    /// <summary>
    /// Maps a t score and df to a z score. It uses only t², so the sign of t drops out. The result
    /// is sqrt((df - 0.5)·ln(1 + t²/df)) times a correction factor.
    /// </summary>
    private double TtoZ(double t, double df)   // t may be negative
    {
        double dfm = df - 0.5;
        double x48dfmsq = 48 * dfm * dfm;
        double tsq_div_df = t * t / df;
        double dfm_x_ln = 0;
        double s = 0;
        double corf = 0;
        double z = 0;

        // We have two ways to calculate the log: the usual and an approximation.
        // Here we just decide which to use.

        if (tsq_div_df >= 0.04)
            dfm_x_ln = dfm * UnityEngine.Mathf.Log((float)(1 + tsq_div_df));
        else
        {
            // A four-term series for ln(1+u) = u - u²/2 + u³/3 - u⁴/4 is used when u < 0.04. For u
            // = 0.01 it gives about 0.0099503.
            dfm_x_ln = dfm * ((((1 - tsq_div_df * 0.75) * tsq_div_df / 3.0 - 0.5) * tsq_div_df + 1) * tsq_div_df);
        }
        corf = 0.8 * UnityEngine.Mathf.Pow((float)dfm_x_ln, 2) + 100 + x48dfmsq;
        s = ((0.4 * dfm_x_ln + 3.3) * dfm_x_ln + 24) * dfm_x_ln + 85.5;
        // The factor 1 + (3 + L - s/corf)/(48·dfm²) tends to 1 as df grows, so for large df z
        // approaches sqrt(dfm·ln(1 + t²/df)).
        z = (1 + (-s / corf + dfm_x_ln + 3) / x48dfmsq) * UnityEngine.Mathf.Sqrt((float)dfm_x_ln);

        return z;
    }


    /// <summary>
    /// Returns the normal p-value associated with a given z-value.  Works for positive and negative z-Values.
    /// This version assumes we're working with the standard normal distribution.
    /// </summary>
    /// <param name="z">The z-value.</param>
    /// <returns>The p-value.</returns>
    private double Norm_p(double z)
    {
        // The sign is dropped, and a degree-6 polynomial in |z| is evaluated in nested form and
        // raised to the power -16. At z = 0 this gives 1, and it falls toward 0 as |z| grows,
        // matching the two-tailed scale of TtoP.
        double absZ = MathX.Abs(z);

        double a0 = .000005383;
        double a1 = .0000488906;
        double a2 = .0000380036;
        double a3 = .0032776263;
        double a4 = .0211410061;
        double a5 = .049867347;

        double normP = ((((((a0 * absZ + a1) * absZ + a2) * absZ + a3) * absZ + a4) * absZ + a5) * absZ + 1);

        // Mathf.Pow works in float, so the result has single precision.
        normP = UnityEngine.Mathf.Pow((float)normP, -16);

        return normP;
    }

    /// <summary>
    /// numTails below 2 (including 0) returns the halved one-tail value. For t = 1 and df = 1 that
    /// is 0.25, against 0.5 for two tails.
    /// </summary>
    public float getPVal(float tValue, float df, int numTails)
    {
        float pVal = (float)TtoP(tValue, df);
        float pVal1Tail = pVal / 2;

      
        // Both values are printed to the console on every call.
        MonoBehaviour.print("twoTails: " + pVal);
        MonoBehaviour.print("oneTail: " + pVal1Tail);

        return (numTails < 2) ? pVal1Tail : pVal;
    }
}
