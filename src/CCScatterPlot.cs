/*
 * Runs a guess-the-correlation exercise. makePoints picks a two-decimal target R and builds points
 * whose rounded R matches it. checkR scores the slider's guess against a tolerance and tracks a
 * streak. Three hits in a row trigger a level-up that narrows the tolerance by 0.01.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using BradaLor;
using TMPro;

public class CCScatterPlot : ScatterPlot
{
    [SerializeField] UnityEngine.UI.Slider _rSlider;
    [SerializeField] private float _answerDifference;
    /// <summary>
    /// Allowed gap between the rounded guess and the rounded R; each level-up lowers it by 0.01.
    /// </summary>
    [SerializeField] private float _requiredDifferenceThreshold = 0.2f;
    [SerializeField] private TextMeshProUGUI _requiredDifferenceThresholdText;
    [SerializeField] private TextMeshProUGUI _answerDifferenceText;
    [SerializeField] private Slider _streakSlider;

    public override void Start()
    {
        base.Start();
        setRequiredDifferenceText();
    }

    // Make points
    public override void makePoints(int totalNumPoints)
    {
        // Resets the slider and empties the plot before any new points are added.
        resetButtonsAndScore();
        for (int i = 0; i < 3; i++)
        {
            makePoint(UnityEngine.Random.Range(_dataMinRange, _dataMaxRange), UnityEngine.Random.Range(_dataMinRange, _dataMaxRange));
        }

        // Random value in [-1, 1] rounded to two decimals, e.g. 0.734 → 73.4 → 73 → 0.73; the sign
        // flip keeps it in range.
        _requiredR = Mathf.Round(UnityEngine.Random.Range(-1.00f, 1.00f) * 100f) / 100f;
        if (UnityEngine.Random.value < 0.5f)
        {
            _requiredR *= -1;
        }
        doInitialCalculations();
        _bestFitGraphLine.setLinePointsAndDrawLine();
        float roundedR = Mathf.Round(getR() * 100f) / 100f;
        // Each pass moves all three seed points, recalculates, and redraws the line before R is
        // re-rounded. Both sides use the same rounding, so two-decimal values are compared.
        for (; _requiredR != roundedR; roundedR = Mathf.Round(getR() * 100f) / 100f)
        {
            for (int i = 0; i < plotPoints.Count; i++)
            {
                plotPoints[i].changePosition();
            }
            doInitialCalculations();
            _bestFitGraphLine.setLinePointsAndDrawLine();

        }

        // Adds 50 points one at a time, moving only the newest until R matches again, so earlier
        // points keep their places. In total this method makes 53 points.
        for (int i = 0; i < 50; i++)
        {
            PlotPoint newPoint = makePoint(UnityEngine.Random.Range(_dataMinRange, _dataMaxRange), UnityEngine.Random.Range(_dataMinRange, _dataMaxRange));
            doInitialCalculations();
            _bestFitGraphLine.setLinePointsAndDrawLine();
            roundedR = Mathf.Round(getR() * 100f) / 100f;
            for (; _requiredR != roundedR; roundedR = Mathf.Round(getR() * 100f) / 100f)
            {
                newPoint.changePosition();
                doInitialCalculations();
                _bestFitGraphLine.setLinePointsAndDrawLine();
            }
        }

        StartCoroutine(showAllPointsCoroutine());
    }

    public void checkR()
    {
        StartCoroutine(checkRCoroutine());
    }

    IEnumerator checkRCoroutine()
    {
        // Example: a guess of 0.46 against an R of 0.52 differs by 0.06, which is accepted at the
        // default 0.2; a miss resets the streak.
        float roundedUserR = Mathf.Round(_rSlider.value * 100f) / 100f;
        float roundedGraphR = Mathf.Round(_r * 100f) / 100f;
        _answerDifference = Mathf.Abs(roundedGraphR - roundedUserR);
        if (_answerDifference <= _requiredDifferenceThreshold)
        {
            setPlotPointsAccepted();
            _audioSource.PlayOneShot(_acceptedLineSFX);
            _scoreText.color = _acceptedColor;
            _streak += 1;
        }
        else
        {
            setPlotPointsRejected();
            _audioSource.PlayOneShot(_rejectedLineSFX);
            _scoreText.color = _rejectedColor;
            _streak = 0;
        }
        _answerDifferenceText.text = (Mathf.Round(_answerDifference * 100f) / 100f).ToString();
        // Animates the streak bar to the new value over 0.2 seconds.
        LeanTween.value(_streakSlider.gameObject, _streakSlider.value, _streak, 0.2f).setOnUpdate((float _s) => { _streakSlider.value = _s; });

        if (_streak >= 3)
        {
            StartCoroutine(levelUpCoroutine());
        }
        _scoreText.text = roundedGraphR.ToString();
        // Stays locked until resetButtonsAndScore re-enables it.
        _rSlider.interactable = false;

        // To prevent the user from immediately moving on to the next q, this waits a sec.
        yield return new WaitForSeconds(0.1f);

        setButtonToNextProblemMode();
    }


    IEnumerator levelUpCoroutine()
    {
        // The streak is cleared only after this delay, so the bar first shows the full streak.
        yield return new WaitForSeconds(0.5f);
        _streak = 0;
        _audioSource.PlayOneShot(_levelUpSFX);
        LeanTween.scale(_requiredDifferenceThresholdText.rectTransform, _requiredDifferenceThresholdText.rectTransform.localScale * 1.4f, 0.2f).setLoopPingPong(2);
        LeanTween.value(_streakSlider.gameObject, _streakSlider.value, 0, 0.2f).setOnUpdate((float _s) => { _streakSlider.value = _s; });
        // The tolerance and level change only while the tolerance is above 0.01, e.g. 0.2 becomes
        // 0.19.
        if (_requiredDifferenceThreshold > 0.01f)
        {
            _requiredDifferenceThreshold -= 0.01f;
            _level += 1;
            setRequiredDifferenceText();
        }
    }

    public override void resetButtonsAndScore()
    {
        base.resetButtonsAndScore();
        _rSlider.interactable = true;
        setPlotPointsNeutral();
        clearScatterPlot();
        // Tweens the guess slider back to zero and blanks the difference readout.
        LeanTween.value(_rSlider.gameObject, _rSlider.value, 0, 0.2f).setOnUpdate((float _v) => { _rSlider.value = _v; });
        _answerDifferenceText.text = "--";
    }

    void setPlotPointsAccepted()
    {
        for (int i = 0; i < plotPoints.Count; i++)
        {
            plotPoints[i].image.color = _acceptedColor;
            plotPoints[i].deployParticles();
        }
    }

    void setPlotPointsNeutral()
    {
        for (int i = 0; i < plotPoints.Count; i++)
        {
            plotPoints[i].image.color = _plotPointsNeutralColor;
        }
    }

    void setPlotPointsRejected()
    {
        for (int i = 0; i < plotPoints.Count; i++)
        {
            plotPoints[i].image.color = _rejectedColor;
        }
    }

    /// <summary>
    /// Refreshes the tolerance sentence and the level number; called from Start and after each
    /// level-up.
    /// </summary>
    void setRequiredDifferenceText()
    {
        _requiredDifferenceThresholdText.text = "Your answer must be within " + _requiredDifferenceThreshold.ToString() + " of the actual R.";
        _levelText.text = _level.ToString();
    }
}
