/*
 * Plays three regression sims through the menu with seed 11 and compares what they show against a
 * fit computed here. Ols computes that fit from each point's graph values, and World turns a data
 * pair into the world position a drag must aim at. DragOntoBestFit uses both to lay the learner's
 * two handles on the fitted line. Private state such as _streak, _requiredR and _rejectedColor is
 * read through Builder.Get.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StatSims.Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 11: Line of Best Fit, Correlation Coefficient and Regression Line Live, played from the
// menu. The sims' r, slopes and intercepts are checked against least squares on their points.
public class RegressionTests
{
    /// <summary>
    /// Seed 11 fixes the generated points, so counts such as 50 and 53 below repeat.
    /// </summary>
    static Player Open(string simTag, int seed = 11) { return Sims.Open(simTag, seed); }

    /// <summary>A click, then a second for the sim's short waits and tweens.</summary>
    static void Press(Player p, string name) { p.Click(p.Find(name)); p.Seconds(1f); }
    static string Text(Player p, string name) { return p.Find<TextMeshProUGUI>(name).text; }
    /// <summary>
    /// Strips the trailing percent sign and parses with the invariant culture, so "99.5%" gives
    /// 99.5.
    /// </summary>
    static float Score(Player p) { return float.Parse(Text(p, "ScoreText").TrimEnd('%'), CultureInfo.InvariantCulture); }
    /// <summary>Data (x, y) on the scene's graph: axes 0..10, 5x5 world units from (-2.5, -2.5).</summary>
    static Vector3 World(double x, double y) { return new Vector3(-2.5f + (float)x / 2, -2.5f + (float)y / 2); }

    /// <summary>Least squares on the points' graph values: slope, intercept, r.</summary>
    static (double m, double b, double r) Ols(List<PlotPoint> points)
    {
        // Means come first. The slope is sxy/sxx, the intercept is the mean y less the slope times
        // the mean x, and r is sxy over sqrt(sxx*syy). When every x is equal, sxx is 0 and the
        // results come out infinite or NaN.
        double mx = points.Average(q => q.graphXValue), my = points.Average(q => q.graphYValue);
        double sxy = points.Sum(q => (q.graphXValue - mx) * (q.graphYValue - my));
        double sxx = points.Sum(q => Math.Pow(q.graphXValue - mx, 2)), syy = points.Sum(q => Math.Pow(q.graphYValue - my, 2));
        return (sxy / sxx, my - sxy / sxx * mx, sxy / Math.Sqrt(sxx * syy));
    }

    /// <summary>
    /// Rounds to two places with Math.Round's default to-even midpoints, so 0.946 gives 0.95.
    /// </summary>
    static double Round2(double v) { return Math.Round(v * 100) / 100; }

    /// <summary>Drags the two handles onto the least-squares line of the points, inside the graph.</summary>
    static void DragOntoBestFit(Player p, LBFScatterPlot lbf)
    {
        var (m, b, _) = Ols(lbf.plotPoints);
        // This is the x range where the fitted y stays within 0.5..9.5, cut to 0.5..9.5 in x. Min
        // and max put the two edge crossings in order for either sign of slope. With m = 1 and b =
        // 0 the range is 0.5 to 9.5.
        double lo = Math.Max(0.5, Math.Min((0.5 - b) / m, (9.5 - b) / m)), hi = Math.Min(9.5, Math.Max((0.5 - b) / m, (9.5 - b) / m));
        // The handles go at 20% and 80% of that range, so for m = 1 and b = 0 they land at x 2.3
        // and 7.7, apart and inside the graph.
        double x1 = lo + (hi - lo) * 0.2, x2 = lo + (hi - lo) * 0.8;
        p.Drag(p.Find("HandleA"), World(x1, b + m * x1));
        p.Drag(p.Find("HandleB"), World(x2, b + m * x2));
    }

    [Fact]
    public void LineOfBestFitScoresTheLearnersLineLevelsUpAfterThreeAndNextMakesNewPoints()
    {
        using (Player p = Open("stat_lineOfBestFit"))
        {
            LBFScatterPlot lbf = p.Find<LBFScatterPlot>("ScatterPlot");
            BestFitGraphLine bestFit = p.Find<BestFitGraphLine>("BestFitLine");
            // Each of three rounds needs 50 points whose |r| rounds to 0.95, and an intercept
            // inside the axes that the best-fit line reports. A handle line laid on the fit must
            // score at least 99.
            for (int round = 0; round < 3; round++)
            {
                if (round > 0) Press(p, "NextButton");
                var (m, b, r) = Ols(lbf.plotPoints);
                Assert.Equal(50, lbf.plotPoints.Count);
                Assert.Equal(0.95, Math.Abs(Round2(r)), 6);
                Assert.InRange(b, 0, 10);
                Assert.Equal(b, bestFit.RealYIntercept, 3);
                DragOntoBestFit(p, lbf);
                Press(p, "CheckButton");
                Assert.True(Score(p) >= 99, Text(p, "ScoreText"));
            }
            // Three such scores raise the level to 2 and lower the required r to 0.9.
            Assert.Equal("2", Text(p, "LevelText"));
            Assert.Equal(0.9f, (float)Builder.Get(lbf, "_requiredR"));

            Press(p, "NextButton");
            // Next clears the score to "--", and the new points' |r| rounds to 0.9.
            Assert.Equal("--", Text(p, "ScoreText"));
            Assert.Equal(0.9, Math.Abs(Round2(Ols(lbf.plotPoints).r)), 6);
            var (m2, b2, _) = Ols(lbf.plotPoints);
            // A line far off: crossing the best-fit one at a steep opposite angle, well above it.
            p.Drag(p.Find("HandleA"), World(1, m2 > 0 ? 9.5 : 0.5));
            // The handles are one unit apart across the full height, a slope of -9 when the fit
            // rises and +9 when it falls.
            p.Drag(p.Find("HandleB"), World(2, m2 > 0 ? 0.5 : 9.5));
            Press(p, "CheckButton");
            // Such a line scores under 50 and resets the streak to 0.
            Assert.True(Score(p) < 50, Text(p, "ScoreText"));
            Assert.Equal(0, (int)Builder.Get(lbf, "_streak"));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void CorrelationCoefficientAcceptsAGuessWithinTheThresholdAndRejectsOneOutside()
    {
        using (Player p = Open("stat_correlationCoefficient"))
        {
            CCScatterPlot cc = p.Find<CCScatterPlot>("ScatterPlot");
            // The points' rounded r equals _requiredR to 6 places, so the 53 points are built to
            // the requested r.
            double r = Round2(Ols(cc.plotPoints).r);
            Assert.Equal(53, cc.plotPoints.Count);
            Assert.Equal((float)Builder.Get(cc, "_requiredR"), (float)r, 6);
            Assert.Equal("Your answer must be within 0.2 of the actual R.", Text(p, "ThresholdText"));

            // The slider sits 0.1 nearer zero than r, inside the 0.2 threshold. The score then
            // shows r, the gap reads "0.1", and both the streak and its slider reach 1.
            p.Do("set:RSlider=" + (r > 0 ? r - 0.1 : r + 0.1).ToString(CultureInfo.InvariantCulture));
            Press(p, "CheckButton");
            Assert.Equal(((float)r).ToString(), Text(p, "ScoreText"));
            Assert.Equal("0.1", Text(p, "AnswerDifferenceText"));
            Assert.Equal(1, (int)Builder.Get(cc, "_streak"));
            Assert.Equal(1f, p.Find<Slider>("StreakSlider").value);

            Press(p, "NextButton");
            r = Round2(Ols(cc.plotPoints).r);
            // A gap of 0.5 is outside the threshold; it resets the streak and colours the points
            // with _rejectedColor, checked on the first one.
            p.Do("set:RSlider=" + (r > 0 ? r - 0.5 : r + 0.5).ToString(CultureInfo.InvariantCulture));
            Press(p, "CheckButton");
            Assert.Equal(((float)r).ToString(), Text(p, "ScoreText"));
            Assert.Equal("0.5", Text(p, "AnswerDifferenceText"));
            Assert.Equal(0, (int)Builder.Get(cc, "_streak"));
            Assert.Equal((Color)Builder.Get(cc, "_rejectedColor"), cc.plotPoints[0].image.color);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void RegressionLineLiveRedrawsTheLineAsAPointIsDraggedAndHighlightsOnlyItsRow()
    {
        using (Player p = Open("stat_regressionLineLive"))
        {
            RLLScatterPlot rll = p.Find<RLLScatterPlot>("ScatterPlot");
            BestFitGraphLine line = p.Find<BestFitGraphLine>("BestFitLine");
            p.Drag(p.Find("Point3"), new Vector3(1.5f, -1.5f));   // data (8, 2)
            // The row shows the dragged point's data values as whole numbers.
            Assert.Equal("8", Text(p, "Row3X"));
            Assert.Equal("2", Text(p, "Row3Y"));
            var (m, b, r) = Ols(rll.plotPoints);
            // The line's slope and intercept already follow the fit to 4 places, with no wait
            // after the drag.
            Assert.Equal(m, line.Slope, 4);
            Assert.Equal(b, line.RealYIntercept, 4);
            // Slope and intercept are each rounded to two places and printed as floats.
            Assert.Equal("WEIGHT = " + (float)Round2(m) + " * HEIGHT + " + (float)Round2(b), Text(p, "RegressionLineModelText"));
            Assert.Equal(((float)Round2(r)).ToString(), Text(p, "RText"));

            // Every point onto weight = 9 - 0.8 height: a perfect negative line.
            for (int i = 1; i <= 10; i++) p.Drag(p.Find("Point" + i), World(i - 0.5, 9 - 0.8 * (i - 0.5)));
            // For each i, x runs from 0.5 to 9.5 and y from 8.6 down to 1.4, all within the axes.
            Assert.Equal("WEIGHT = -0.8 * HEIGHT + 9", Text(p, "RegressionLineModelText"));
            // An exact line gives r = -1, printed "-1", along with the strong negative wording.
            Assert.Equal("-1", Text(p, "RText"));
            Assert.Equal("The model has a strong negative linear relationship.", Text(p, "RelationshipText"));

            // Clicking point 5 gives row 5's X cell and point 5's Highlight child the colour (1,
            // 0.85, 0.2). Every other cell stays grey 0.9 and every other highlight stays clear.
            Press(p, "Point5");
            for (int i = 1; i <= 10; i++)
            {
                Color want = i == 5 ? new Color(1f, 0.85f, 0.2f) : new Color(0.9f, 0.9f, 0.9f);
                Assert.Equal(want, p.Find<Image>("Row" + i + "XCell").color);
                Assert.Equal(i == 5 ? want : Color.clear, p.Find("Point" + i).transform.Find("Highlight").GetComponent<Image>().color);
            }
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void HandlesDraggedPastTheGraphsEdgesStayOnItsEdges()
    {
        using (Player p = Open("stat_lineOfBestFit"))
        {
            // Both drags end far outside the graph, and the handles clamp to data (0, 0) and (10,
            // 10).
            p.Drag(p.Find("HandleA"), new Vector3(-9, -9));
            p.Drag(p.Find("HandleB"), new Vector3(9, 9));
            DraggableGraphLine line = p.Find<DraggableGraphLine>("DraggableLine");
            PlotPoint a = p.Find<PlotPoint>("HandleA"), b = p.Find<PlotPoint>("HandleB");
            Assert.Equal((0f, 0f, 10f, 10f), (a.graphXValue, a.graphYValue, b.graphXValue, b.graphYValue));
            // Hence a slope of 1, an intercept of 0 and a 45 degree angle.
            Assert.Equal((1f, 0f, 45f), (line.Slope, line.RealYIntercept, line.Angle));
            // The draggable line runs from handle A through handle B; the best-fit line spans the plot's width.
            Vector3 End(RectTransform image) { return image.TransformPoint(new Vector3(image.sizeDelta.x, 0)); }
            // The line image starts at its position and ends at its local point (width, 0) mapped
            // to world space.
            Vector3 start = line.LineImage.rectTransform.position, end = End(line.LineImage.rectTransform);
            Assert.True(Vector3.Distance(start, a.transform.position) < 0.01f && end.x > b.transform.position.x);
            // A near-zero cross product between the line's direction and the vector to B means B
            // lies on the line.
            Assert.True(Vector3.Cross((end - start).normalized, b.transform.position - start).magnitude < 0.01f);   // B lies on the line
            RectTransform bestFit = p.Find<BestFitGraphLine>("BestFitLine").LineImage.rectTransform;
            // By World, data x 0 is world -2.5 and data x 10 is world 2.5, the graph's full width.
            Assert.Equal(-2.5, bestFit.position.x, 2);
            Assert.Equal(2.5, End(bestFit).x, 2);
            Press(p, "CheckButton");
            // Even with clamped handles the score stays within 0..100.
            Assert.InRange(Score(p), 0, 100);

            // Handle A right of handle B: the line runs from B through A.
            p.Drag(p.Find("HandleA"), World(8, 2));
            p.Drag(p.Find("HandleB"), World(2, 8));
            start = line.LineImage.rectTransform.position;
            end = End(line.LineImage.rectTransform);
            Assert.True(Vector3.Distance(start, b.transform.position) < 0.01f && end.x > a.transform.position.x);
            Assert.True(Vector3.Cross((end - start).normalized, a.transform.position - start).magnitude < 0.01f);

            // Both past the left edge: one above the other at x = 0, the score is still a number.
            Press(p, "NextButton");
            // By World's mapping, world y 0 and 2 are data y 5 and 9, so the handles clamp to (0,
            // 5) and (0, 9): a vertical line with no finite slope.
            p.Drag(p.Find("HandleA"), new Vector3(-9, 0));
            p.Drag(p.Find("HandleB"), new Vector3(-9, 2));
            Press(p, "CheckButton");
            Assert.InRange(Score(p), 0, 100);
        }
    }
}
