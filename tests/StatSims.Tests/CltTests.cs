/*
 * Drives the Central Limit Theorem and Histogram Explorer sims through a Player: clicking, setting
 * the slider, moving and pressing the pointer over the draw panel, and advancing frames or
 * seconds. Each test then checks that the chart series, the text labels and the logged records
 * agree with one another. The helpers at the top read a series' points (x is the bar, y its
 * count), recompute the weighted mean and format it as the labels show it. Every test opens its
 * own player in a using block, so nothing carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StatSims.Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 6: the Central Limit Theorem and the Histogram Explorer, played from the menu.
public class CltTests
{
    /// <summary>
    /// No test passes a seed, so every test runs with seed 6.
    /// </summary>
    static Player Open(string simTag, int seed = 6) { return Sims.Open(simTag, seed); }

    static Vector2[] Points(Player p, string series) { return p.Find<WMG_Series>(series).pointValues.ToArray(); }
    static string Text(Player p, string name) { return p.Find<TextMeshProUGUI>(name).text; }
    /// <summary>
    /// Weighted mean of bar positions, Σx·y / Σy; bars 3 and 12 holding 10 and 20 give (30 + 240) /
    /// 30 = 9, as at the drawn-population test. If every count is zero it gives 0/0, which is NaN.
    /// </summary>
    static float Mean(Vector2[] v) { return v.Sum(q => q.x * q.y) / v.Sum(q => q.y); }
    /// <summary>
    /// Keeps two decimals before formatting: 26/7 ≈ 3.7143 → Round(371.43) = 371 → "MEAN: 3.71".
    /// The float is formatted with the current culture.
    /// </summary>
    static string MeanText(float mean) { return "MEAN: " + (Mathf.Round(mean * 100) / 100).ToString(); }
    /// <summary>
    /// The comma after the code stops a prefix match, so code 500 would not pick up records of
    /// 5001.
    /// </summary>
    static IEnumerable<string> Records(Player p, int code) { return p.Services.Records.Where(r => r.Contains("\"code\":" + code + ",")); }

    /// <summary>Clicks and lets the short tweens run (the player's Do waits 3 s).</summary>
    static void Click(Player p, string name, float seconds = 0.5f) { p.Click(p.Find(name)); p.Seconds(seconds); }
    /// <summary>
    /// The value goes in as a string; the two frames let the release take effect, which clears the
    /// samples (see the reset test).
    /// </summary>
    static void SetSampleSize(Player p, int n) { p.SetValue(p.Find("SampleSizeSlider"), n.ToString()); p.Frames(2); }

    /// <summary>Takes one sample at normal speed and lets its animation play out (about 6 s).</summary>
    static void TakeOne(Player p) { Click(p, "TakeSampleButton", 6.5f); }

    /// <summary>
    /// Casts the value that Builder.Get returns for "_cltSampleGroup" on the SampleGroups taker;
    /// the tests read the just-taken sample's series from it.
    /// </summary>
    static CLTSampleGroup LastGroup(Player p) { return (CLTSampleGroup)Builder.Get(p.Find<CLTSampleTaker>("SampleGroups"), "_cltSampleGroup"); }

    /// <summary>Presses the pointer over each (bar, height) of the draw panel in turn, then releases it.</summary>
    static void Draw(Player p, params (int bar, int height)[] strokes)
    {
        var panel = (RectTransform)p.Find("DrawPanel").transform;
        WMG_Axis_Graph graph = panel.parent.GetComponent<WMG_Axis_Graph>();
        foreach (var (bar, height) in strokes)
        {
            // Bar b lands (b − 0.5) / AxisMaxValue of half the panel's width right of its pivot,
            // and the height likewise upward. With 16 bars, bar 17 gives 16.5/16 of the half
            // width, past the last bar, so it is the stroke the tests call released off the panel.
            p.PointAt(panel.TransformPoint(new Vector3((bar - 0.5f) / graph.xAxis.AxisMaxValue * panel.rect.width / 2,
                                                       (height - 0.5f) / graph.yAxis.AxisMaxValue * panel.rect.height / 2)));
            // The button stays down across all strokes and is released once at the end, so one
            // Draw call is one stroke and one 5004 record.
            Input.PressMouseButton(0);
            p.Frames(2);
        }
        Input.ReleaseMouseButton(0);
        p.Frames(2);
    }

    [Fact]
    public void EachPopulationHasItsShapeAndTheMeanIsItsWeightedMean()
    {
        using (Player p = Open("stat_centralLimitTheorem"))
        {
            // normal at start: 250 gaussian draws binned into bars 1..16
            Vector2[] normal = Points(p, "PopulationSeries");
            Assert.Equal(Enumerable.Range(1, 16).Select(i => (float)i), normal.Select(v => v.x));
            Assert.Equal(250, normal.Sum(v => v.y));
            Assert.Equal(MeanText(Mean(normal)), Text(p, "PopulationMeanText"));

            Click(p, "ExponentialToggle");
            Vector2[] exp = Points(p, "PopulationSeries");
            Assert.InRange(exp[0].y / 1.2f, 1, 3);
            // Precision 3 compares both values rounded to three decimals; each bar must be 1.2
            // times the one before.
            for (int i = 1; i < 16; i++) Assert.Equal(exp[0].y * Math.Pow(1.2, i), exp[i].y, 3);
            Assert.Equal(MeanText(Mean(exp)), Text(p, "PopulationMeanText"));
            Assert.Equal(40, p.Find<WMG_Axis_Graph>("PopulationGraph").yAxis.AxisMaxValue);   // top bar 16.7..50 -> next ten

            Click(p, "RandomToggle");
            Vector2[] random = Points(p, "PopulationSeries");
            Assert.All(random, v => Assert.InRange(v.y, 3, 56));          // weights 1..9 of 400, sum of weights 16..144
            // 400 ± 8 allows half a unit for each of the 16 bars.
            Assert.InRange(random.Sum(v => v.y), 392, 408);
            Assert.Equal(MeanText(Mean(random)), Text(p, "PopulationMeanText"));

            Click(p, "NormalToggle");                                   // the next of the three histograms
            Vector2[] normal2 = Points(p, "PopulationSeries");
            Assert.Equal(250, normal2.Sum(v => v.y));
            Assert.NotEqual(normal.Select(v => v.y), normal2.Select(v => v.y));
            Assert.Equal(new[] { "exponential", "random", "normal" },
                Records(p, 4004).Select(r => r.Split("\"values\":[\"")[1].Split('"')[0]));   // the start-up load is not logged
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void OneSampleHoldsNDrawsItsMeanAndOneCountAtThatMeansBar()
    {
        using (Player p = Open("stat_centralLimitTheorem"))
        {
            SetSampleSize(p, 5);
            Vector2[] population = Points(p, "PopulationSeries");
            TakeOne(p);

            CLTSampleGroup group = LastGroup(p);
            Vector2[] sample = group.sampleSeries.pointValues.ToArray();
            Assert.Equal(5, sample.Sum(v => v.y));
            // Bars are numbered from 1, so bar x is at index x − 1; every bar the sample drew from
            // must be non-empty in the population.
            Assert.All(sample.Where(v => v.y > 0), v => Assert.True(population[(int)v.x - 1].y > 0));
            float mean = Mean(sample);
            Assert.Equal(MeanText(mean), group.sampleMeanLineManager.GetComponentInChildren<TextMeshProUGUI>().text);
            // With a single sample, the mean of the means is that sample's mean, to four decimals.
            Assert.Equal(mean, Points(p, "SampleMeansMeanSeries")[0].x, 4);

            // one count, on the bar labelled with the mean rounded to a half
            Vector2[] means = Points(p, "SampleMeansSeries");
            int bar = Array.FindIndex(means, v => v.y == 1);
            Assert.Equal(1, means.Sum(v => v.y));
            string label = p.Find<WMG_Axis_Graph>("SampleMeansGraph").groups.ToList()[bar];
            // Rounds to the nearest half: a mean of 7.3 → 14.6 → 15 → "7.5"; a whole value formats
            // without decimals, as "7".
            Assert.Equal((Mathf.Round(mean / 0.5f) * 0.5f).ToString(), label);
            // The count label is zero-padded to four digits.
            Assert.Equal("0001", Text(p, "SampleCountText"));
            Assert.Equal(MeanText(mean), Text(p, "SampleMeansMeanText"));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void PressingTheLockedSampleSizeSliderShowsNoPopup()
    {
        using (Player p = Open("stat_centralLimitTheorem"))
        {
            // Only 0.2 s pass, so the sample is still playing when the slider is pressed.
            Click(p, "TakeSampleButton", 0.2f);                // the slider locks while the sample plays
            Assert.False(p.Find<Slider>("SampleSizeSlider").interactable);
            p.Down(p.Find("SampleSizeSlider"));
            p.Up(p.Find("SampleSizeSlider"));
            Assert.Equal(0f, p.Find<CanvasGroup>("SliderPopup").alpha);   // the hidden popup doesn't flash
        }
    }

    [Fact]
    public void HoldingTakeSampleSpeedsUpAndTheMeanOfMeansNearsThePopulationMean()
    {
        using (Player p = Open("stat_centralLimitTheorem"))
        {
            float mu = Mean(Points(p, "PopulationSeries"));
            p.Down(p.Find("TakeSampleButton"));
            float fastest = 0;
            // Holds for 240 frames and keeps the highest time scale seen; the scale must be back
            // to 1 after release.
            for (int i = 0; i < 240; i++) { p.Frames(1); fastest = Math.Max(fastest, Time.timeScale); }
            p.Up(p.Find("TakeSampleButton"));
            p.Frames(2);

            Assert.True(fastest > 25, "time scale " + fastest);
            Assert.Equal(1, Time.timeScale);
            int count = int.Parse(Text(p, "SampleCountText"));
            Assert.True(count > 100, "samples " + count);                  // ten a frame past 25x
            // Every sample adds exactly one count to the means histogram.
            Assert.Equal(count, Points(p, "SampleMeansSeries").Sum(v => v.y));
            float meanOfMeans = p.Find<SampleMeansMeanLineManager>("SampleMeansMeanLineManager").getGraphMean();
            // The mean of the means must be within 0.25 of the population mean.
            Assert.InRange(meanOfMeans, mu - 0.25f, mu + 0.25f);
            Assert.Equal(MeanText(meanOfMeans), Text(p, "SampleMeansMeanText"));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void ADrawnPopulationIsLoggedOnReleaseAndSampledFrom()
    {
        using (Player p = Open("stat_centralLimitTheorem"))
        {
            Click(p, "ClearButton");
            Click(p, "DrawToggle");
            Draw(p, (3, 10), (12, 20));

            Vector2[] drawn = Points(p, "PopulationSeries");
            Assert.Equal(new float[] { 0, 0, 10, 0, 0, 0, 0, 0, 0, 0, 0, 20, 0, 0, 0, 0 }, drawn.Select(v => v.y));
            string zeros = string.Join(", ", Enumerable.Repeat("0", 16));
            // The record holds "histogram", the heights before the stroke (all 16 zero after
            // Clear), the heights after, and a final 2, each list joined with ", ".
            Assert.Contains(Records(p, 5004), r => r.Contains("[\"histogram\",\"" + zeros + "\",\"" + string.Join(", ", drawn.Select(v => v.y)) + "\",2]"));
            Draw(p, (12, 20), (17, 20));                                  // a stroke released off the panel is logged too
            Assert.Equal(2, Records(p, 5004).Count());

            TakeOne(p);
            Vector2[] sample = LastGroup(p).sampleSeries.pointValues.ToArray();
            // No sample size is set here, so 10 is the slider's starting size; every draw must
            // fall on bar 3 or 12, at indices 2 and 11.
            Assert.Equal(10, sample.Sum(v => v.y));
            Assert.Equal(10, sample[2].y + sample[11].y);
            Assert.Equal("MEAN: 9", Text(p, "PopulationMeanText"));        // (3*10 + 12*20) / 30
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void HoveringOverThePopulationChartKeepsTheSamples()
    {
        using (Player p = Open("stat_centralLimitTheorem"))
        {
            TakeOne(p);
            var panel = (RectTransform)p.Find("DrawPanel").transform;
            // A quarter of the width and height from the pivot is over the bars; the button stays
            // up, so nothing is drawn and the count stays at one.
            p.PointAt(panel.TransformPoint(new Vector3(panel.rect.width / 4, panel.rect.height / 4)));   // over the bars, button up
            p.Seconds(1f);
            Assert.Equal("0001", Text(p, "SampleCountText"));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void ClearAndSliderReleaseResetTheSamplesSaveAndTheGallery()
    {
        using (Player p = Open("stat_centralLimitTheorem"))
        {
            TakeOne(p);
            SetSampleSize(p, 8);                                // release clears the samples
            Assert.Equal("0000", Text(p, "SampleCountText"));
            Assert.All(Points(p, "SampleMeansSeries"), v => Assert.Equal(0, v.y));
            Assert.Equal("MEAN: --", Text(p, "SampleMeansMeanText"));
            Assert.DoesNotContain(p.Find<CLTSampleTaker>("SampleGroups").sampleGroupsList, g => g.activeSelf);

            TakeOne(p);
            Assert.Equal("0001", Text(p, "SampleCountText"));
            Assert.Contains("[\"takeSample\",1,1,", Records(p, 5001).Last());      // this press's sample, of the one since the clear
            Click(p, "ClearButton");                                      // ... and the population
            Assert.Equal("0000", Text(p, "SampleCountText"));
            Assert.All(Points(p, "PopulationSeries"), v => Assert.Equal(0, v.y));
            Assert.Equal("MEAN: --", Text(p, "PopulationMeanText"));
            // After Clear the empty population disables Take Sample, and Clear is logged once
            // under 4003.
            Assert.False(p.Find<Button>("TakeSampleButton").interactable);
            Assert.Single(Records(p, 4003));

            Click(p, "RandomToggle");
            Click(p, "SaveButton");
            // Saving shows the chosen population's sprite on the now fully opaque gallery button.
            Assert.Same(p.Find<Image>("RandomToggle").sprite, p.Find<Image>("GalleryButton").sprite);
            Assert.Equal(1, p.Find<CanvasGroup>("GalleryButton").alpha);

            Transform gallery = p.Find("Gallery").transform;
            float down = gallery.position.y;
            Click(p, "GalleryButton", 1.5f);
            // The first click raises the gallery by Screen.height / 6 × 0.025 (a 1080-pixel screen
            // gives 180 × 0.025 = 4.5); the second brings it back down.
            Assert.Equal(down + Screen.height / 6f * 0.025f, gallery.position.y, 3);
            Click(p, "GalleryButton", 1.5f);
            Assert.Equal(down, gallery.position.y, 3);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void TakeSampleWithNoPopulationDoesNothing()
    {
        using (Player p = Open("stat_centralLimitTheorem"))
        {
            Click(p, "ClearButton");
            TakeOne(p);
            Assert.Equal("0000", Text(p, "SampleCountText"));
            Assert.All(Points(p, "SampleMeansSeries"), v => Assert.Equal(0, v.y));
            Assert.DoesNotContain(p.Find<CLTSampleTaker>("SampleGroups").sampleGroupsList, g => g.activeSelf);
            Assert.Empty(Records(p, 5001));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void DrawnHistogramBarsHoldAsManyFishAndNAndTheMeanFollow()
    {
        using (Player p = Open("stat_histogramExplorer"))
        {
            p.Do("click:NextTooltipButton");                               // the first visit's tooltips: Next shows the second panel
            Assert.Equal((true, 1f), (p.Find("Tooltip2").activeSelf, p.Find<CanvasGroup>("Tooltip2").alpha));
            Draw(p, (2, 3), (5, 4));
            p.Seconds(1);

            // Bars 2 and 5 at heights 3 and 4 hold that many fish, 7 in all, with mean 26/7, shown
            // as "MEAN: 3.71".
            Assert.Equal(new float[] { 0, 3, 0, 0, 4, 0, 0, 0, 0, 0 }, Points(p, "HistogramSeries").Select(v => v.y));
            NDFishTank tank = p.Find<NDFishTank>("FishTank");
            Assert.Equal(new[] { 0, 3, 0, 0, 4, 0, 0, 0, 0, 0 }, tank.fishList.Select(l => l.Count));
            Assert.Equal(7, tank.fishPool.Count(f => f.activeSelf));
            Assert.Equal("n = 7", Text(p, "NSizeText"));
            Assert.Equal(MeanText((2 * 3 + 5 * 4) / 7f), Text(p, "MeanText"));
            Assert.Single(Records(p, 5004));

            Draw(p, (5, 1), (11, 1));                                      // lower a bar: its extra fish go; released off the panel
            p.Seconds(1);
            // Bar 5 drops from 4 to 1 and bar 2 keeps 3, leaving 4 fish; bar 11 lies past the 10
            // bars, yet the release is still logged as a second 5004 record.
            Assert.Equal(4, tank.fishPool.Count(f => f.activeSelf));
            Assert.Equal("n = 4", Text(p, "NSizeText"));
            Assert.Equal(2, Records(p, 5004).Count());
            Assert.Empty(p.Errors);
        }
    }
}
