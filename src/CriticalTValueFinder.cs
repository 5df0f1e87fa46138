using UnityEngine;
using TMPro;

/// <summary>
/// Finds the critical t for the degrees of freedom and alpha, shows it, and marks it on the t graph
/// through the critical-value lines. Two tails: P(|T| > t*) = alpha; one tail: P(T > t*) = alpha,
/// negative for "&lt;".
/// </summary>
public class CriticalTValueFinder : SupplementalGraph
{
    [SerializeField]
    OSTTTDistributionGenerator _tDistributionGenerator;
    [SerializeField]
    CriticalValueLineManager _criticalValueLineManager;
    [SerializeField]
    TextMeshProUGUI _criticalTText;

    [SerializeField]
    float _criticalTValue;
    public float CriticalTValue { get { return _criticalTValue; } }

    public void showCriticalValue2Tail(int degreesOfFreedom, float alpha)
    {
        _criticalTValue = _tDistributionGenerator.tForTwoTailedProbability(alpha, degreesOfFreedom);
        _criticalTText.text = "±" + _criticalTValue.ToString();
        StartCoroutine(_criticalValueLineManager.setCriticalValueLines2Tail(pointIndex(-_criticalTValue), pointIndex(_criticalTValue)));
    }

    public void showCriticalValue1Tail(int degreesOfFreedom, float alpha, string eqSign)
    {
        // The two-tailed inverse at 2 alpha leaves alpha in one tail.
        _criticalTValue = _tDistributionGenerator.tForTwoTailedProbability(2 * alpha, degreesOfFreedom);
        if (eqSign == "<")
            _criticalTValue = -_criticalTValue;
        _criticalTText.text = _criticalTValue.ToString();
        StartCoroutine(_criticalValueLineManager.setCriticalValueLines1Tail(pointIndex(_criticalTValue), eqSign));
    }

    /// <summary>
    /// The x of the t curve's point nearest to t, where the bars go (as PValueManager places its bounds).
    /// </summary>
    float pointIndex(float t)
    {
        int nearest = 0;
        for (int i = 1; i < _tDistributionGenerator.distributionXValues.Count; i++)
        {
            if (Mathf.Abs(_tDistributionGenerator.distributionXValues[i] - t) < Mathf.Abs(_tDistributionGenerator.distributionXValues[nearest] - t))
                nearest = i;
        }
        return _targetSeries.pointValues[nearest].x;
    }
}
