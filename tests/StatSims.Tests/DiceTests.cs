/*
 * Plays the single-die and dice sims in a headless Player opened from the menu. The tests press
 * buttons and advance seconds or frames, then check the dice physics, the bar graph, on-screen
 * texts and the records the sim writes to the player's services. A reported value is checked
 * against the die itself: the die must be at rest with that face up, and only the bar for that
 * value or dice sum may hold a count. Other tests press and hold Roll, change the dice while a die
 * shrinks or numbers move to the graph, push the dice count to its limits and check that the roll
 * tooltip's fade-out is cancelled.
 */
using System.Collections.Generic;
using System.Linq;
using StatSims.Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 7: the single-die and dice sims, played from the menu.
public class DiceTests
{
    /// <summary>
    /// Opens the named sim from the menu, with seed 7 unless another is given.
    /// </summary>
    static Player Open(string simTag, int seed = 7) { return Sims.Open(simTag, seed); }

    static DieManager Manager(Player p) { return p.Find<DieManager>("DieManager"); }
    static Vector2[] Bars(Player p) { return p.Find<WMG_Series>("BarSeries").pointValues.ToArray(); }
    static string Text(Player p, string name) { return p.Find<TextMeshProUGUI>(name).text; }
    /// <summary>
    /// Records are matched on their "code": text; the trailing comma keeps code 1 from also
    /// matching 10 or 12.
    /// </summary>
    static List<string> Records(Player p, int code) { return p.Services.Records.Where(r => r.Contains("\"code\":" + code + ",")).ToList(); }
    /// <summary>
    /// Presses, then waits half a second by default so animations and physics move on before the
    /// next check.
    /// </summary>
    static void Click(Player p, string name, float seconds = 0.5f) { p.Click(p.Find(name)); p.Seconds(seconds); }

    /// <summary>The die rests (velocity exactly zero) with the face it reports pointing up.</summary>
    static void AssertRestsShowing(Die die)
    {
        // Exactly zero velocity, not just small.
        Assert.Equal(Vector3.zero, die.GetComponent<Rigidbody>().velocity);
        Assert.InRange(die.rolledValue, 1, 6);
        // faces is a private field read through Builder.Get; index rolledValue - 1 holds the local
        // direction of that face.
        var faces = (Vector3[])Builder.Get(die, "faces");
        // A dot product above 0.99 allows about 8 degrees of tilt from straight up.
        Assert.True(Vector3.Dot(Vector3.up, die.transform.TransformDirection(faces[die.rolledValue - 1])) > 0.99f);
    }

    [Fact]
    public void SingleDieRolledOnceCountsItsUpFace()
    {
        using (Player p = Open("stat_singleDie"))
        {
            // One die has six groups, one per face.
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, Manager(p).graph.groups.ToArray());
            // Eight seconds let the roll come to rest and its count reach the graph.
            Click(p, "RollButton", 8f);

            Die die = Assert.Single(Manager(p).allDice);
            AssertRestsShowing(die);
            int v = die.rolledValue;
            Assert.Equal("ROLLED VALUE: " + v, Text(p, "RolledValueText"));
            Assert.Equal(Enumerable.Range(1, 6).Select(x => x == v ? 1f : 0f), Bars(p).Select(b => b.y));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void ThreeDiceCountTheSumOfTheirUpFacesAndRemovingOneRebuildsTheGroups()
    {
        using (Player p = Open("stat_dice"))
        {
            // Two adds take the start die to three dice, whose sums run from 3 to 18: 16 groups
            // starting at 3.
            Click(p, "AddDieButton", 1f);
            Click(p, "AddDieButton", 1f);
            Assert.Equal(Enumerable.Range(3, 16).Select(x => x.ToString()), Manager(p).graph.groups.ToArray());

            Click(p, "RollButton", 8f);
            Die[] dice = Manager(p).allDice;
            Assert.Equal(3, dice.Length);
            foreach (Die d in dice) AssertRestsShowing(d);
            int total = dice.Sum(d => d.rolledValue);
            Assert.Equal("ROLLED VALUE: " + total, Text(p, "RolledValueText"));
            Assert.Equal(Enumerable.Range(3, 16).Select(x => x == total ? 1f : 0f), Bars(p).Select(b => b.y));

            // Removing a die rebuilds the groups as 2..12 (11 groups) and sets every bar back to
            // zero.
            Click(p, "RemoveDieButton");
            Assert.Equal(2, Manager(p).allDice.Length);
            Assert.Equal(Enumerable.Range(2, 11).Select(x => x.ToString()), Manager(p).graph.groups.ToArray());
            Assert.Equal(Enumerable.Range(2, 11).Select(x => new Vector2(x, 0)), Bars(p));

            // The number after each action name counts that action's presses, e.g. the second add
            // carries 2.
            List<string> presses = Records(p, GScode.PRESS_BUTTON);
            Assert.Equal(4, presses.Count);
            Assert.All(presses, r => Assert.Contains("\"writer\":\"stat_dice\"", r));
            Assert.Contains("[\"addDie\",2]", presses[1]);
            Assert.Contains("[\"rollDice\",1]", presses[2]);
            Assert.Contains("[\"removeDie\",1]", presses[3]);
            // The last value update records the change from 3 dice to 2.
            Assert.Contains("[\"dice\",3,2]", Records(p, GScode.UPDATE_VALUE).Last());
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void HoldingRollRepeatsFasterAndReleasingRestoresTime()
    {
        using (Player p = Open("stat_dice"))
        {
            Click(p, "AddDieButton", 1f);
            Click(p, "AddDieButton", 1f);
            // Down without Up holds the button; after three seconds of holding, time runs faster
            // than 5x.
            p.Down(p.Find("RollButton"));
            p.Seconds(3f);
            Assert.True(Time.timeScale > 5f);
            p.Up(p.Find("RollButton"));
            p.Seconds(1f);
            Assert.Equal(1f, Time.timeScale);
            // Six more seconds let the last rolls finish before they are counted.
            p.Seconds(6f);

            string shown = Text(p, "TimesRolledText");
            Assert.StartsWith("Times Rolled: ", shown);
            int rolls = int.Parse(shown.Substring("Times Rolled: ".Length));
            Assert.True(rolls > 5);
            // Each roll adds one to a single bar, so the bars sum to the times rolled.
            Assert.Equal(rolls, Bars(p).Sum(b => b.y));
            // The hold writes one spiggot record, whose first two numbers both equal the roll
            // count.
            string spiggot = Assert.Single(Records(p, GScode.SPIGGOT_ACTION));
            Assert.Contains("[\"rollDice\"," + rolls + "," + rolls + ",", spiggot);

            p.Down(p.Find("RollButton"));                          // a second hold too starts at 1x
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void TheDiceCannotChangeWhileADieShrinksOrTheNumbersFlyToTheGraph()
    {
        using (Player p = Open("stat_dice"))
        {
            Click(p, "AddDieButton", 1f);
            Click(p, "AddDieButton", 1f);
            p.Click(p.Find("RemoveDieButton"));                    // twice within the 0.1 s shrink: 3, 2, 1
            Click(p, "RemoveDieButton", 1f);
            List<string> counts = Records(p, GScode.UPDATE_VALUE);
            Assert.Contains("[\"dice\",3,2]", counts[counts.Count - 2]);
            Assert.Contains("[\"dice\",2,1]", counts.Last());

            Click(p, "AddDieButton", 1f);
            p.Click(p.Find("RemoveDieButton"));                    // 2, 1 and the last die stays
            Click(p, "RemoveDieButton", 1f);
            // However many removes are pressed, one die stays.
            Assert.Single(Manager(p).allDice);

            Click(p, "AddDieButton", 1f);
            p.Click(p.Find("RollButton"));
            // Steps one frame at a time, at most 600, until the manager's private flag shows the
            // numbers moving, so the add below lands in that phase.
            for (int i = 0; i < 600 && !(bool)Builder.Get(Manager(p), "_moveNumbersIsRunning"); i++) p.Frames(1);
            Click(p, "AddDieButton", 4f);                          // while the numbers fly to the graph
            // The add did nothing: two dice remain and the graph still counts their sum on the
            // 2..12 groups.
            Assert.Equal(2, Manager(p).allDice.Length);
            int total = Manager(p).allDice.Sum(d => d.rolledValue);
            Assert.Equal(Enumerable.Range(2, 11).Select(x => x == total ? 1f : 0f), Bars(p).Select(b => b.y));
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void TheLastDieCannotBeRemovedNorAThirteenthAdded()
    {
        using (Player p = Open("stat_dice"))
        {
            // With one die Remove starts not interactable, and clicking it writes no press record.
            Assert.False(p.Find<Button>("RemoveDieButton").interactable);
            Click(p, "RemoveDieButton");
            Assert.Single(Manager(p).allDice);
            Assert.Empty(Records(p, GScode.PRESS_BUTTON));

            // Eleven adds take one die to twelve, after which Add turns not interactable.
            for (int i = 0; i < 11; i++) Click(p, "AddDieButton", 0.1f);
            Assert.False(p.Find<Button>("AddDieButton").interactable);
            Click(p, "AddDieButton");
            Assert.Equal(12, Manager(p).allDice.Length);
            // Twelve dice sum from 12 to 72, which gives 61 groups.
            Assert.Equal(Enumerable.Range(12, 61).Select(x => x.ToString()), Manager(p).graph.groups.ToArray());
            // Only the eleven adds that took effect are recorded.
            Assert.Equal(11, Records(p, GScode.PRESS_BUTTON).Count);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void TheRollTooltipStaysWhenThePointerComesBackDuringItsFadeOut()
    {
        using (Player p = Open("stat_dice"))
        {
            Vector3 zone = p.Find("RollTooltipZone").transform.position;
            p.PointAt(zone);
            p.Seconds(0.5f);
            Assert.True(p.Find("Tooltip2").activeSelf);
            // Moving 5 units up leaves the zone for three frames, starting the fade-out.
            p.PointAt(zone + Vector3.up * 5);
            p.Frames(3);
            p.PointAt(zone);
            p.Seconds(1f);
            // Coming back cancels the fade: the tooltip is still active at full alpha.
            Assert.Equal((true, 1f), (p.Find("Tooltip2").activeSelf, p.Find<CanvasGroup>("Tooltip2").alpha));
            Assert.Empty(p.Errors);
        }
    }
}
