/*
 * Runs a dice-rolling simulation with one to twelve pooled dice that roll together, each roll
 * adding one count to the bar for its total. The graph's x axis spans every possible sum. A roll
 * waits until every die is still. At normal speed the top numbers then fly to the graph before the
 * bar for the total goes up. Holding the roll button repeats rolls and speeds up time, which goes
 * back to 1 on release. Adding or removing a die raises "Clear", rebuilds the axis with empty bars
 * and refreshes allDice, and button actions are written to the data log.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DieManager : MonoBehaviour
{
    [SerializeField] private ObjectPoolerScript _objectPoolerScript;
    [SerializeField] private SimDirector simDirector;
    AudioSource _musicAudioSource;

    [SerializeField] private Button _addDieButton, _removeDieButton, _rollButton;
    /// <summary>
    /// _dieScale is the size new dice grow to; _maxDice is the count at which the add button turns
    /// off.
    /// </summary>
    private float _dieScale = 3f;
    private int _maxDice = 12;
    public TextMeshProUGUI timesToRollText;
    [SerializeField] private TextMeshProUGUI _diceTotalValueText;
    public bool isSingleDie;
    public bool buttonHeld;

    const int lowestDieValue = 1;
    const int highestDieValue = 6;

    /// <summary>
    /// Holds the zeroed bars built by updateGraphAndSeriesRange before they are copied into the
    /// series.
    /// </summary>
    List<Vector2> _newSeries = new List<Vector2>();
    /// <summary>
    /// _moveNumbersIsRunning blocks the roll button during the number animation,
    /// _holdAndRollIsRunning stops a second hold loop from starting, and _allRolling makes the
    /// repeat loops wait until the current roll is counted.
    /// </summary>
    bool _moveNumbersIsRunning, _holdAndRollIsRunning, _allRolling;
    float _buttonHeldTimer;
    int _timesRolled;
    int _diceTotalValue;
    List<string> newGroup;
    List<string> _tempGroups;

    public WMG_Axis_Graph graph;
    public WMG_Series series;

    /* DataWriter */
    public string gsWriter = "unsetDice";
    /// <summary>
    /// Log counters: gsSpiggotCnt is the roll count when a hold began, gsBtnPressStartTime the log
    /// timer at the press, and the others count roll, add and remove presses.
    /// </summary>
    int gsSpiggotCnt;
    int gsBtnPressStartTime;
    int gsRollCnt;
    int gsCntUp;
    int gsCntDown;
    /// <summary>
    /// Lets the die added from Start go unlogged.
    /// </summary>
    bool gsFirstAdd = true;    

    [SerializeField]
    List<GameObject> _dice;
    public Die[] allDice;
    public GameObject diceButtonParent;
    public Button[] diceButtons;
    public RectTransform _barGraphPanelRect;
    public GameObject debugGO;

    void OnEnable()
    {
        DiceEventManager.StartListening("Clear", Clear);
    }

    void OnDisable()
    {
        DiceEventManager.StopListening("Clear", Clear);
    }

    void Start()
    {
        _musicAudioSource = GetComponent<AudioSource>();
        addDie();
        resetDiceList();
        StartCoroutine(delayedUpdateGraphSeriesAndRange());                
        gsWriter = simDirector.gsWriter;
    }

    void Update()
    {
        checkAllDiceStill();

        // The roll button is off while numbers fly to the graph. Once they have landed, a held
        // button starts the repeat loop if none is running.
        if (!_moveNumbersIsRunning)
        {
            _rollButton.interactable = true;
            if (buttonHeld && !_holdAndRollIsRunning)
            {
                StartCoroutine(holdAndRoll());
            }
        }
        else
        {
            _rollButton.interactable = false;
        }
    }

    /// <summary>
    /// Raised by addDie and removeDie, so the roll counter restarts whenever the number of dice
    /// changes.
    /// </summary>
    void Clear()
    {
        _timesRolled = 0;
        timesToRollText.text = string.Empty;
    }

    public void addDie()
    {
        DiceEventManager.TriggerEvent("Clear");

        GameObject newDie = _objectPoolerScript.GetPooledObject();
        // The die joins _dice before the buttons are checked, so at twelve dice the add button
        // turns off at once.
        _dice.Add(newDie);
        checkAddRemoveButtonsIneteractable();
        newDie.SetActive(true);
        newDie.transform.position = transform.position;
        // Parenting the die to this object is what lets resetDiceList find it.
        newDie.transform.parent = gameObject.transform;
        newDie.GetComponent<Die>().setColor();
        LeanTween.scale(newDie, new Vector3(_dieScale, _dieScale, _dieScale), .5f).setEase(LeanTweenType.easeInOutElastic);

        // Example: going from 2 to 3 dice logs the press count and the change from 2 to 3.
        if (!gsFirstAdd)
        {
            GameScribe.Sheet.jotDown(GScode.PRESS_BUTTON, gsWriter, "addDie", ++gsCntUp);
            int numOfDice = _dice.Count;
            GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, gsWriter,
                "dice", numOfDice - 1, numOfDice);
        }
        else
        {
            gsFirstAdd = false;
        }

        newDie.GetComponent<Die>().resetDie();
        updateGraphAndSeriesRange();
        // The list is rebuilt after the die is active and parented, so the next roll includes it.
        resetDiceList();
    }

    public void removeDie()
    {
        DiceEventManager.TriggerEvent("Clear");        
        GameScribe.Sheet.jotDown(GScode.PRESS_BUTTON, gsWriter,
            "removeDie", ++gsCntDown);
        StartCoroutine(removeDieCoroutine());
    }

    public IEnumerator removeDieCoroutine()
    {
        // The last added die is removed first, and it leaves _dice at once so a second click picks
        // the next one; the buttons follow the new count at once, so the last die cannot go.
        GameObject dieToRemove = _dice[_dice.Count - 1];
        LeanTween.scale(dieToRemove, Vector3.zero, .1f);
        _dice.Remove(dieToRemove);
        int dCnt = _dice.Count;
        checkAddRemoveButtonsIneteractable();

        while (LeanTween.isTweening(dieToRemove))
        {
            yield return null;
        }

        dieToRemove.SetActive(false);

        // dCnt was taken right after removal, so going from 4 dice to 3 logs 4 then 3.
        GameScribe.Sheet.jotDown(GScode.UPDATE_VALUE, gsWriter,
            "dice", dCnt + 1, dCnt);
        updateGraphAndSeriesRange();
        // GetComponentsInChildren skips inactive objects by default, so after SetActive(false) the
        // removed die drops out of allDice.
        resetDiceList();
    }

    public void checkAddRemoveButtonsIneteractable()
    {
        // In single-die mode both buttons are left as they are. Otherwise remove works above one
        // die and add below _maxDice, which keeps the count within 1 to 12.
        if (!isSingleDie)
        {
            if (_dice.Count > 1)
            {
                _removeDieButton.interactable = true;
            }
            else
            {
                _removeDieButton.interactable = false;
            }

            if (_dice.Count < _maxDice)
            {
                _addDieButton.interactable = true;
            }
            else
            {
                _addDieButton.interactable = false;
            }
        }
    }

    public void resetDiceList()
    {
        allDice = GetComponentsInChildren<Die>();
    }

    /// <summary>
    /// Resets the shown total, then finds the bar whose group label matches the rolled sum and adds
    /// 1 to its height. Example: with 3 dice the groups are "3" to "18", so a total of 10 lands on
    /// index 7.
    /// </summary>
    IEnumerator updateGraphPointValues(int value)
    {
        _diceTotalValue = 0;//reset total value
        _diceTotalValueText.text = "ROLLED VALUE: " + _diceTotalValue.ToString();//reset text to zero
        LeanTween.scale(_diceTotalValueText.rectTransform, Vector3.one, .3f).setEase(LeanTweenType.easeOutExpo);
        _tempGroups = graph.groups.ToList();
        int valueIndex = _tempGroups.FindIndex(g => g == value.ToString());

        // Above a time scale of 1, as during a held roll, the number animation is skipped and the
        // bar rises at once.
        if (Time.timeScale <= 1)
        {
            yield return StartCoroutine(moveNumbersToGraphCoroutine());//numbers animate to bottom of graph
        }

        // Update y-values of bar graph
        if (series.pointValues[valueIndex].x < 0)
        {
            series.pointValues[valueIndex] = new Vector2(series.pointValues[valueIndex].x * -1, series.pointValues[valueIndex].y + 1);
        }
        else
        {
            series.pointValues[valueIndex] = new Vector2(series.pointValues[valueIndex].x, series.pointValues[valueIndex].y + 1);
        }

        LeanTween.scale(_diceTotalValueText.rectTransform, Vector3.zero, .3f).setEase(LeanTweenType.easeInExpo);
    }

    void updateGraphAndSeriesRange()
    {
        //Update x-axis range
        graph.groups.Clear();
        // Example: 3 dice give sums 3 to 18, so 16 groups and 16 bars at height 0. All earlier
        // counts are discarded.
        float lowestSum = lowestDieValue * _dice.Count;
        float highestSum = highestDieValue * _dice.Count;

        _newSeries.Clear();
        for (float i = lowestSum; i <= highestSum; i++)
        {
            graph.groups.Add((i).ToString());
            Vector2 newPoint = new Vector2(i, 0);
            _newSeries.Add(newPoint);
        };
        
        series.pointValues.Clear();
        series.pointValues.SetList(_newSeries);

        // Labels shown: every one for one die, every second for 3 or 5 dice, every third for 2 or
        // 4, and every fourth from 6 dice on.
        int skipInterval = 0;

        if(_dice.Count == 1)
        {
            skipInterval = 0;
        }
        else if(_dice.Count > 1 && _dice.Count < 6 && _dice.Count % 2 != 0)
        {
            skipInterval = 1;
        }
        else if (_dice.Count > 1 && _dice.Count < 6 && _dice.Count % 2 == 0)
        {
            skipInterval = 2;
        }
        else if (_dice.Count >= 6)
        {
            skipInterval = 3;
        }

        StartCoroutine(setLabels(skipInterval));
    }

    /// <summary>
    /// Rebuilds the axis a second time 0.1 s after Start, after the first die's own rebuild in
    /// addDie.
    /// </summary>
    IEnumerator delayedUpdateGraphSeriesAndRange()
    {
        yield return new WaitForSeconds(0.1f);
        updateGraphAndSeriesRange();
    }

    /// <summary>
    /// Each die starts its number flight 0.1 s after the previous one, and the flag stays set for
    /// 1.5 s after the last. With 3 dice the roll button is therefore off for about 1.8 s.
    /// </summary>
    IEnumerator moveNumbersToGraphCoroutine()
    {
        _moveNumbersIsRunning = true;

        for (int i = 0; i < allDice.Length; i++)
        {
            allDice[i].moveTopNumberToGraph();
            yield return new WaitForSeconds(0.1f);
        }
        

        float waitTime = 1.5f;
        yield return new WaitForSeconds(waitTime);

        _moveNumbersIsRunning = false;
    }

    /// <summary>
    /// Adds one value to the running total; updateGraphPointValues sets it back to 0 at the start
    /// of each count.
    /// </summary>
    public void updateDiceTotalValueText(int value)
    {
        _diceTotalValue += value;
        _diceTotalValueText.text = "ROLLED VALUE: " + _diceTotalValue.ToString();
    }

    bool checkAllDiceStill()
    {
        // All returns true for an empty array, so with no dice this counts as still.
        return allDice.All(die => die.rolling == false);
    }

    public void callRollAllDiceCoroutine()
    {
        StartCoroutine(rollAllDice());
    }

    public IEnumerator rollAllDice()
    {
        // _allRolling stays true from here until the total is counted. holdAndRoll and multiRoll
        // wait on it before starting the next roll.
        _allRolling = true;
        setButtonsInteractable(false);

        foreach (Die die in allDice)
        {
            StartCoroutine(die.RollDie());
        }

        // The short wait makes the first stillness check run in a later frame than the one the
        // rolls started in.
        yield return new WaitForSeconds(0.01f);

        while (!checkAllDiceStill())
        {
            yield return null;
        }
        
        // The total is read once every die is still, and it is passed by value, so later rolls
        // don't change it. The buttons come back only once it is counted, so the dice can't
        // change while its numbers fly to the graph.
        yield return StartCoroutine(updateGraphPointValues(getTotalDiceValue()));

        _allRolling = false;
        setButtonsInteractable(true);
        // Re-applying the add and remove rule after every button was turned on keeps the count
        // limits in force.
        checkAddRemoveButtonsIneteractable();

        float highest = findGraphPointWithHighestYValue();
        // The y axis grows by 10 over 5 seconds whenever the tallest bar comes within 10 of its
        // top, and a running tween on the graph's object blocks a second one.
        if (highest >= graph.yAxis.AxisMaxValue - 10 && !LeanTween.isTweening(graph.gameObject))
        {
            LeanTween.value(graph.gameObject, graph.yAxis.AxisMaxValue, graph.yAxis.AxisMaxValue + 10, 5f)
                .setOnUpdate((float yMax) =>
            {
                graph.yAxis.AxisMaxValue = yMax;
            });
        }
    }

    void setButtonsInteractable(bool isInteractable)
    {
        foreach (Button button in diceButtons)
        {
            button.interactable = isInteractable;
        }
    }

    /// <summary>
    /// Sums rolledValue over allDice, so dice no longer in the list don't count.
    /// </summary>
    int getTotalDiceValue()
    {
        int totalDiceValue = 0;

        foreach (Die die in allDice)
        {
            totalDiceValue += die.rolledValue;
        }
        return totalDiceValue;
    }

    /// <summary>
    /// Cancels all tweens and speeds time toward 25 and music pitch toward 1.5 over 5 s. It starts
    /// a roll each time the previous one has finished until the count runs out, then eases both
    /// back to 1.
    /// </summary>
    IEnumerator multiRoll(int timesToRoll)
    {
        LeanTween.cancelAll(true);
        tweenTimeScaleAndPitch(25f, 1.5f, 5f);

        while (timesToRoll > 0)
        {
            if (!_allRolling)
            {
                StartCoroutine(rollAllDice());
                timesToRoll--;
                timesToRollText.text = "Times to roll: " + timesToRoll;
            }

            // The counter drops when a roll starts, so the loop can end while the last roll is
            // still running and the slowdown begins during it.
            yield return new WaitForSeconds(0.01f);
        }

        timesToRollText.text = string.Empty;
        tweenTimeScaleAndPitch(1f, 1f, 5f);
    }

    /// <summary>
    /// Rolls again each time the previous roll is done, for as long as the button is held.
    /// _timesRolled counts rolls since the last Clear, and gsSpiggotCnt keeps its value from the
    /// start of this hold.
    /// </summary>
    IEnumerator holdAndRoll()
    {
        _holdAndRollIsRunning = true;
        gsSpiggotCnt = _timesRolled;
        _buttonHeldTimer = 0;

        // Stops all running tweens, including one still easing time back from an earlier hold.
        LeanTween.cancelAll(false);

        while (buttonHeld)
        {
            if (!_allRolling)
            {
                StartCoroutine(rollAllDice());
                _timesRolled++;
                timesToRollText.text = "Times Rolled: " + _timesRolled;
            }

            // _buttonHeldTimer starts at 0 with each hold, so every hold waits 0.1 s to speed up.
            _buttonHeldTimer += Time.deltaTime;

            // After 0.1 s of holding, time speeds up by 0.1 each pass and stops growing once it
            // reaches 99. The wait below is in scaled time, so passes come faster as the scale
            // rises.
            if (_buttonHeldTimer >= 0.1f && Time.timeScale < 99)
            {
                Time.timeScale += 0.1f;
            }

            yield return new WaitForSeconds(0.01f);
        }

        // The tweens run from 1 to 1, so on release time and pitch are held at 1, unless a tween
        // already runs on this object.
        tweenTimeScaleAndPitch(1f, 1f, 5f);
        _holdAndRollIsRunning = false;
    }

    /// <summary>
    /// Both tweens start from 1, not from the current values, and each update writes straight to
    /// Time.timeScale and the music source's pitch.
    /// </summary>
    void tweenTimeScaleAndPitch(float tScale, float pitch, float time)
    {
        // When this object already has a tween running, the call does nothing.
        if (!LeanTween.isTweening(gameObject))
        {
            LeanTween.value(gameObject, 1f, tScale, time)
                .setOnUpdate((float ts) =>
           {
               Time.timeScale = ts;
           });
            LeanTween.value(gameObject, 1f, pitch, time)
                .setOnUpdate((float p) =>
                {
                    _musicAudioSource.pitch = p;
                });
        }
    }

    /// <summary>
    /// Starts from 0, so an empty series, or one with no positive heights, gives 0.
    /// </summary>
    float findGraphPointWithHighestYValue()
    {
        float highestPoint = 0;

        foreach (Vector2 point in series.pointValues)
        {
            if (point.y > highestPoint)
            {
                highestPoint = point.y;
            }
        }

        return highestPoint;
    }

    /// <summary>
    /// The labels are read one frame after the groups changed. Unity lists an object's own
    /// RectTransform first, so index 1 is the first one below the label, and scaling it to zero
    /// hides that label.
    /// </summary>
    IEnumerator setLabels(int skipInterval)
    {
        yield return null;

        List<WMG_Node> xLabels = graph.getXAxisLabels();

        for (int i = 0; i < graph.groups.Count; i++)
        {
            // Example: skipInterval 2 shows labels 0, 3, 6 and so on.
            if (i % (skipInterval + 1) == 0)
            {
                xLabels[i].gameObject.GetComponentsInChildren<RectTransform>()[1].localScale = Vector3.one;
            }
            else
            {
                xLabels[i].gameObject.GetComponentsInChildren<RectTransform>()[1].localScale = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Logs the press and keeps the log timer so that the release can record how long the button
    /// was held.
    /// </summary>
    public void setButtonHeldTrue()
    {
        gsBtnPressStartTime = GameScribe.Sheet.getTimer();
        GameScribe.Sheet.jotDown(GScode.PRESS_BUTTON, gsWriter,
            "rollDice", ++gsRollCnt);
        buttonHeld = true;
    }

    public void setButtonHeldFalse()
    {
        // Logs the rolls made during this hold, the running total and the time held. For example,
        // 5 rolls before the hold and 12 after logs 7 and 12.
        int heldTime = GameScribe.Sheet.getTimer() - gsBtnPressStartTime;
        GameScribe.Sheet.jotDown(GScode.SPIGGOT_ACTION, gsWriter,
            "rollDice", _timesRolled - gsSpiggotCnt, _timesRolled, heldTime);
        buttonHeld = false;
    }
}
