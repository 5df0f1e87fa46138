/*
 * Plays the Random Sampling and Frequency Table / Histograms sims from the menu with seed 8,
 * giving their items time to drop before each test. The sampling helpers list the shown sample
 * bins and take a sample by setting the size slider and clicking. They return the one bin that
 * became active, so later checks can follow its clones back to their originals. The histogram
 * helpers read the balls, the dataset numbers behind them and each group's expected count, and
 * drag balls into a group's row. Events are checked among p.Services.Records by their "code"
 * numbers.
 */
using System.Collections.Generic;
using System.Linq;
using StatSims.Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 8: Random Sampling and Frequency Table / Histograms, played from the menu. Counts are
// recounted here from the items the code made (their attributes, the dataset's numbers).
public class SamplingTests
{
    static Player Open(string simTag, int seed = 8)
    {
        Player p = Sims.Open(simTag, seed);
        p.Seconds(1.5f);   // RS: 50 items drop one per 0.05 s after 1 s; FTH: 10 balls one per 0.1 s
        return p;
    }

    static string Text(Player p, string name) { return p.Find<TMP_Text>(name).text; }

    // ---------------- Random Sampling ----------------
    static RSPopulationBin Population(Player p) { return p.Find<RSPopulationBin>("RSPopulationBin"); }

    /// <summary>
    /// Only active bins, kept in the group's list order.
    /// </summary>
    static RSSampleBin[] ActiveBins(Player p)
    {
        return p.Find<RSSamplesGroup>("RSSamplesGroup").sampleBinsList.Where(b => b.activeSelf).Select(b => b.GetComponent<RSSampleBin>()).ToArray();
    }

    static RSSampleBin TakeSample(Player p, int k)
    {
        // A snapshot of the shown bins, so the new one can be told apart afterwards.
        RSSampleBin[] before = ActiveBins(p);
        p.SetValue(p.Find("RSSampleSizeSlider"), k.ToString());
        p.Click(p.Find("TakeSampleButton"));
        // For k = 6 this waits 1.2 + 2.7 = 3.9 s.
        p.Seconds(1.2f + 0.45f * k);   // bins move up for 1 s, then each clone flies in
        // Single throws unless exactly one bin became active, which also covers a sample that
        // failed to appear.
        return ActiveBins(p).Except(before).Single();
    }

    /// <summary>
    /// Each item's ring is its first child's sprite; its alpha is 1 while the item is highlighted
    /// and 0 otherwise, as the highlight test checks.
    /// </summary>
    static float RingAlpha(GameObject item) { return item.transform.GetChild(0).GetComponent<SpriteRenderer>().color.a; }

    [Fact]
    public void PopulationTogglesMake50_100Or75ItemsThePopulationAndTheyStackInTheBin()
    {
        using (Player p = Open("stat_randomSampling"))
        {
            RSPopulationBin bin = Population(p);
            // The opening population holds 50 items.
            Assert.Equal(50, bin.activePopulation.Count);
            Assert.DoesNotContain(p.Services.Records, r => r.Contains("\"code\":4004"));   // the first load is not logged
            p.Do("click:RSPopRandom");
            p.Seconds(7f);
            Assert.Equal(100, bin.activePopulation.Count);
            // The 100 items are the first 100 of the pool, in pool order.
            Assert.Equal(bin.dataItemPool.Take(100).Select(d => d.gameObject), bin.activePopulation);
            p.Do("click:RSPopExponential");
            p.Seconds(5f);
            Assert.Equal(75, bin.activePopulation.Count);
            // Only the 75 items in use stay active in the pool.
            Assert.Equal(75, bin.dataItemPool.Count(d => d.gameObject.activeSelf));
            float floor = p.Find("RSFloor").transform.position.y, left = p.Find("RSLeftWall").transform.position.x, right = p.Find("RSRightWall").transform.position.x;
            // Every item of the new population rests above the floor and between the walls.
            Assert.All(bin.activePopulation, i => Assert.True(i.transform.position.y > floor && i.transform.position.x > left && i.transform.position.x < right));
            // Each later population load is recorded with code 4004 and its size, 100 and then 75.
            Assert.Contains(p.Services.Records, r => r.Contains("\"code\":4004") && r.Contains("[100,0,\"main\"]"));
            Assert.Contains(p.Services.Records, r => r.Contains("\"code\":4004") && r.Contains("[75,0,\"main\"]"));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void WhileAPopulationDropsTheTogglesAndTakeSampleAreLocked()
    {
        // Started without Open, so there is no 1.5 s wait and the first 50 items are still
        // dropping when the sim opens.
        using (var p = new Player(new PlayerOptions { Quiet = true, Seed = 8 }))
        {
            p.Start();
            p.Choose("stat_randomSampling");   // 50 items still dropping
            // Both clicks land during the drop and are ignored.
            p.Click(p.Find("RSPopRandom"));
            p.Click(p.Find("TakeSampleButton"));
            p.Seconds(4f);
            // Four seconds on, the population is still the first 50 and no sample bin has been
            // shown.
            Assert.Equal(50, Population(p).activePopulation.Count);
            Assert.Empty(ActiveBins(p));
            // Once the drop ends, the toggle and the button can be used again.
            Assert.True(p.Find<Toggle>("RSPopRandom").interactable && p.Find<Button>("TakeSampleButton").interactable);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void TakeSampleClonesKDistinctItemsIntoANewBoxAndAtMostThreeBoxesShow()
    {
        using (Player p = Open("stat_randomSampling"))
        {
            RSSampleBin first = TakeSample(p, 6);
            List<GameObject> population = Population(p).activePopulation;
            Assert.Equal(6, first.sample.Count);
            // The six clones map to six different originals.
            Assert.Equal(6, first.sample.Select(c => first.clonesAndOriginals[c]).Distinct().Count());
            Assert.All(first.sample, c =>
            {
                RSDataItem clone = c.GetComponent<RSDataItem>(), original = first.clonesAndOriginals[c].GetComponent<RSDataItem>();
                Assert.Contains(original.gameObject, population);
                // Each clone copies its original's colour, shape and size, and is a child of the
                // new bin.
                Assert.Equal((original.itemColor, original.itemShape, original.itemSize), (clone.itemColor, clone.itemShape, clone.itemSize));
                Assert.Equal(first.transform, c.transform.parent);
            });
            var bins = new List<RSSampleBin> { first };
            // Three more samples of 4 make four bins in all.
            for (int i = 0; i < 3; i++) bins.Add(TakeSample(p, 4));
            RSSampleBin[] shown = ActiveBins(p);
            // Only three bins are shown, and the oldest one is the bin hidden.
            Assert.Equal(3, shown.Length);
            Assert.DoesNotContain(first, shown);
            // Newer bins sit lower: the second above the third, and the third above the fourth.
            Assert.True(bins[1].transform.position.y > bins[2].transform.position.y && bins[2].transform.position.y > bins[3].transform.position.y);
            // Taking a sample is recorded with code 4001.
            Assert.Contains(p.Services.Records, r => r.Contains("\"code\":4001") && r.Contains("takeSample"));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void ClickingASampleBoxHighlightsItsOriginalsAndASecondClickClearsThem()
    {
        using (Player p = Open("stat_randomSampling"))
        {
            RSSampleBin bin = TakeSample(p, 5);
            // The set of originals behind this bin's clones.
            HashSet<GameObject> originals = new HashSet<GameObject>(bin.clonesAndOriginals.Values);
            p.Click(bin.gameObject);
            p.Seconds(0.5f);
            Assert.True(bin.isHighlighted);
            // The first click lights the ring of exactly those originals.
            Assert.All(Population(p).activePopulation, i => Assert.Equal(originals.Contains(i) ? 1f : 0f, RingAlpha(i)));
            p.Click(bin.gameObject);
            p.Seconds(0.5f);
            Assert.False(bin.isHighlighted);
            // A second click turns the highlight off and clears every ring.
            Assert.All(Population(p).activePopulation, i => Assert.Equal(0f, RingAlpha(i)));
            Assert.Empty(p.Errors);
        }
    }

    static Dictionary<string, int> Count(IEnumerable<GameObject> items, string attr)
    {
        // Groups by the chosen attribute's enum name; any name other than COLOR or SHAPE counts by
        // size. Only values that occur get a key.
        return items.Select(i => i.GetComponent<RSDataItem>()).GroupBy(d => attr == "COLOR" ? d.itemColor.ToString() : attr == "SHAPE" ? d.itemShape.ToString() : d.itemSize.ToString())
            .ToDictionary(g => g.Key, g => g.Count());
    }

    static void AssertPie(WMG_Pie_Graph pie, PieGraphLegend legend, Dictionary<string, int> counts)
    {
        // Each slice's value must equal the count for its label, or 0 for a label that was not
        // counted.
        Assert.Equal(pie.sliceLabels.Select(l => (float)(counts.TryGetValue(l, out int n) ? n : 0)), pie.sliceValues);
        // The labels that have counts must be exactly the counted keys.
        Assert.Equal(counts.Keys.OrderBy(k => k), pie.sliceLabels.Where(l => counts.ContainsKey(l)).OrderBy(k => k));
        for (int i = 0; i < pie.sliceLabels.Count; i++)
            Assert.Equal(pie.sliceLabels[i] + " (" + pie.sliceValues[i] + ")", legend.entries[i].GetComponentInChildren<TMP_Text>().text);
    }

    [Fact]
    public void SwitchToPiesCountsTheChosenAttributeInThePopulationAndEachSample()
    {
        using (Player p = Open("stat_randomSampling"))
        {
            RSSampleBin a = TakeSample(p, 8), b = TakeSample(p, 8);
            p.Do("click:RSViewSwitch");
            RSPopulationBin population = Population(p);
            WMG_Pie_Graph popPie = p.Find<WMG_Pie_Graph>("RSPopulationPieGraph");
            PieGraphLegend popLegend = p.Find<PieGraphLegend>("RSPopulationLegend");
            Assert.Equal(1f, p.Find<CanvasGroup>("RSPopulationPieGraph").alpha);
            foreach (string attr in new[] { "COLOR", "SHAPE", "SIZE" })
            {
                p.Do("set:RSAttributeDropdown=" + attr);
                // Shape gives two slices, colour and size three each.
                Assert.Equal(attr == "SHAPE" ? 2 : 3, popPie.sliceValues.Count);
                AssertPie(popPie, popLegend, Count(population.activePopulation, attr));
                // Each sample's own pie and legend count only that sample's clones.
                foreach (RSSampleBin s in new[] { a, b })
                    AssertPie(s.GetComponentInChildren<WMG_Pie_Graph>(), s.GetComponentInChildren<PieGraphLegend>(), Count(s.sample, attr));
            }
            // Choosing an attribute is recorded with code 4006.
            Assert.Contains(p.Services.Records, r => r.Contains("\"code\":4006") && r.Contains("SIZE"));
            Assert.Empty(p.Errors);
        }
    }

    // ---------------- Frequency Table / Histograms ----------------
    static FTHSampleGroupManager Table(Player p) { return p.Find<FTHSampleGroupManager>("FTHSampleGroups"); }
    static List<FTHDataItem> Balls(Player p) { return p.Find<FTHInteractablesManager>("FTHInteractablesManager").activeDataItems; }
    /// <summary>
    /// The first n dataset items by index, n being the number of balls, each read for its "number"
    /// value.
    /// </summary>
    static int[] Numbers(Player p) { var ds = Table(p).dataset; return Enumerable.Range(0, Balls(p).Count).Select(i => ds.itemByIndex(i).valueOf<int>("number")).ToArray(); }
    /// <summary>
    /// The dataset numbers that fall inside the group's interval, both ends included.
    /// </summary>
    static int Expected(Player p, FTHSampleGroup g) { return Numbers(p).Count(v => v >= g.interval.x && v <= g.interval.y); }

    /// <summary>Drags the ball into the group's row, at the k-th place along it.</summary>
    static void DragInto(Player p, FTHDataItem ball, FTHSampleGroup g, int k = 0)
    {
        // Places run left to right from 4 units left of the group, 0.9 apart, so k = 2 drops at
        // -2.2.
        p.Drag(ball.gameObject, g.transform.position + new Vector3(-4f + 0.9f * k, 0f));
        p.Seconds(1.2f);   // a ball sent back flies 0.3 s, then drops to the bin's floor
    }

    static bool InPopulationBin(Player p, FTHDataItem ball)
    {
        FTHPopulationBin bin = p.Find<FTHPopulationBin>("PopulationBin");
        Vector3 at = ball.transform.position;
        // In the bin means parented to it and strictly inside its walls, floor and ceiling.
        return ball.transform.parent == bin.transform && at.x > bin.leftWall.transform.position.x && at.x < bin.rightWall.transform.position.x
            && at.y > bin.floor.transform.position.y && at.y < bin.ceiling.transform.position.y;
    }

    [Fact]
    public void BallsDraggedToAWrongGroupGoBackAndToTheirGroupStayUntilAllPlacedUnlocksSwitchAndSlider()
    {
        using (Player p = Open("stat_histograms"))
        {
            List<FTHDataItem> balls = Balls(p);
            // Ten balls, each numbered 20 to 30, matching the dataset's numbers as a multiset.
            Assert.Equal(10, balls.Count);
            Assert.All(Numbers(p), v => Assert.InRange(v, 20, 30));
            Assert.Equal(Numbers(p).OrderBy(v => v), balls.Select(b => b.number).OrderBy(v => v));
            List<FTHSampleGroup> groups = Table(p).sampleGroups;
            // The interval text belonging to each group is found by replacing "Group" with
            // "Interval" in the group's name.
            Assert.Equal(new[] { "(20.0, 22.5)", "(22.6, 25.0)", "(25.1, 27.5)", "(27.6, 30.0)" }, groups.Select(g => Text(p, g.name.Replace("Group", "Interval"))));

            FTHDataItem ball = balls[0];
            FTHSampleGroup right = ball.correctSampleGroup.GetComponent<FTHSampleGroup>(), wrong = groups.First(g => g != right);
            DragInto(p, ball, wrong);
            // A ball dropped on the wrong group returns to the population bin, and that group's
            // count stays 0.
            Assert.True(InPopulationBin(p, ball));
            Assert.Equal("0", wrong.frequencyCountText.text);
            // On its own group the ball stays as a child and the count reads 1.
            DragInto(p, ball, right);
            Assert.Equal(right.transform, ball.transform.parent);
            Assert.Equal("1", right.frequencyCountText.text);
            // The view switch and the bin slider stay locked until every ball is placed.
            Assert.False(p.Find<FTHSwitchButton>("FTHViewSwitch").IsInteractable);
            Assert.False(p.Find<Slider>("NumBinsSlider").interactable);

            foreach (FTHSampleGroup g in groups)
            {
                // In the first ball's group, place 0 is already taken, so the others start at
                // place 1.
                int k = g == right ? 1 : 0;
                foreach (FTHDataItem b in balls.Where(b => b != ball && b.correctSampleGroup == g.gameObject).ToList()) DragInto(p, b, g, k++);
            }
            Assert.All(balls, b => Assert.True(b.inCorrectGroup && b.transform.parent == b.correctSampleGroup.transform, b.number + " not placed"));
            // Every group's count then matches the dataset's frequency for its interval.
            Assert.All(groups, g => Assert.Equal(Expected(p, g).ToString(), g.frequencyCountText.text));
            Assert.True(p.Find<FTHSwitchButton>("FTHViewSwitch").IsInteractable);
            Assert.True(p.Find<Slider>("NumBinsSlider").interactable);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void HandSortingANewPopulationUnlocksTheSwitch()
    {
        using (Player p = Open("stat_histograms"))
        {
            p.Do("set:FTHPopExponential=true");
            // The new balls are sorted by hand from the bin's active population, group by group.
            p.Seconds(6f);   // the floor slides out and back, then the new balls drop
            List<FTHDataItem> balls = p.Find<FTHPopulationBin>("PopulationBin").activePopulation.Select(b => b.GetComponent<FTHDataItem>()).ToList();
            foreach (FTHSampleGroup g in Table(p).sampleGroups)
            {
                int k = 0;
                foreach (FTHDataItem b in balls.Where(b => b.correctSampleGroup == g.gameObject)) DragInto(p, b, g, k++);
            }
            Assert.All(balls, b => Assert.True(b.inCorrectGroup));
            Assert.True(p.Find<FTHSwitchButton>("FTHViewSwitch").IsInteractable);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void AutofillPutsEveryBallInItsGroupAndTheCountsAreTheDatasetsFrequencies()
    {
        using (Player p = Open("stat_histograms"))
        {
            p.Do("click:AutofillButton");
            // Autofill places the balls at once, with no wait, and their ten counts add up.
            Assert.All(Balls(p), b => Assert.Equal(b.correctSampleGroup.transform, b.transform.parent));
            Assert.All(Balls(p), b => Assert.True(b.correctSampleGroup.GetComponent<FTHSampleGroup>().interval.x <= b.number && b.number <= b.correctSampleGroup.GetComponent<FTHSampleGroup>().interval.y));
            Assert.All(Table(p).sampleGroups, g => Assert.Equal(Expected(p, g).ToString(), g.frequencyCountText.text));
            Assert.Equal(10, Table(p).sampleGroups.Sum(g => g.frequencyCount));
            Assert.True(p.Find<FTHSwitchButton>("FTHViewSwitch").IsInteractable);
            Assert.True(p.Find<Slider>("NumBinsSlider").interactable);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void HistogramAndBackThenSixBinsRecomputesIntervalsCountsAndRegroupsTheBalls()
    {
        using (Player p = Open("stat_histograms"))
        {
            p.Do("click:AutofillButton");
            p.Do("click:FTHViewSwitch");
            p.Seconds(3f);
            Assert.Equal("Histogram", Text(p, "FTHLabelText"));
            // After 3 s the label reads Histogram and the table stands turned 90 degrees.
            Assert.Equal(90f, Table(p).transform.eulerAngles.z, 2);
            foreach (FTHSampleGroup g in Table(p).sampleGroups.Where(g => g.dataItems.Count > 0))
            {
                float[] ys = g.dataItems.Select(b => b.transform.position.y).ToArray();
                // Within each nonempty group the balls stack bottom to top in list order, in one
                // column.
                Assert.Equal(ys.OrderBy(y => y), ys);
                Assert.All(g.dataItems, b => Assert.Equal(g.dataItems[0].transform.position.x, b.transform.position.x, 3));
                FTHDataItem top = g.dataItems.Last();
                // The bar's position matches the top ball's upper edge, its centre plus half its
                // sprite height.
                Assert.Equal(top.transform.position.y + top.spriteRenderer.bounds.extents.y, g.histogramBar.transform.position.y, 3);
            }
            // The view switch is recorded with code 4005.
            Assert.Contains(p.Services.Records, r => r.Contains("\"code\":4005") && r.Contains("Histogram"));

            p.Do("click:FTHViewSwitch");
            Assert.Equal("Frequency Table", Text(p, "FTHLabelText"));
            // Six bins are set right after switching back, with no wait.
            p.Do("set:NumBinsSlider=6");
            List<FTHSampleGroup> groups = Table(p).sampleGroups;
            Assert.Equal(6, groups.Count);
            // Each width is 10/6, about 1.667, so the ends fall at 21.7, 23.3, 25.0, 26.7, 28.3
            // and 30.0.
            Assert.Equal(new[] { "(20.0, 21.7)", "(21.8, 23.3)", "(23.4, 25.0)", "(25.1, 26.7)", "(26.8, 28.3)", "(28.4, 30.0)" },
                groups.Select(g => Text(p, g.name.Replace("Group", "Interval"))));
            // Each ball is regrouped into one of the six new groups whose interval holds its
            // number.
            Assert.All(Balls(p), b => Assert.Contains(b.transform.parent.GetComponent<FTHSampleGroup>(), groups));
            Assert.All(Balls(p), b => Assert.InRange(b.number, b.transform.parent.GetComponent<FTHSampleGroup>().interval.x, b.transform.parent.GetComponent<FTHSampleGroup>().interval.y));
            Assert.All(groups, g => Assert.Equal(Expected(p, g).ToString(), g.frequencyCountText.text));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void ABallDroppedOutsideEveryGroupGoesBackToThePopulationBin()
    {
        using (Player p = Open("stat_histograms"))
        {
            FTHDataItem ball = Balls(p)[3];
            // Dropped at (-6, 4.6), the ball lands in no group, returns after 1.2 s, and every
            // count stays 0.
            p.Drag(ball.gameObject, new Vector3(-6f, 4.6f));
            p.Seconds(1.2f);
            Assert.True(InPopulationBin(p, ball));
            Assert.All(Table(p).sampleGroups, g => Assert.Equal("0", g.frequencyCountText.text));
            Assert.Empty(p.Errors);
        }
    }
}
