/*
 * Controls the mean line and its label for one bar graph. On "GetPopulationMean" the mean graph is
 * cleared, and the base calculation runs only while the toggle is on. The weighted mean of the
 * bars goes through Remap with the bar count and the x axis range before it is returned, and the
 * label shows it to one decimal. Toggle changes fade the label in or out and are written to the
 * data log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ObveNex;


public class NDEMeanLineManager : MeanLineManager
{
    bool initialMeanSymbolPosSet;
    [SerializeField] private Toggle _meanToggle;
    Color meanTextHiddenColor;
    [SerializeField] private Color meanTextOrigColor;
    [SerializeField] private SimDirector simDirector;

    public override void OnEnable()
    {
        NDEEventManager.StartListening("GetPopulationMean", getPopulationMean);
        // A text already hidden (a re-enable with the toggle off) keeps the colour stored before.
        if (meanText.color.a > 0) meanTextOrigColor = meanText.color;
        // The text stays hidden after enabling until the toggle fades it in.
        meanText.color = Color.clear;
    }

    public override void OnDisable()
    {
        NDEEventManager.StopListening("GetPopulationMean", getPopulationMean);
    }


    public override void getPopulationMean()
    {
        resetGraph(_targetMeanGraph, _targetMeanSeries);

        // With the toggle off only the clearing happens.
        if (_meanToggle.isOn)
        {
            base.getPopulationMean();
        }
    }

    /// <summary>
    /// Each bar's x is weighted by its height y. Example: bars (1,2) and (3,2) give weight 4 and
    /// weighted sum 8, so the mean is 2 before Remap. With every height 0 the result is NaN, so the
    /// line is hidden and 0 goes into Remap.
    /// </summary>
    public override float getGraphMean()
    {
        _sumOfWeightedValues = 0;
        _sumOfWeights = 0;

        for (int i = 0; i < _targetSeries.pointValues.Count; i++)
        {
            _sumOfWeights += _targetSeries.pointValues[i].y;
            _sumOfWeightedValues += (_targetSeries.pointValues[i].x * _targetSeries.pointValues[i].y);
        }

        _weightedMean = _sumOfWeightedValues / _sumOfWeights;
        if (!float.IsNaN(_weightedMean))
        {
            _hidingMeanLine = false;
        }
        else
        {
            _hidingMeanLine = true;
            _weightedMean = 0;
        }
        StartCoroutine(setMeanLine());
        _weightedMean = _weightedMean.Remap(0, _targetSeries.pointValues.Count, _targetGraph.xAxis.AxisMinValue, _targetGraph.xAxis.AxisMaxValue);

        return _weightedMean;
    }



    public void toggleMeanBtn()
    {
        if (_meanToggle.isOn)
        {
            GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, simDirector.gsWriter, "toggle_mean", "off", "on");
        }
        else
        {
            GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, simDirector.gsWriter, "toggle_mean", "on", "off");
        }
    }
    public void toggleMeanLineAndSymbols()
    {
        if (_meanToggle.isOn)
        {
            // The fade runs as a coroutine so it can wait 0.1 s the first time the line is shown,
            // while the mean is recomputed at once.
            StartCoroutine(showMeanText());           
            getPopulationMean();
        }
                    
        else
        {
            hideMeanText();
            _hidingMeanLine = true;
            hideMeanLines();
        }
    }

    IEnumerator showMeanText()
    {
        if (_isFirstTimeShowingMeanLine)
        {
            yield return new WaitForSeconds(0.1f);
        }
        LeanTween.value(meanText.gameObject, meanText.color, meanTextOrigColor, 0.1f).setOnUpdate((Color _c) =>
        {
            meanText.color = _c;            
        });        
    }

    void hideMeanText()
    {
        LeanTween.value(meanText.gameObject, meanText.color, Color.clear, 0.1f).setOnUpdate((Color _c) =>
        {
            meanText.color = _c;
        });
    }

    public override void setMeanText()
    {
        // One decimal: 3.46 becomes 34.6, rounds to 35 and shows as 3.5.
        float roundedMean = (Mathf.Round(_weightedMean * 10f) / 10f);
        meanText.text = roundedMean.ToString();
    }

    /// <summary>
    /// Logs the dataset's title, and only for the title "DCCS" also the result of its mean for
    /// "latency".
    /// </summary>
    void dsReturn(Dataset ds)
    {
        Debug.Log("ds returned: " + ds.title);
        if (ds.title == "DCCS")
        {
            Debug.Log("latency.mean: " + ds.mean("latency"));
        }
    }
}
