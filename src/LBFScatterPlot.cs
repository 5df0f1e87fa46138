/*
 * Scores how closely a line the learner drags matches a scatter plot's best-fit line, and tracks a
 * streak and a level. compareLines scores the intercept and the slope at up to 50 points each and
 * shows the rounded total and the best-fit line. It plays the accepted or rejected sound, animates
 * the streak slider and, after 0.1 s, switches the button to the next problem. Three accepted
 * lines in a row start a level-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LBFScatterPlot : ScatterPlot
{

    [SerializeField]
    private DraggableGraphLine _draggableGraphLine;
    [SerializeField]
    private Slider _streakSlider;



    public void compareLines()
    {
        StartCoroutine(compareLinesCoroutine());
    }

    IEnumerator compareLinesCoroutine()
    {
        float yInterceptScore = compareLineYIntercepts();
        float slopeScore = compareLineSlopes();
        float totalScore = yInterceptScore + slopeScore;
        float finalScore = Mathf.Round(totalScore);

        _scoreText.text = finalScore.ToString() + "%";

        _bestFitGraphLine.showLine();

        // 80 or more counts as accepted; anything lower resets the streak to zero.
        if (finalScore >= 80)
        {
            _audioSource.PlayOneShot(_acceptedLineSFX);
            _scoreText.color = _acceptedColor;
            _streak++;
        }
        else
        {
            _audioSource.PlayOneShot(_rejectedLineSFX);
            _scoreText.color = _rejectedColor;
            _streak = 0;
        }

        LeanTween.value(_streakSlider.gameObject, _streakSlider.value, _streak, .2f).setOnUpdate((float _s) => {
            _streakSlider.value = _s;
        });

        if (_streak >= 3)
        {
            // Reduces _requiredR by 0.05 and rounds to two places. Both 0.70 and -0.70 become
            // 0.65, since Abs drops the sign.
            _requiredR = Mathf.Round((Mathf.Abs(_requiredR) - .05f) * 100f) / 100f;
            StartCoroutine(levelUpCoroutine());
        }

        yield return new WaitForSeconds(.1f);
        setButtonToNextProblemMode();
    }

    IEnumerator levelUpCoroutine()
    {
        yield return new WaitForSeconds(.5f);

        // This runs 0.5 s after the check, so the streak is reset to zero only then.
        _level++;
        _streak = 0;

        _audioSource.PlayOneShot(_levelUpSFX);

        
        _levelText.text = _level.ToString();
        LeanTween.scale(_levelText.rectTransform, _levelText.rectTransform.localScale * 1.4f, .2f).setLoopPingPong(2);

        LeanTween.value(_streakSlider.gameObject, _streakSlider.value, 0f, .2f).setOnUpdate((float _s) => {
            _streakSlider.value = _s;
        });

    }



    private float compareLineYIntercepts()
    {
        float yInterceptDistance = Mathf.Abs(_bestFitGraphLine.RealYIntercept - _draggableGraphLine.RealYIntercept);

        // Remap is given end points 5 -> 0 and 0 -> 50, so equal intercepts score 50; a result
        // below zero is raised to 0.
        float score = ExtensionMethods.Remap(yInterceptDistance, 5, 0, 0, 50);
        if (score < 0)
            score = 0;

        return score;
    }
    private float compareLineSlopes()
    {
        float lineAngleDistance = Mathf.Abs(_bestFitGraphLine.Angle - _draggableGraphLine.Angle);
        float score;
        // Angle differences over 90 score 0; from 90 down to 0 the score runs from 0 to 50.
        if (lineAngleDistance > 90)
            score = 0;
        else
            score = ExtensionMethods.Remap(lineAngleDistance, 90, 0, 0, 50);

        return score;
    }

    public override void resetButtonsAndScore()
    {
        base.resetButtonsAndScore();

        _bestFitGraphLine.hideLine();
        _draggableGraphLine.resetDraggablePoints();
        clearScatterPlot();
    }
}
