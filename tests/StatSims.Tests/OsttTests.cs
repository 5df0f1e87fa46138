/*
 * Plays the one-sample t test and the confidence-interval sims from the menu and recomputes their
 * statistics from the items each sample bin holds. Those statistics are the mean, the sample SD
 * with n − 1, t = (x̄ − μ0)/(s/√n), the Student t density, p-values from MathX.Student and
 * intervals x̄ ± z*·s/√n. The helpers advance simulated seconds so items land and tweens finish
 * before state is read. TakeSample finds the new bin by comparing the active bins before and
 * after, and Analysed clicks that bin, which makes it the bin under test.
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

// Issue 10: One Sample T Test and Confidence Intervals, played from the menu. Means, SDs, t, p,
// z* and intervals are recomputed here from the items the code put in each bin.
public class OsttTests
{
    /// <summary>
    /// Seed 3 unless a test passes another, as the interval tests do with 4.
    /// </summary>
    static Player Open(string simTag, int seed = 3) { return Sims.Open(simTag, seed); }

    static string Text(Player p, string name) { return p.Find<TextMeshProUGUI>(name).text; }
    /// <summary>
    /// A t-test item carries OSTTDataItem and an interval item CIDataItem. The null-conditional
    /// falls through to the second for interval items.
    /// </summary>
    static float[] Sizes(List<GameObject> items) { return items.Select(i => i.GetComponent<OSTTDataItem>()?.size ?? i.GetComponent<CIDataItem>().size).ToArray(); }
    static double Mean(float[] x) { return x.Average(v => (double)v); }
    /// <summary>
    /// Sample SD with n − 1 in the divisor. A single item gives 0/0, which is NaN.
    /// </summary>
    static double Sd(float[] x) { double m = Mean(x); return Math.Sqrt(x.Sum(v => (v - m) * (v - m)) / (x.Length - 1)); }

    static OSTTSampleBin[] ActiveBins(Player p)
    {
        // Only active bins count, since unused bins in sampleBinsList sit inactive.
        return p.Find<OSTTSamplesGroup>("SamplesGroup").sampleBinsList.Where(b => b.activeSelf).Select(b => b.GetComponent<OSTTSampleBin>()).ToArray();
    }

    /// <summary>Takes a sample of n and waits for the items to fly in (0.2 s each).</summary>
    static OSTTSampleBin TakeSample(Player p, int n)
    {
        // The snapshot lets the new bin be found as the one active bin not there before. Single
        // throws if none or several appeared.
        var before = ActiveBins(p);
        p.SetValue(p.Find("SampleSizeSlider"), n.ToString());
        p.Click(p.Find("TakeSampleButton"));
        // Allows 1.2 s plus 0.25 s per item, a margin over the 0.2 s flight. For n = 12 that is
        // 4.2 s.
        p.Seconds(1.2f + 0.25f * n);
        return ActiveBins(p).Except(before).Single();
    }

    /// <summary>Lets the population land, takes a sample of n and clicks its bin (analyse it).</summary>
    static OSTTSampleBin Analysed(Player p, int n)
    {
        // 0.3 s lets the population land before sampling.
        p.Seconds(0.3f);
        OSTTSampleBin bin = TakeSample(p, n);
        p.Click(bin.gameObject);
        p.Seconds(0.5f);
        return bin;
    }

    /// <summary>
    /// Recursion down to the base cases 1 and 0.5 covers the whole and half-whole arguments the
    /// density passes. For example, Gamma(6) = 5·4·3·2·1 = 120, and Gamma(5.5) =
    /// 4.5·3.5·2.5·1.5·0.5·√π.
    /// </summary>
    static double Gamma(double x) { return x == 1 ? 1 : x == 0.5 ? Math.Sqrt(Math.PI) : (x - 1) * Gamma(x - 1); }
    /// <summary>
    /// Student t density: Γ((df+1)/2) / (√(df·π)·Γ(df/2)) · (1 + t²/df)^(−(df+1)/2). For df 11 the
    /// constant is Gamma(6) / (√(11π)·Gamma(5.5)).
    /// </summary>
    static double StudentDensity(double t, int df) { return Gamma((df + 1) / 2.0) / (Math.Sqrt(df * Math.PI) * Gamma(df / 2.0)) * Math.Pow(1 + t * t / df, -(df + 1) / 2.0); }

    [Fact]
    public void TakeSampleFillsABinWithNDistinctPopulationItemsAndTheSwitchShowsItsHistogram()
    {
        using (Player p = Open("stat_oneSampleTTest"))
        {
            p.Seconds(0.3f);
            OSTTSampleBin bin = TakeSample(p, 12);
            List<GameObject> population = p.Find<OSTTPopulationBin>("PopulationBin").activePopulation;
            // The population holds 500 items.
            Assert.Equal(500, population.Count);
            Assert.Equal(12, bin.sample.Count);
            // Twelve different originals behind twelve clones show that the sample has no repeats.
            Assert.Equal(12, bin.clonesAndOriginals.Values.Distinct().Count());
            Assert.All(bin.sample, c => Assert.Equal(bin.clonesAndOriginals[c].GetComponent<OSTTDataItem>().size, c.GetComponent<OSTTDataItem>().size));
            // Every clone's original comes from the active population.
            Assert.All(bin.clonesAndOriginals.Values, o => Assert.Contains(o, population));

            p.Click(p.Find("SwitchButton"));
            float[] sizes = Sizes(bin.sample);
            // The histogram has ten bins of width 2 over [0, 20). For example, an item of size 3.7
            // counts in bin j = 1, and a size of 20 or more is in no bin.
            Assert.Equal(Enumerable.Range(0, 10).Select(j => (float)sizes.Count(s => s >= 2 * j && s < 2 * j + 2)), bin.series.pointValues.Select(v => v.y));
            Assert.Contains(p.Services.Records, r => r.Contains("histograms"));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void ClickingABinShowsItsMeanSdAndTheTCurveForNMinus1WithCriticalValues()
    {
        using (Player p = Open("stat_oneSampleTTest"))
        {
            OSTTSampleBin bin = Analysed(p, 12);
            float[] sizes = Sizes(bin.sample);
            float sum = 0f;
            foreach (float v in sizes) sum += v;
            // The sum is done in float, in item order, and rounded to two decimals, so the string
            // must equal MeanText exactly.
            Assert.Equal((Mathf.Round(sum / 12 * 100f) / 100f).ToString(), bin.GetComponentsInChildren<TextMeshProUGUI>().Single(t => t.name == "MeanText").text);
            Assert.Equal(Sd(sizes), bin.standardDeviation, 4);
            // Degrees of freedom are n − 1, so 12 items give 11.
            Assert.Equal("dF: 11", Text(p, "DegreesOfFreedomText"));

            var gen = p.Find<OSTTTDistributionGenerator>("tDistributionGroup");
            Vector2[] curve = p.Find<WMG_Series>("TSeries").pointValues.ToArray();
            // The curve is drawn from 81 x values, each checked against the density for df 11.
            Assert.Equal(81, curve.Length);
            for (int i = 0; i < curve.Length; i++)
                Assert.Equal(StudentDensity(gen.distributionXValues[i], 11), curve[i].y, 4);

            // t*(0.05, two tails, df 11) = 2.2010
            float tStar = p.Find<CriticalTValueFinder>("CriticalTValueFinder").CriticalTValue;
            Assert.Equal(2.2010, tStar, 3);
            Assert.Equal("±" + tStar, Text(p, "CriticalTText"));
            // the bars stand at the x of the curve's points at -t* and t* (as the p-value bounds do)
            Vector2[] bars = p.Find<WMG_Series>("CriticalValueSeries").pointValues.ToArray();
            // Each bar's x is matched to a curve point, and that point's distribution x must be
            // within 0.1 of −t* (and the next within 0.1 of +t*).
            Assert.Equal(-tStar, gen.distributionXValues[Array.FindIndex(curve, v => v.x == bars[0].x)], 1);
            Assert.Equal(tStar, gen.distributionXValues[Array.FindIndex(curve, v => v.x == bars[1].x)], 1);
            Assert.Empty(p.Errors);
        }
    }

    /// <summary>
    /// μ0 below x̄ (t &gt; 0): "&lt;" and "&gt;" give the area at or below / at or above t, that side shaded;
    /// "!=" both tails. H0/Ha follow the sign and μ0.
    /// </summary>
    [Theory]
    [InlineData("<", -1.2)]
    [InlineData(">", -1.2)]
    [InlineData("!=", -1.2)]
    public void RunningTheTestGivesTPTheDecisionAndShadesTheSideTheSignNames(string sign, double offset)
    {
        using (Player p = Open("stat_oneSampleTTest"))
        {
            OSTTSampleBin bin = Analysed(p, 12);
            float[] sizes = Sizes(bin.sample);
            double mean = Mean(sizes), sd = Sd(sizes);
            p.SetValue(p.Find("EqualityDropdown"), sign);
            // μ0 is set 1.2 below the mean and rounded to two decimals, so t is positive. The
            // invariant culture keeps the decimal point in the slider text.
            float mu0 = (float)Math.Round(mean + offset, 2);
            p.SetValue(bin.popMeanSlider.gameObject, mu0.ToString(CultureInfo.InvariantCulture));
            p.Click(p.Find("RunTTestButton"));
            p.Seconds(0.5f);

            // t*(0.05, df 11): 2.2010 for two tails, -1.7959 for "<", 1.7959 for ">"
            Assert.Equal(sign == "!=" ? 2.2010 : sign == "<" ? -1.7959 : 1.7959, p.Find<CriticalTValueFinder>("CriticalTValueFinder").CriticalTValue, 3);
            TTestManager test = p.Find<TTestManager>("RunTTestButton");
            // For example, with s = 3, s/√12 ≈ 0.866, so x̄ − μ0 ≈ 1.2 gives t ≈ 1.39.
            double t = (mean - mu0) / (sd / Math.Sqrt(12));
            Assert.Equal(t, test.TScore, 3);
            Assert.InRange(Math.Abs(t), 1, 3.5);
            // MathX.Student gives the two-tailed area beyond |t|, as the PValueManager test shows,
            // so half is one tail. With t > 0, ">" takes that tail and "<" takes 1 − half.
            double half = MathX.Student(test.TScore, 11) / 2;
            Assert.Equal(sign == "!=" ? 2 * half : sign == "<" ? 1 - half : half, test.PValue, 10);
            Assert.Equal(new[] { "= " + mu0, sign + " " + mu0 }, new[] { Text(p, "NullHypMeanText"), Text(p, "AlternativeHypMeanText") });
            // TScoreText is rounded to two decimals and PValueText to five.
            Assert.Equal("T-Score: " + Mathf.Round((float)test.TScore * 100) / 100, Text(p, "TScoreText"));
            Assert.Equal("P-Value: " + Mathf.Round((float)test.PValue * 100000) / 100000, Text(p, "PValueText"));
            // The decision uses a strict p < 0.05.
            bool reject = test.PValue < 0.05;
            Assert.Equal(reject ? "REJECT" : "CANNOT \n REJECT", Text(p, "RejectText"));
            Assert.EndsWith(reject ? "\nCAN reject the null hypothesis." : "\nCANNOT reject the null hypothesis.", Text(p, "ShortResultsText"));
            Assert.Contains("sample mean equals " + Mathf.Round(bin.meanLineManager.realMean * 100f) / 100f, Text(p, "LongResultsText"));

            // the p area: the side(s) of t the sign names copied from the t curve, and nothing else
            var xs = p.Find<OSTTTDistributionGenerator>("tDistributionGroup").distributionXValues;
            Vector2[] curve = p.Find<WMG_Series>("TSeries").pointValues.ToArray(), area = p.Find<WMG_Series>("PValueSeries").pointValues.ToArray();
            Assert.Contains(area, v => v.y > 0);
            for (int i = 0; i < xs.Count; i++)
            {
                // "<" shades x ≤ t, ">" shades x ≥ t and "!=" shades |x| ≥ |t|. Shaded points copy
                // the curve's y, and every other point must be 0.
                bool shaded = sign == "<" ? xs[i] <= t : sign == ">" ? xs[i] >= t : Math.Abs(xs[i]) >= Math.Abs(t);
                Assert.Equal(shaded ? curve[i].y : 0f, area[i].y);
            }
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void PValueManagersPValueIsTheTwoTailedAreaBeyondTOrHalfOfItForOneTail()
    {
        using (Player p = Open("stat_oneSampleTTest"))
        {
            PValueManager pValues = p.Find<PValueManager>("PValueGraph");
            // 2.2010 is the two-tailed 0.05 point for df 11, so the two-tail result is about 0.05
            // and one tail is half of it.
            Assert.Equal(MathX.Student(2.2010, 11), pValues.getPVal(2.2010f, 11, 2), 3);   // about 0.05
            Assert.Equal(MathX.Student(2.2010, 11) / 2, pValues.getPVal(2.2010f, 11, 1), 3);
        }
    }

    [Fact]
    public void ABinAnalysedAfterGoingBackCentresItsMuSliderOnItsMean()
    {
        using (Player p = Open("stat_oneSampleTTest"))
        {
            p.Seconds(0.3f);
            OSTTSampleBin first = TakeSample(p, 12), second = TakeSample(p, 12);
            p.Click(first.gameObject);
            p.Seconds(0.5f);
            p.Click(p.Find("MoveCameraButton"));
            p.Seconds(1f);
            p.Click(second.gameObject);
            p.Seconds(0.5f);
            float mean = second.meanLineManager.realMean;
            // After going back to another bin, its μ slider runs from mean − 4 to mean + 4 with
            // the value at the mean.
            Assert.Equal((mean - 4, mean, mean + 4), (second.popMeanSlider.minValue, second.popMeanSlider.value, second.popMeanSlider.maxValue));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void TakeSampleAndABinPressedWhileSamplingChangeNothing()
    {
        using (Player p = Open("stat_oneSampleTTest"))
        {
            p.Seconds(0.3f);
            OSTTSampleBin first = TakeSample(p, 3);
            p.SetValue(p.Find("SampleSizeSlider"), "5");
            p.Click(p.Find("TakeSampleButton"));
            p.Seconds(1.2f);
            p.Click(p.Find("TakeSampleButton"));   // locked while the clones fly
            p.Click(first.gameObject);             // bins are not interactable while sampling
            p.Seconds(1.5f);

            // Only the first take of 5 went through, so there are exactly bins of 3 and 5.
            OSTTSampleBin[] bins = ActiveBins(p);
            Assert.Equal(2, bins.Length);
            Assert.Equal(new[] { 3, 5 }, bins.Select(b => b.sample.Count).OrderBy(c => c));
            // The clicked bin was not analysed: no target bin and an empty degrees-of-freedom
            // text.
            Assert.Null(p.Find<TTestManager>("RunTTestButton").targetSampleBin);
            Assert.Equal("", Text(p, "DegreesOfFreedomText"));
            Assert.Empty(p.Errors);
        }
    }

    // ---- Confidence Intervals ----

    static ConfidenceIntervalLineManager[] Rows(Player p)
    {
        // Only active interval rows count; unused rows stay inactive in the list.
        return p.Find<CIConfidenceIntervalsGraphsGroup>("ConfidenceIntervalsGroup").confIntGraphsList
            .Where(g => g.activeSelf).Select(g => g.GetComponent<ConfidenceIntervalLineManager>()).ToArray();
    }

    /// <summary>
    /// A row's points are the mean at [0], the lower bound at [1] and the upper bound at [2].
    /// </summary>
    static Vector2[] Points(ConfidenceIntervalLineManager row) { return row.GetComponentInChildren<WMG_Series>().pointValues.ToArray(); }

    [Fact]
    public void EachSampleAddsAnIntervalXBarPlusMinusZStarSOverRootNCountedAgainstMu()
    {
        using (Player p = Open("stat_confidenceIntervals", seed: 4))
        {
            p.Seconds(0.5f);
            float[] population = Sizes(p.Find<CIPopulationBin>("PopulationBin").activePopulation);
            float mu = p.Find<CIPopMeanLineManager>("IntervalsPopMeanLineManager").realMean;
            // The population holds 200 items, and the line's realMean is their plain mean.
            Assert.Equal(200, population.Length);
            Assert.Equal(Mean(population), mu, 4);
            Assert.Equal((Mathf.Round(mu * 100) / 100f).ToString(), Text(p, "IntervalsPopMeanText"));
            CriticalZValueManager z = p.Find<CriticalZValueManager>("CriticalZValueGraph");
            // The default confidence level gives z* ≈ 1.95996, the 95% value.
            Assert.Equal(1.95996, z.CriticalZValue, 3);

            // one sample: the interval of that bin's items
            p.Click(p.Find("TakeSampleButton"));
            p.Seconds(5f);
            CISampleBin bin = p.Find<CISamplesGroup>("SamplesGroup").sampleBinsList.Select(b => b.GetComponent<CISampleBin>()).Single(b => b.gameObject.activeSelf);
            float[] sizes = Sizes(bin.sample);
            Assert.Equal(10, sizes.Length);
            // For example, s = 2 with n = 10 gives 1.96·2/√10 ≈ 1.24 on each side of the mean.
            double moe = z.CriticalZValue * Sd(sizes) / Math.Sqrt(10);
            Vector2[] first = Points(Rows(p).Single());
            Assert.Equal(Mean(sizes), first[0].x, 3);
            Assert.Equal(Mean(sizes) - moe, first[1].x, 3);
            Assert.Equal(Mean(sizes) + moe, first[2].x, 3);
            Assert.Equal("1", Text(p, "TotalIntervalsText"));

            // held at 80%: many samples, each counted captured when lower <= mu <= upper
            p.SetValue(p.Find("ConfidenceLevelSlider"), "80");
            // At 80%, z* drops to about 1.28155, so the intervals narrow.
            Assert.Equal(1.28155, z.CriticalZValue, 3);
            GameObject take = p.Find("TakeSampleButton");
            // Holding the button keeps sampling. The loop waits, for at most 2000 frames, until
            // six intervals are counted. Samples still in flight after release can bring the total
            // up to nine.
            p.Down(take);
            for (int f = 0; f < 2000 && Text(p, "TotalIntervalsText") != "6"; f++) p.Frames(1);
            p.Up(take);
            p.Seconds(6f);
            ConfidenceIntervalLineManager[] rows = Rows(p);
            int total = int.Parse(Text(p, "TotalIntervalsText"));
            Assert.InRange(total, 6, 9);
            Assert.Equal(total, rows.Length);
            // An interval counts as captured when lower ≤ μ ≤ upper.
            bool[] captured = rows.Select(r => Points(r)).Select(v => v[1].x <= mu && mu <= v[2].x).ToArray();
            // With seed 4 at 80%, at least one interval misses μ.
            Assert.Contains(false, captured);
            Assert.Equal(captured.Count(c => c).ToString(), Text(p, "CapturedIntervalsText"));
            // The percent has one decimal. For example, 5 of 7 gives 71.4%.
            Assert.Equal((Mathf.Round((float)captured.Count(c => c) / total * 1000f) / 10f) + "%", Text(p, "CapturedPercentText"));
            for (int i = 0; i < rows.Length; i++)
                Assert.Equal(captured[i] ? Color.green : Color.red, ((Image)Builder.Get(rows[i], "_meanCircle")).color);

            p.Down(take);                                                // a second hold too starts at 1x
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void ClearRemovesTheIntervalsAndBinsAndResetsTheCounters()
    {
        using (Player p = Open("stat_confidenceIntervals", seed: 4))
        {
            p.Seconds(0.5f);
            p.Click(p.Find("TakeSampleButton"));
            p.Seconds(5f);
            Assert.Single(Rows(p));
            Assert.Equal("1", Text(p, "TotalIntervalsText"));

            // Clear removes every row and bin and sets the three counters back to 0, 0 and 0%.
            p.Click(p.Find("ClearButton"));
            p.Seconds(0.5f);
            Assert.Empty(Rows(p));
            Assert.DoesNotContain(p.Find<CISamplesGroup>("SamplesGroup").sampleBinsList, b => b.activeSelf);
            Assert.Equal(new[] { "0", "0", "0%" }, new[] { "TotalIntervalsText", "CapturedIntervalsText", "CapturedPercentText" }.Select(n => Text(p, n)));
            Assert.Empty(p.Errors);
        }
    }
}
