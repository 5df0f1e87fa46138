/*
 * Loads a new population into RSPopulationBin when its toggle is chosen, mapping a distribution
 * name to a population size and logging the load through GameScribe. With _startPopulation set,
 * enabling the object loads the 'normal' population.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RSPopulationToggle : MonoBehaviour
{
    [SerializeField] private Toggle _toggle;
    [SerializeField] private RSPopulationBin _rsPopulationBin;
    [SerializeField] private bool _startPopulation;
    [SerializeField] protected SimDirector _simDirector;
    static Dictionary<string, int> sh;
    bool _firstNormal = true;

    private void OnEnable()
    {
        if (_startPopulation)
        {
            setPopulation("normal");
        }
    }

    public void setPopulation(string distType)
    {
        // While this toggle is non-interactable, for example when the bin locks the population
        // toggles during a change, calls do nothing.
        if (_toggle.interactable)
        {
            RSEventManager.TriggerEvent("NewPopulation");
            int popSize = 0;
            bool setPop = true;

            switch (distType)
            {
                // normal gives 50 items, exponential 75 and random 100; any other name prints a
                // message and loads nothing, though the toggle is still switched on.
                case "normal":
                    popSize = 50;
                    break;
                case "exponential":
                    popSize = 75;
                    break;
                case "random":
                    popSize = 100;
                    break;
                default:
                    print("You must identify a distribution type");
                    setPop = false;
                    break;
            }

            if (setPop)
            {
                setPopulationExponentialDistribution();
                // The first load made by this toggle is left unlogged only if it is 'normal'. Once
                // any population has loaded, _firstNormal is false and every later choice is
                // logged.
                if(distType != "normal" || (distType == "normal" && !_firstNormal))
                {
                    // GUIDANCE - GSC - LOAD_DATASET
                    GameScribe.Sheet.jotDown(GScode.LOAD_DATASET, _simDirector.gsWriter, popSize, 0, @"main");
                }
                _firstNormal = false;
                StartCoroutine(_rsPopulationBin.removeCurrentPopulation(popSize));
            }

            _toggle.isOn = true;
        }

    }

    private void setPopulationNormalDistribution()
    { 
    }
    private void setPopulationExponentialDistribution() 
    { 
    }
    private void setPopulationRandomDistribution() 
    { 
    }
}
