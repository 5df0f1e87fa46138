/*
 * Extends ScatterPlot for a weight-against-height regression view. makePoints shows and
 * repositions every plot point, gives _requiredR a random sign and redraws the best-fit line. It
 * then refreshes two read-outs: the line equation and a worded description of r, both rounded to
 * two decimals.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class RLLScatterPlot : ScatterPlot
{
    [SerializeField] private TextMeshProUGUI _rText;
    [SerializeField] private TextMeshProUGUI _relationshipText;
    [SerializeField] private TextMeshProUGUI _regressionLineModelText;

    public override void Start()
    {
        base.Start();
    }

    public override void makePoints(int totalNumPoints)
    {
        for (int i = 0; i < plotPoints.Count; i++)
        {
            plotPoints[i].gameObject.SetActive(true);
            plotPoints[i].changePosition();
            plotPoints[i].updatePositionText();
        }

        // Multiplying by -1 changes the stored field itself, so the sign carries over between
        // calls and each call flips it with probability one half.
        if (Random.value < 0.5f)
        {
            _requiredR *= -1;
        }

        doInitialCalculations();
        _bestFitGraphLine.setLinePointsAndDrawLine();
        // Rounds r to two decimals: 0.7349 * 100 = 73.49 rounds to 73, giving 0.73.
        _roundedR = Mathf.Round(getR() * 100f) / 100f;
        updateDisplayNumbers();
    }

    public override void resetButtonsAndScore()
    {
        for (int i = 0; i < plotPoints.Count; i++)
        {
            plotPoints[i].gameObject.SetActive(false);
        }
    }

    #region Model Building

    public void updateDisplayNumbers()
    {
        updateRegressionLineModelText();
        updateRText();
    }

    private void updateRegressionLineModelText()
    {
        float M = Mathf.Round(_bestFitGraphLine.Slope * 100f) / 100f;
        float B = Mathf.Round(_bestFitGraphLine.RealYIntercept * 100f) / 100f;
        // With slope 1.234 and intercept -5.5 this reads 'WEIGHT = 1.23 * HEIGHT + -5.5', because
        // the intercept is concatenated after the plus sign with its own sign.
        _regressionLineModelText.text = "WEIGHT = " + M + " * HEIGHT + " + B;
    }

    private void updateRText()
    {
        _roundedR = Mathf.Round(getR() * 100f) / 100f;
        string desc = "moderate";
        float rAbsVal = Mathf.Abs(_roundedR);

        // Bands on the rounded magnitude are below 0.3 negligible, 0.3 up to 0.5 weak, 0.5 up to
        // 0.7 moderate, and 0.7 or more strong, so r = -0.72 gives 'a strong negative'.
        if (rAbsVal >= 0.3f && rAbsVal < 0.5f)
        {
            desc = "a weak";
        }
        else if (rAbsVal >= 0.5f && rAbsVal < 0.7f)
        {
            desc = "a moderate";
        }
        else if (rAbsVal >= 0.7f)
        {
            desc = "a strong";
        }
        else if(rAbsVal < 0.3f)
        {
            desc = " a negligible ";
        }

        string posOrNeg = "positive";

        // A rounded r of exactly 0 matches neither branch and keeps the 'positive' default.
        if (_roundedR > 0)
        {
            posOrNeg = "positive";
        }
        else if (_roundedR < 0)
        {
            posOrNeg = "negative";
        }

        string relationshipDescription = "The model has " + desc + " " + posOrNeg + " linear relationship.";

        _relationshipText.text = relationshipDescription; 
        _rText.text = _roundedR.ToString();
    }

    #endregion
}
