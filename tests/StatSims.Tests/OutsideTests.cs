/*
 * Drives three scenes started by name instead of from the menu: the statling data-type sorter, the
 * older frequency table with its histogram view, and the raining letters. Each test opens its
 * scene through Open with a fixed seed and acts on it with Click, Do or Drag. It then advances
 * simulated time with Seconds or Frames so tweens and physics settle, and reads component fields,
 * private ones through Builder.Get. The expected numbers and positions hold for that seed, and
 * every test ends by requiring that the player recorded no errors.
 */
using System;
using System.Linq;
using StatSims.Host;
using StatSims.Host.Scenes;
using TMPro;
using UnityEngine;
using Xunit;

// Issue 9: the scenes outside the menu, opened by name: Data Types (statlings), the legacy frequency
// table, the raining letters.
public class OutsideTests
{
    /// <summary>
    /// Quiet output and a fixed seed, 5 unless one is given, so the spawned statlings and their
    /// values repeat from run to run.
    /// </summary>
    static Player Open(string scene, int seed = 5) { return new Player(new PlayerOptions { Quiet = true, Seed = seed }).StartScene(scene); }

    static string Text(Player p, string name) { return p.Find<TMP_Text>(name).text; }

    /// <summary>
    /// Reads the private _statling field of the grabber on the named bin; it stays null while that
    /// grabber has taken nothing, which the last test relies on.
    /// </summary>
    static Statling Grabbed(Player p, string bin) { return (Statling)Builder.Get(p.Find<StatlingGrabber>(bin), "_statling"); }

    [Fact]
    public void GrabbersSendStatlingsByKindAndTheScaleWeighsThem()
    {
        using (Player p = Open(Outside.DataTypes))
        {
            // Half a second after each click lets that spawn run; both the count text and the
            // spawner's list must then read 4.
            for (int i = 0; i < 4; i++) { p.Click(p.Find("SpawnStatlingButton")); p.Seconds(0.5f); }
            Assert.Equal("4", Text(p, "StatlingCountText"));
            Assert.Equal(4, p.Find<StatlingSpawner>("StatlingSpawner").statlings.Count);

            // Each grab takes one statling away from the spawner, so over the four bins the count
            // text steps down 3, 2, 1, 0.
            p.Do("click:GrabBinaryButton");
            Statling s = Grabbed(p, "BinaryBin");
            // The binary bin sorts by shape: a circle goes to GrabPosCircle and anything else to
            // GrabPosSquare, compared on x to 3 places, and only a circle carries a
            // CircleCollider2D.
            Assert.Equal(p.Find(s.shape == Statling.Shape.CIRCLE ? "GrabPosCircle" : "GrabPosSquare").transform.position.x, s.transform.position.x, 3);
            Assert.Equal(s.shape == Statling.Shape.CIRCLE, s.coll2D is CircleCollider2D);
            Assert.Equal("3", Text(p, "StatlingCountText"));

            p.Do("click:GrabCategoricalButton");
            s = Grabbed(p, "CategoricalBin");
            string colour = s.colorName.ToString();
            // Keeping the first letter and lower-casing the rest turns the upper-case enum name
            // into the grab position's name.
            Assert.Equal(p.Find("GrabPos" + colour[0] + colour.Substring(1).ToLower()).transform.position.x, s.transform.position.x, 3);
            Assert.Equal("2", Text(p, "StatlingCountText"));

            p.Do("click:GrabOrderedButton");
            s = Grabbed(p, "OrderedBin");
            string size = s.size.ToString();
            // A size of MEDIUM, for instance, looks for GrabPosMedium.
            Assert.Equal(p.Find("GrabPos" + size[0] + size.Substring(1).ToLower()).transform.position.x, s.transform.position.x, 3);
            // The size must agree with the x scale: under 5 is SMALL, 5 up to 7 is MEDIUM, and 7
            // or more is LARGE, so a scale of 6 means MEDIUM.
            Assert.Equal(s.size, s.transform.localScale.x < 5 ? Statling.Size.SMALL : s.transform.localScale.x < 7 ? Statling.Size.MEDIUM : Statling.Size.LARGE);
            Assert.Equal("1", Text(p, "StatlingCountText"));

            Assert.Equal("0", Text(p, "ScaleText"));           // its first weighing ended long ago
            p.Do("click:GrabContinuousButton");
            p.Seconds(1f);
            s = Grabbed(p, "ContinuousBin");
            Assert.Equal("0", Text(p, "StatlingCountText"));
            // Mass is half the x scale, so a statling scaled 6 weighs 3.
            Assert.Equal(s.transform.localScale.x / 2f, s.rb2D.mass, 4);
            // The scale shows the mass rounded to two places, so 3.456 reads "3.46".
            Assert.Equal((Mathf.Round(s.rb2D.mass * 100f) / 100f).ToString(), Text(p, "ScaleText"));

            RectTransform panel = (RectTransform)p.Find("InfoPanel").transform;
            // The info toggle on brings the panel to y 0, and off returns it to y 200.1.
            p.Do("set:InfoToggle=true");
            Assert.Equal(0f, panel.localPosition.y, 3);
            p.Do("set:InfoToggle=false");
            Assert.Equal(200.1f, panel.localPosition.y, 3);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void AutofillSortsTheAgesIntoEqualIntervalsAndTheViewStacksAHistogramAndBack()
    {
        using (Player p = Open(Outside.FrequencyTable, 3))   // seed 3: statlings tweened onto one spot stay in their capsule
        {
            IntervalDivider divider = p.Find<IntervalDivider>("IntervalDivider");
            // The divider spans 20 to 30; only active capsules are kept, in the manager's order,
            // which is the order of the interval texts.
            Assert.Equal((20f, 30f), (divider.startPoint, divider.endPoint));
            DataCapsule[] capsules = p.Find<DataCapsuleManager>("DataCapsuleManager").dataCapsules.Where(c => c.activeSelf).Select(c => c.GetComponent<DataCapsule>()).ToArray();
            // Four equal widths of 2.5; each interval after the first starts 0.1 past the previous
            // end and is shown to one decimal.
            Assert.Equal(new[] { "(20.0, 22.5)", "(22.6, 25.0)", "(25.1, 27.5)", "(27.6, 30.0)" }, capsules.Select(c => c.intervalText.text));

            p.Click(p.Find("AutofillButton"));
            p.Seconds(3.5f);
            // After 3.5 s of autofill, each of the twelve statlings is a child of a capsule whose
            // interval, bounds included, holds its number.
            OldStatling[] statlings = UnityEngine.Object.FindObjectsOfType<OldStatling>();
            Assert.Equal(12, statlings.Length);
            foreach (OldStatling s in statlings)
            {
                DataCapsule c = s.transform.parent.GetComponent<DataCapsule>();
                Assert.InRange(s.number, c.interval.x, c.interval.y);
                Assert.True(s.inCorrectBin);
            }

            p.Click(p.Find("ChangeViewButton"));
            p.Seconds(8.5f);   // the turn, the stacking, then the bars rise one after another
            Assert.Equal(SimDirectorFTH.ViewMode.HISTOGRAM, SimDirectorFTH.viewMode);
            // The container turns 90 degrees, so the capsules' rows stand up as histogram columns.
            Assert.Equal(90f, p.Find("FTHContainer").transform.eulerAngles.z, 3);
            // With seed 3 the twelve statlings fall 1, 5, 1, 5 into the four capsules.
            Assert.Equal(new[] { 1, 5, 1, 5 }, capsules.Select(c => c.frequencyCount));
            foreach (DataCapsule c in capsules)
            {
                Transform[] stack = c.statlingsInBin.Select(g => g.transform).ToArray();
                // Once stacked, each list is ordered by number, smallest at the bottom.
                Assert.Equal(stack.Select(t => t.GetComponent<OldStatling>().number).OrderBy(n => n), stack.Select(t => t.GetComponent<OldStatling>().number));
                for (int i = 0; i < stack.Length; i++)
                {
                    Assert.Equal(c.histogramStartPos.position.x, stack[i].position.x, 3);
                    // For a stack of five this puts the centres 1, 3, 5, 7 and 9 above the start.
                    Assert.Equal(c.histogramStartPos.position.y + 1f + 2f * i, stack[i].position.y, 3);   // 10 units / 5 / 1.5 high, 1.5 apart
                }
                // The bar sits 2/3 above the top statling's centre, so over a stack of five it is
                // at start + 9.667.
                Assert.Equal(stack.Last().position.y + 2f / 3f, c.histogramBar.transform.position.y, 3);
            }
            Assert.Equal(1f, p.Find<UnityEngine.UI.Image>("FakeHistogram").color.a, 3);        // the histogram is complete
            // Behind the finished bars every statling is faded to alpha 0.
            Assert.All(statlings, s => Assert.Equal(0f, s.GetComponent<SpriteRenderer>().color.a, 3));
            foreach (DataCapsule c in capsules) c.resetStatlings();                           // restacks the shrunk statlings
            p.Seconds(8f);

            p.Click(p.Find("ChangeViewButton"));
            p.Seconds(2.5f);
            Assert.Equal(SimDirectorFTH.ViewMode.FREQUENCY_TABLE, SimDirectorFTH.viewMode);
            Assert.Equal(0f, p.Find("FTHContainer").transform.eulerAngles.z, 3);
            // Switching back to the table empties every capsule's stack list.
            Assert.All(capsules, c => Assert.Empty(c.statlingsInBin));
            Assert.All(capsules, c => Assert.Equal(1f, c.intervalText.color.a, 3));   // the switch faded the interval texts back in
            // Each statling is back in its correct bin, unfrozen, dynamic and colliding again, at
            // a world scale of 0.8.
            Assert.All(statlings, s => Assert.True(s.inCorrectBin && !s.frozen && !s.rb2D.isKinematic && s.coll2D.enabled));
            Assert.All(statlings, s => Assert.Equal(0.8f, s.transform.lossyScale.x, 3));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void AWrongDropGoesBackToTheMainBinAndHandSortedStacksHoldTheirCounts()
    {
        using (Player p = Open(Outside.FrequencyTable))
        {
            // Two statlings found by object name; the drags below show that both are accepted by
            // s24's capsule.
            OldStatling s24 = p.Find<OldStatling>("Statling24"), s23 = p.Find<OldStatling>("Statling23");
            p.Drag(s24.gameObject, new Vector3(-6f, -3f));                   // in no capsule
            p.Seconds(1.5f);
            // A drop that lands in no capsule sends the statling back to within 0.5 of MainBin
            // after 1.5 s.
            Assert.True(Vector3.Distance(p.Find("MainBin").transform.position, s24.transform.position) < 0.5f);

            // correctCapsule is the capsule whose interval holds this statling's number.
            DataCapsule capsule = s24.correctCapsule.GetComponent<DataCapsule>();
            p.Drag(s24.gameObject, capsule.transform.position);
            p.Drag(s23.gameObject, capsule.transform.position + new Vector3(1f, 0f));
            p.Seconds(1.5f);
            Assert.Equal(new[] { s24.gameObject, s23.gameObject }, capsule.statlingsInBin);   // what its histogram stacks

            s23.transform.position = new Vector3(-6f, -16f);                 // fallen below the fall limit
            // One frame is enough for the capsule to drop the fallen s23 from its list.
            p.Frames(1);
            Assert.Equal(new[] { s24.gameObject }, capsule.statlingsInBin);

            s24.number = 99;                                                 // as if new intervals left it in none
            // findCapsule recomputes correctCapsule from the changed number.
            s24.findCapsule();
            p.Drag(s24.gameObject, capsule.transform.position + new Vector3(0.5f, 0f));
            p.Seconds(1.5f);
            // The capsule refuses s24 now, so its list stays empty.
            Assert.Empty(capsule.statlingsInBin);
            p.Click(p.Find("AutofillButton"));
            p.Seconds(2.5f);
            Assert.Null(s24.transform.parent);                               // autofill left it out of the capsules
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void TheWordsLettersDropAndEachSplashMakesDroplets()
    {
        using (Player p = Open(Outside.RainingLetters))
        {
            // With the default seed the word shown is CREATE.
            Assert.Equal("CREATE", Text(p, "WordText"));
            Assert.NotEqual(-3f, p.Find<ObjectPoolerScript>("LetterPool").pooledObjects[0].transform.position.x);   // the first letter too drops off the cloud's centre
            LetterDrop splashed = null;
            // Waits up to 240 frames and stops at the first letter drop whose circle collider is
            // off, which is what marks a splash here.
            for (int frame = 0; frame < 240 && splashed == null; frame++)
            {
                p.Frames(1);
                splashed = UnityEngine.Object.FindObjectsOfType<LetterDrop>().FirstOrDefault(d => !d.GetComponent<CircleCollider2D>().enabled);
            }
            Assert.NotNull(splashed);
            // The splashed drop rests between y -4.5 and -3.8.
            Assert.InRange(splashed.transform.position.y, -4.5f, -3.8f);   // on the ground
            TMP_Text letter = splashed.transform.Find("LetterText").GetComponent<TMP_Text>();
            // xUnit's Contains(substring, text) checks that this letter occurs in "CREATE".
            Assert.Contains(letter.text, "CREATE");
            Assert.Equal(Color.clear, letter.color);
            SplashDroplet[] droplets = splashed.GetComponentsInChildren<SplashDroplet>();
            // Eleven droplets are children of the drop, each showing its letter in lower case.
            Assert.Equal(11, droplets.Length);
            Assert.All(droplets, d => Assert.Equal(letter.text.ToLower(), d.letterText.text));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void AGrabberPressedWithNoStatlingShowsTheAddAStatlingTip()
    {
        using (Player p = Open(Outside.DataTypes))
        {
            CanvasGroup tip = p.Find<CanvasGroup>("AddStatlingTip");
            // Nothing has been spawned, so the grabber has no statling to take.
            p.Click(p.Find("GrabOrderedButton"));
            p.Seconds(0.5f);
            // Half a second later the tip is fully shown, the count stays 0 and the bin holds
            // nothing.
            Assert.Equal(1f, tip.alpha, 3);
            Assert.Equal("0", Text(p, "StatlingCountText"));
            Assert.Null(Grabbed(p, "OrderedBin"));
            p.Seconds(2f);
            // Two more seconds fade the tip out again.
            Assert.Equal(0f, tip.alpha, 3);
            Assert.Empty(p.Errors);
        }
    }
}
