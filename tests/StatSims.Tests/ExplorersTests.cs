/*
 * Plays the normal, binomial, F, t and chi-squared explorers in a headless Player, setting sliders
 * and toggles through p.Do and then reading the plotted series and texts. Reference densities are
 * written here in closed form. Their Gamma handles only whole and half arguments. AssertCurve then
 * compares each plotted point with the reference at the axis value the test computes from the
 * point's index. Several tests also check that Clear puts the sliders back to their start values
 * and that toggles write on/off records.
 */
using System;
using System.Globalization;
using System.Linq;
using StatSims.Host;
using TMPro;
using UnityEngine;
using Xunit;

// Issue 5: the five distribution explorers, played from the menu. Each curve is checked against
// the density computed here from the same slider values, at the axis value of each point.
public class ExplorersTests
{
    static Player Open(string simTag) { return Sims.Open(simTag, 5); }

    static Vector2[] Points(Player p, string series) { return p.Find<WMG_Series>(series).pointValues.ToArray(); }
    static string Text(Player p, string name) { return p.Find<TextMeshProUGUI>(name).text; }
    /// <summary>
    /// Strips "MEAN: " where it appears; other texts parse as they stand.
    /// </summary>
    static float Number(string text) { return float.Parse(text.Replace("MEAN: ", ""), CultureInfo.InvariantCulture); }

    /// <summary>Γ at whole and half numbers (all the degrees of freedom here are whole).</summary>
    static double Gamma(double x) { return x == 1 ? 1 : x == 0.5 ? Math.Sqrt(Math.PI) : (x - 1) * Gamma(x - 1); }
    /// <summary>
    /// The third argument is the variance, not the SD: Normal(x, 40, 25) has SD 5.
    /// </summary>
    static double Normal(double x, double mean, double variance) { return Math.Exp(-0.5 * (x - mean) * (x - mean) / variance) / Math.Sqrt(2 * Math.PI * variance); }

    /// <summary>Each point at index i has x = i (or i + 1) and y = the density at that index's axis value.</summary>
    static void AssertCurve(Vector2[] points, int count, Func<int, double> xAxis, Func<double, double> density, int xOffset = 0)
    {
        Assert.Equal(count, points.Length);
        for (int i = 0; i < count; i++)
        {
            Assert.Equal(i + xOffset, points[i].x);
            double want = density(xAxis(i));
            // The tolerance is 1e-4 relative plus 1e-6 absolute, so tail points near zero pass on
            // the absolute part.
            Assert.True(Math.Abs(points[i].y - want) <= 1e-4 * want + 1e-6, $"point {i}: {points[i].y} vs {want}");
        }
    }

    [Fact]
    public void NormalSlidersRedrawTheCurveTheMeanTextAndTheSdBandsAndClearResets()
    {
        using (Player p = Open("stat_distExpNormal"))
        {
            foreach (string a in new[] { "set:SampleSizeSlider=200", "set:MeanSlider=40", "set:VarianceSlider=25", "set:MeanToggle=true", "set:StandardDeviationToggle=true" })
                p.Do(a);
            Vector2[] curve = Points(p, "NDSeries");
            // The plotted curve is the density times the sample size, 200 here.
            AssertCurve(curve, 100, i => i, x => 200 * Normal(x, 40, 25));   // axis 0..100 over 100 groups
            Assert.Equal("40", Text(p, "MeanText"));
            Assert.Contains(p.Services.Records, r => r.Contains("\"toggle_mean\",\"off\",\"on\""));
            for (int z = 1; z <= 3; z++)
            {
                Vector2[] band = Points(p, z + "SDSeries");
                // Every band shares the curve's point at the mean's index, 40.
                Assert.Equal(curve[40], band[40]);
                Assert.All(Enumerable.Range(0, 100), i => Assert.Equal(band[i].y == 0 ? 0 : curve[i].y, band[i].y));
                // Variance 25 gives SD 5, so band z spans 40 - 5z to 40 + 5z, e.g. z = 2 gives
                // 30..50, 21 points.
                Assert.Equal(Enumerable.Range(40 - 5 * z, 10 * z + 1), Enumerable.Range(0, 100).Where(i => band[i].y != 0));   // mean +- z SD
            }
            p.Do("set:MeanSlider=5");   // the bands reach the axis' left end: index 0 is in each
            for (int z = 1; z <= 3; z++)
                Assert.Equal(Enumerable.Range(0, 5 + 5 * z + 1), Enumerable.Range(0, 100).Where(i => Points(p, z + "SDSeries")[i].y != 0));

            p.Do("click:ClearButton");
            // Clear restores sample size 100, mean 50 and variance 100, and the curve is redrawn
            // for those values.
            Assert.Equal(new[] { 100f, 50f, 100f }, new[] { "SampleSizeSlider", "MeanSlider", "VarianceSlider" }.Select(s => p.Find<UnityEngine.UI.Slider>(s).value));
            AssertCurve(Points(p, "NDSeries"), 100, i => i, x => 100 * Normal(x, 50, 100));
            Assert.Equal("50", Text(p, "MeanText"));
            Assert.Empty(p.Errors);
        }
    }

    static double Binomial(int n, double prob, int k)
    {
        // The plot has 31 points for k = 0..30, so at n = 20 those past 20 must be zero.
        if (k > n) return 0;
        double c = 1;
        // Builds C(n, k) one factor at a time, each partial product a whole number, e.g. C(20, 2):
        // 19 / 1 = 19, then 19 × 20 / 2 = 190.
        for (int i = 1; i <= k; i++) c = c * (n - k + i) / i;
        return c * Math.Pow(prob, k) * Math.Pow(1 - prob, n - k);
    }

    [Fact]
    public void BinomialTrialsAndProbabilityRedrawPmfAndTheMeanIsNTimesP()
    {
        using (Player p = Open("stat_distExpBinomial"))
        {
            foreach (string a in new[] { "set:MeanToggle=true", "set:TrialsSlider=20", "set:ProbabilitySlider=0.3" }) p.Do(a);
            AssertCurve(Points(p, "BDSeries"), 31, k => k, k => Binomial(20, 0.3, (int)k), xOffset: 1);   // P(X = k) stored at x = k + 1
            // n p = 20 × 0.3 = 6.
            Assert.Equal(6f, Number(Text(p, "MeanText")));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void MeanToggleOffHidesTheTextAndASliderMoveThenLeavesNoMeanBar()
    {
        using (Player p = Open("stat_distExpBinomial"))
        {
            p.Do("set:MeanToggle=true");
            Assert.Equal(new Vector2(6, 0.5f), Points(p, "MeanSeries")[0]);   // n p + 1 = 6 (x is k + 1), half the y axis
            Assert.Equal(Color.white, p.Find<TextMeshProUGUI>("MeanText").color);
            p.Do("set:MeanToggle=false");
            // A slider move after the toggle goes off redraws the mean bar at zero and leaves the
            // text clear.
            p.Do("set:TrialsSlider=20");
            Assert.Equal(Color.clear, p.Find<TextMeshProUGUI>("MeanText").color);
            Assert.Equal(Vector2.zero, Points(p, "MeanSeries")[0]);
            Assert.Contains(p.Services.Records, r => r.Contains("\"toggle_mean\",\"on\",\"off\""));

            GameObject manager = p.Find("MeanLineManager");   // disabled and enabled again while the text is hidden
            manager.SetActive(false);
            manager.SetActive(true);
            // Turning the toggle back on shows the text in white again after the manager was
            // disabled and enabled.
            p.Do("set:MeanToggle=true");
            Assert.Equal(Color.white, p.Find<TextMeshProUGUI>("MeanText").color);
        }
    }

    [Fact]
    public void HarmlessMistakeASliderSetPastItsMaximumIsClampedAndTheCurveDrawnForTheMaximum()
    {
        using (Player p = Open("stat_distExpBinomial"))
        {
            // 50 is past the trials maximum of 30, so the curve below uses n = 30 with the start
            // probability 0.5.
            p.Do("set:TrialsSlider=50");
            Assert.Equal(30f, p.Find<UnityEngine.UI.Slider>("TrialsSlider").value);
            Assert.Equal("30", Text(p, "TrialsSliderText"));
            AssertCurve(Points(p, "BDSeries"), 31, k => k, k => Binomial(30, 0.5, (int)k), xOffset: 1);
            Assert.Empty(p.Errors);
        }
    }

    static double F(double x, double d1, double d2)
    {
        // Beta(d1/2, d2/2) through Gamma; d1 = 5 and d2 = 20 give Γ(2.5) Γ(10) / Γ(12.5), all
        // whole or half arguments, with Γ(2.5) = 1.5 × 0.5 × √π.
        double beta = Gamma(d1 / 2) * Gamma(d2 / 2) / Gamma((d1 + d2) / 2);
        // The square root of (d1 x)^d1 d2^d2 / (d1 x + d2)^(d1+d2), taken as exp of half its log
        // so the large powers are never formed; x = 0 is kept out by the caller.
        return Math.Exp(0.5 * (d1 * Math.Log(d1 * x) + d2 * Math.Log(d2) - (d1 + d2) * Math.Log(d1 * x + d2))) / (x * beta);
    }

    [Fact]
    public void FSlidersRedrawTheDensityTheAxisLabelsShowThemAndTheMeanFollows()
    {
        using (Player p = Open("stat_distExpF"))
        {
            foreach (string a in new[] { "set:MeanToggle=true", "set:D1Slider=5", "set:D2Slider=20" }) p.Do(a);
            // 100 points cover 0..5 in steps of 0.05.
            AssertCurve(Points(p, "FDSeries"), 100, i => i * 5.0 / 100, x => x == 0 ? 0 : F(x, 5, 20));   // 0 at x = 0 for d1 > 2
            Assert.Equal(("5", "20"), (Text(p, "D1Text"), Text(p, "D2Text")));
            // The mean in axis units, a little under the known d2 / (d2 - 2): the curve is cut at x = 5.
            Assert.InRange(Number(Text(p, "MeanText")), 20 / 18f - 0.15f, 20 / 18f);
            p.Do("set:D2Slider=10");
            // 1.2 is the text shown for d2 = 10; the uncut mean d2 / (d2 - 2) would be 1.25.
            Assert.Equal("1.2", Text(p, "MeanText"));
            Assert.Empty(p.Errors);
        }
    }

    static double T(double x, double df)
    {
        // With ν = 4 the constant is Γ(2.5) / (2√π Γ(2)), since √(4π) = 2√π.
        return Gamma((df + 1) / 2) / (Math.Sqrt(df * Math.PI) * Gamma(df / 2)) * Math.Pow(1 + x * x / df, -(df + 1) / 2);
    }

    [Fact]
    public void TSampleSizeRedrawsTheDensityBesideTheNormalOverlayAndClearResets()
    {
        using (Player p = Open("stat_distExpT"))
        {
            foreach (string a in new[] { "set:MeanToggle=true", "set:SampleSizeSlider=5" }) p.Do(a);
            // 81 points over -4..4 in steps of 0.1; index 40 is x = 0.
            Func<int, double> x = i => -4 + i * 8.0 / 80;
            AssertCurve(Points(p, "TDSeries"), 81, x, t => T(t, 4));                 // df = n - 1
            // The normal overlay has 80 points on the same steps, one fewer than the t curve.
            AssertCurve(Points(p, "NormalCurveSeries"), 80, x, z => Normal(z, 0, 1));
            Assert.Equal(0f, Number(Text(p, "MeanText")));
            Assert.Equal(40f, Points(p, "MeanSeries")[0].x, 3);                        // the line at the middle point

            // Switching the overlay off deactivates its GameObject.
            p.Do("set:NormalCurveToggle=false");
            Assert.False(p.Find("NormalCurveSeries").activeSelf);
            Assert.Contains(p.Services.Records, r => r.Contains("\"toggle_normalCurve\",\"on\",\"off\""));
            p.Do("set:NormalCurveToggle=true");
            Assert.True(p.Find("NormalCurveSeries").activeSelf);

            p.Do("click:ClearButton");
            // Clear sets sample size back to 10, so the redrawn curve has df = 9.
            Assert.Equal(10f, p.Find<UnityEngine.UI.Slider>("SampleSizeSlider").value);
            AssertCurve(Points(p, "TDSeries"), 81, x, t => T(t, 9));
            Assert.Empty(p.Errors);
        }
    }

    static double ChiSquared(double x, double k)
    {
        // For k = 20 this is x^9 e^(-x/2) / (2^10 Γ(10)), and zero at or below x = 0.
        return x <= 0 ? 0 : Math.Pow(x, k / 2 - 1) * Math.Exp(-x / 2) / (Math.Pow(2, k / 2) * Gamma(k / 2));
    }

    [Fact]
    public void ChiSquaredDfRedrawsTheDensityTheMeanFollowsAndTheNormalOverlayToggles()
    {
        using (Player p = Open("stat_distExpXS"))
        {
            p.Do("set:DegreesOfFreedomSlider=20");
            AssertCurve(Points(p, "XSSeries"), 100, i => i, x => ChiSquared(x, 20));   // axis 0..100 over 100 groups
            Assert.Equal("MEAN: 20", Text(p, "MeanText"));   // df
            // The overlay's mean is read from the manager rather than computed here; only the
            // factors 1.75 × 0.65 and the variance 350 are fixed by the test.
            float mean = p.Find<XSEMeanLineManager>("MeanLineManager").WeightedMean;
            AssertCurve(Points(p, "NormalCurveSeries"), 100, i => i, x => 1.75 * 0.65 * Normal(x, mean, 350));   // the overlay at that mean

            WMG_Series overlay = p.Find<WMG_Series>("NormalCurveSeries");
            // Here the overlay starts hidden through a clear line colour, and the toggle turns it
            // blue.
            Assert.Equal(Color.clear, overlay.lineColor);
            p.Do("set:NormalCurveToggle=true");
            Assert.Equal(Color.blue, overlay.lineColor);
            Assert.Contains(p.Services.Records, r => r.Contains("\"toggle_normalCurve\",\"off\",\"on\""));

            p.Do("set:DegreesOfFreedomSlider=5");
            // After df changes to 5 the mean text reads within 0.1 of 5.
            Assert.InRange(Number(Text(p, "MeanText")), 4.9f, 5.1f);
            Assert.Empty(p.Errors);
        }
    }
}
