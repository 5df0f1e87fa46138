/*
 * Shows or hides the normal-curve series to match a UI toggle. Each change is logged through
 * GameScribe with the old and new values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NormalDistToggle : MonoBehaviour
{
    #region fields
    [SerializeField]
    private GameObject _normalDistributionSeries;
    [SerializeField]
    private Toggle _toggle;
    [SerializeField]
    private SimDirector _simDirector;
    #endregion

    // Use this for initialization
    void Start()
    {
        // Applies the toggle's starting state 0.1 s after Start, which also writes a log entry.
        StartCoroutine(delayedToggleNormalDistribution());
    }

    public void toggleNormalDist()
    {
        if (_toggle.isOn)
        {
            _normalDistributionSeries.SetActive(true);
            // The arguments are the value's name, then its previous state, then its new state.
            GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, _simDirector.gsWriter, "toggle_normalCurve", "off", "on");
        }
        else
        {
            _normalDistributionSeries.SetActive(false);
            GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, _simDirector.gsWriter, "toggle_normalCurve", "on", "off");
        }
    }

    IEnumerator delayedToggleNormalDistribution()
    {
        yield return new WaitForSeconds(0.1f);
        toggleNormalDist();
    }
}
