/*
 * Spawns a population of statling objects from a toggle box into a main bin. Each statling is
 * labeled with the next number from hardCodedNumbers, and those numbers are loaded into
 * intervalDivider.dataSet. doPopulation first recalls the current population to boxToReturnTo,
 * where each statling tweens back and is destroyed after one second. It then regenerates
 * population 1 if that toggle is on. generatePopulation raises the static populationCreated event
 * on every call after the first. getNum and the waiting flag coroutine are separate helpers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopulationToggleGroup : MonoBehaviour
{
    public delegate void PopulationCreatedEvent();
    /// <summary>
    /// Static, so its handlers hear every instance. It is invoked without a null check, so a
    /// handler must be subscribed before a second population is generated.
    /// </summary>
    public static event PopulationCreatedEvent populationCreated;
    public int[] hardCodedNumbers;
    public IntervalDivider intervalDivider; 
    public Animator toggleAnimator1;
    public Animator toggleAnimator2;
    public Animator toggleAnimator3;
    public Color population1Color;
    public Color population2Color;
    public Color population3Color;
    public bool waitingForPopulationSwitch = false;
    bool _firstPopulaitonInitialized = false;
    public int population1Size;
    public int population2Size;
    public int population3Size;
    public GameObject toggleBox1;
    public GameObject toggleBox2;
    public GameObject toggleBox3;
    /// <summary>
    /// Set by generatePopulation; recallPopulaiton sends statlings here and re-enables this box's
    /// toggle.
    /// </summary>
    public GameObject boxToReturnTo; //default will be the toggleBox1
    public GameObject[] population;
    public GameObject mainBin;
    public GameObject statlingPrefab;
    int _randAge;

    void Start()
    {
        // Start replaces any inspector value with these 12 numbers, and generatePopulation reads
        // one per statling, so popSize may be at most 12.
        hardCodedNumbers = new int[] { 20, 23, 23, 24, 25, 25, 27, 29, 29, 29, 30, 30 };
        generatePopulation(population1Size, population1Color, toggleBox1);
    }

    /// <summary>
    /// Only population 1 is handled. Any other number, or an off toggle, leaves the bin empty after
    /// the recall.
    /// </summary>
    public void doPopulation(int population)
    {
        recallPopulaiton(boxToReturnTo);
            switch (population)
            {
                case 1:
                    if (toggleBox1.GetComponent<Toggle>().isOn)
                    {
                        toggleAnimator1.SetBool("isSelected", true);
                        generatePopulation(population1Size, population1Color, toggleBox1);
                    }
                    break;
                default:
                    print("default");
                    break;
            }

    }

    public void generatePopulation(int popSize, Color popColor, GameObject toggleBox)
    {
        boxToReturnTo = toggleBox;
        // The source toggle stays locked until recallPopulaiton re-enables it.
        toggleBox.GetComponent<Toggle>().interactable = false;
        population = new GameObject[popSize];

        if (intervalDivider.dataSet.Count != 0)
        {
            intervalDivider.dataSet.Clear();
        }
        for (int i = 0; i < popSize; i++)
        {
            // Random spread of up to 1 unit in X and Y around the bin, with Z fixed at -1.
            Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), -1);
            Vector3 spawnPos = toggleBox.transform.position;
            Vector3 moveToPos = mainBin.transform.position + offset;
            population[i] = Instantiate(statlingPrefab, spawnPos, Quaternion.identity);
            // Each statling starts at the toggle box and eases into the bin over 1 second.
            LeanTween.move(population[i], moveToPos, 1).setEase(LeanTweenType.easeInOutExpo);
            int number = hardCodedNumbers[i];
            OldStatling statlingScript = population[i].GetComponent<OldStatling>();
            statlingScript.originalColor = popColor;
            statlingScript.number = number;
            statlingScript.name = "Statling" + number;
            statlingScript.setNumberText();
            statlingScript.transform.SetParent(mainBin.transform);
            intervalDivider.dataSet.Add((float)number);
        }
        // Runs only after all numbers are in dataSet.
        intervalDivider.SetStartAndEndPoints();
        // The call from Start skips the event; every later call raises it.
        if (_firstPopulaitonInitialized)
        {
            print("Calling");
            populationCreated();
        }
        _firstPopulaitonInitialized = true;
    }

    /// <summary>
    /// Averages two uniform draws in [15, 35] and rounds. For example, 18.4 and 27.0 give 22.7,
    /// which rounds to 23. generatePopulation does not use it.
    /// </summary>
    public int getNum()
    {
        float totalAge = 0;
        int numberOfAges = 2;
        for (int i = 0; i < numberOfAges; i++)
        {
            totalAge = totalAge + Random.Range(15f, 35f);
        }
        return Mathf.RoundToInt(totalAge / numberOfAges);
    }

    public void recallPopulaiton(GameObject toggleBox)
    {
        float moveTime = 1f;
        for(int i = 0; i < population.Length; i++)
        {
            // Detaches each statling from the bin before it tweens home. It is destroyed after 1
            // s, matching moveTime.
            population[i].transform.parent = null;
            LeanTween.move(population[i], toggleBox.transform.position, moveTime).setEase(LeanTweenType.easeInOutExpo);
            Destroy(population[i], 1f);
        }
        // The recalled statlings are on their way out; a later recall must not touch them again.
        population = new GameObject[0];
        toggleBox.GetComponent<Toggle>().interactable = true;

    }

    public void disableInteractable(float seconds)
    {
        StartCoroutine(disableInteractableCoroutine(seconds));
    }

    /// <summary>
    /// Sets the flag for the given seconds. With overlapping calls, the first one to finish clears
    /// the flag while a later one is still waiting.
    /// </summary>
    public IEnumerator disableInteractableCoroutine(float seconds)
    {
        waitingForPopulationSwitch = true;
        print("waitingForPopulationSwitch: " + waitingForPopulationSwitch);
        yield return new WaitForSeconds(seconds);
        waitingForPopulationSwitch = false;
        print("waitingForPopulationSwitch: " + waitingForPopulationSwitch);
    }


}
