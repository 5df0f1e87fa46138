/*
 * Fills the population graph with a normal, exponential or random distribution when its toggle is
 * chosen. A "normal" request takes the next of three histograms, each built once in Start from 250
 * Gaussian samples, and cycles through them in turn. Each load raises "Clear", tweens the series
 * colour, fills the point values, logs the choice and turns the toggle on. It then rescales the y
 * axis before raising "OnNewPopulation". Clear writes back the last random values and lets the
 * toggle group switch this toggle off.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PELSALOR;
using System.Diagnostics;

using Debug = UnityEngine.Debug;

public class CLTPopulationToggle : MonoBehaviour
{
    public string gsWriter = "unsetCLT"; //GameScribe writer

    private Toggle _toggle;
    /// <summary>
    /// Number of bins the samples are mapped onto. The normal histograms are built with exactly 16
    /// bins, x = 1 to 16.
    /// </summary>
    public static int populationRange = 16;

    [SerializeField]
    private bool turnOnAtStart;
    
    [SerializeField]
    private WMG_Axis_Graph _populationGraph;
    [SerializeField]
    private WMG_Series _populationSeries;
    [SerializeField]
    private GraphMeanLine _populationMeanLine;
    [SerializeField]
    private Color _color;
    [SerializeField]
    private int _populationSize;

    [SerializeField]
    private bool isNormalDistribution;
    private List<List<Vector2>> _normalDistributions = new List<List<Vector2>>();
    private int _normalDistributionsIndex;
    private int _numNormalDistributions = 3;

    [SerializeField]
    private List<int> _randomPopulationValues;
    private List<float> _randomNumbers = new List<float>();
    [SerializeField]
    private float _randomNumbersSum;

    [SerializeField]
    private SimDirector simDirector;

    private float _guassianLowerBound = 0f;
    private float _guassianUpperBound = 0f;

    private bool _firstNormal = true;

    static Dictionary<string, int> rc;

    public delegate void NewPopulationEvent(Color c);
    public static event NewPopulationEvent OnNewPopulation;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }


    void Start()
    {
        _toggle = GetComponent<Toggle>();

        if (isNormalDistribution)
        {
            initializeNormalDistributions();
        }

        // The first population is always "normal", loaded 0.1 s after Start.
        if (turnOnAtStart)
            StartCoroutine(delayedStartPopulation());

        // Any writer name set in the inspector is replaced by the SimDirector's.
        gsWriter = simDirector.gsWriter;
    }

    
    public void Clear()
    {
        for (int i = 0; i < _populationSeries.pointValues.Count; i++)
        {
            // Restores the y values of the latest random draw rather than zeroes.
            // _randomPopulationValues needs an entry for every series point.
            _populationSeries.pointValues[i] = new Vector2(_populationSeries.pointValues[i].x, _randomPopulationValues[i]);
        }
        // The group must allow all toggles off before isOn can go false. setPopulation disallows
        // this again.
        GetComponentInParent<ToggleGroup>().allowSwitchOff = true;
        _toggle.isOn = false;
    }
    

    IEnumerator delayedStartPopulation()
    {
        yield return new WaitForSeconds(.1f);
        setPopulation("normal");
    }

    
    public void setPopulation(string distType)
    {
        GetComponentInParent<ToggleGroup>().allowSwitchOff = false;
        if (_toggle.interactable)
        {
            CLTEventManager.TriggerEvent("Clear");

            changePopulationColor();
            if (distType == "normal")
                setPopulationNormalDistribution();
            else if (distType == "exponential")
                setPopulationExponential();
            else if (distType == "random")
                setPopulationRandomDistribution();
            else
                print("You must identify a distribution type");

            // Skips logging only when the very first load is normal. After any load _firstNormal
            // is false, so every later load is logged.
            if((distType == "normal" && !_firstNormal) || distType != "normal")
            {
                GameScribe.Sheet.jotDown(GScode.LOAD_DATASET, gsWriter, distType, 0, "main");

            }


            _toggle.isOn = true;
            _firstNormal = false;


            // The axis is rescaled before "OnNewPopulation" is raised.
            setGraphHighestY();
            CLTEventManager.TriggerEvent("OnNewPopulation");

        }
    }

    private void initializeNormalDistributions()
    {
        initializeNormalDistributionsPVList();
        setNormalDistributionPointValues();
    }
    private void initializeNormalDistributionsPVList()
    {
        for (int d = 0; d < _numNormalDistributions; d++)
        {
            List<Vector2> pv = new List<Vector2>();
            for (int i = 1; i < 17; i++)
            {
                pv.Add(new Vector2(i, 0));
            }
            _normalDistributions.Add(pv);
        }
    }
    private void setNormalDistributionPointValues()
    {
        for (int j = 0; j < _normalDistributions.Count; j++)
        {
            float[] randomNumbers;
            randomNumbers = getNormalDistribution();

            for (int i = 0; i < randomNumbers.Length; i++)
            {
                // A sample value v counts toward bin v - 1, so each histogram's counts sum to 250.
                int value = (int)randomNumbers[i];
                float currentY = _normalDistributions[j][value - 1].y;
                _normalDistributions[j][value - 1] = new Vector2(_normalDistributions[j][value - 1].x, currentY + 1);
            }
        }
    }
    private void setPopulationNormalDistribution()
    {
        List<Vector2> currentList = _normalDistributions[_normalDistributionsIndex];
        _populationSeries.pointValues.SetList(currentList);
        // Steps 0, 1, 2, 0, ... so each normal load shows the next prepared histogram.
        if (_normalDistributionsIndex < _normalDistributions.Count - 1)
        {
            _normalDistributionsIndex++;
        }
        else
        {
            _normalDistributionsIndex = 0;
        }
    }

    private float[] getNormalDistribution()
    {

        // Both bounds start at zero, so the lower is never above 0 and the upper never below it.
        // The sample's min and max then become the source ends of the mapping.
        _guassianLowerBound = 0;
        _guassianUpperBound = 0;

        int arrayLength = 250;
        float[] selectedNumbers = new float[arrayLength];
        for (int i = 0; i < selectedNumbers.Length; i++)
        {            
            float gaussNumber = gaussian();

            if (gaussNumber < _guassianLowerBound)
                _guassianLowerBound = gaussNumber;
            if (gaussNumber > _guassianUpperBound)
                _guassianUpperBound = gaussNumber;

            selectedNumbers[i] = gaussNumber;
        }


        for(int i = 0; i < selectedNumbers.Length; i++)
        {
            // The sample's own min maps to 1 and its max to populationRange. The int cast drops
            // the fraction, so the Round below leaves the value unchanged.
            int index = (int)ExtensionMethods.Remap(selectedNumbers[i], _guassianLowerBound, _guassianUpperBound, 1, populationRange);
            selectedNumbers[i] = Mathf.Round(index);
        }
 
        return selectedNumbers;
    }

    /// <summary>
    /// Polar form of the Box-Muller method: it picks a random point, rejects any at or outside the
    /// unit circle, and returns one standard normal value.
    /// </summary>
    private float gaussian()
    {
        float x1, x2, w;
        do
        {
            x1 = 2.0f * UnityEngine.Random.value - 1.0f;
            x2 = 2.0f * UnityEngine.Random.value - 1.0f;
            w = x1 * x1 + x2 * x2;
        } while (w >= 1.0f);

        float w2 = (float)Math.Sqrt((-2.0 * Math.Log(w)) / w);

        return x1 * w2;
    }

    private void setPopulationExponential()
    {

        changePopulationColor();
        float coefficient;
        coefficient = UnityEngine.Random.Range(1f, 3f);


        float growthRate = .2f;

  

        for (int i = 0; i < _populationSeries.pointValues.Count; i++)
        {
            // y = coefficient * 1.2^i; with coefficient 2 the first points are 2, 2.4 and 2.88.
            float val = coefficient * Mathf.Pow((1 + growthRate), i);
            _populationSeries.pointValues[i] = new Vector2(_populationSeries.pointValues[i].x, val);
        }

    }

    public void setPopulationRandomDistribution()
    {
        _randomNumbers.Clear();
        _randomNumbersSum = 0;
        _randomPopulationValues.Clear();

        for (int i = 0; i < populationRange; i++)
        {
            // The integer overload of Range excludes its upper end, so each weight is 1 to 9.
            _randomNumbers.Add((float)UnityEngine.Random.Range(1, 10));
        }
        for (int i = 0; i < _randomNumbers.Count; i++)
        {
            _randomNumbersSum += _randomNumbers[i];
        }
        for (int i = 0; i < _randomNumbers.Count; i++)
        {
            // Scales each weight to its share of _populationSize: weights 3 and 6 (sum 9) with
            // size 90 give 30 and 60. Rounding can make the total differ slightly from
            // _populationSize.
            float val = ((_randomNumbers[i]) / _randomNumbersSum) * _populationSize;
            _randomPopulationValues.Add((int)Mathf.Round(val));
        }
        // Indexes _randomPopulationValues by series point, so the series may have at most
        // populationRange points.
        for (int i = 0; i < _populationSeries.pointValues.Count; i++)
        {
            _populationSeries.pointValues[i] = new Vector2(_populationSeries.pointValues[i].x, _randomPopulationValues[i]);
        }

    }

    public void setGraphHighestY()
    {

        float highestY = getGraphHighestYValue(_populationSeries);
        // Rounds the axis top up to a multiple of ten: a highest y of 37 gives 40, and 40 stays
        // 40.
        _populationGraph.yAxis.AxisMaxValue = Mathf.Ceil(highestY / 10) * 10;
    }

    public void changePopulationColor()
    {
        LeanTween.value(_populationSeries.gameObject, _populationSeries.pointColor, _color, .1f).setOnUpdateColor(c =>
        {
            _populationSeries.pointColor = c;
        });
    }

    public void setToggleInteractableTrue()
    {
        _toggle.interactable = true;
    }
    public void setToggleInteractableFalse()
    {
        _toggle.interactable = false;
    }


    private float getGraphHighestYValue(WMG_Series s)
    {
        //returns the highest y value in a series
        float highestY = 0;
        // Starts at zero, so an empty series or one with only negative y values yields 0.
        foreach (var point in s.pointValues)
        {

            if (point.y > highestY)
            {
                highestY = point.y;
            }
        }
        return highestY;
    }


}
