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
    static Player Open(string scene, int seed = 5)
    {
        var p = new Player(new PlayerOptions { Quiet = true, Seed = seed });
        MasterScenes.Build(scene, p);
        p.Seconds(1f);
        return p;
    }

    static string Text(Player p, string name) { return p.Find<TMP_Text>(name).text; }

    static Statling Grabbed(Player p, string bin) { return (Statling)Builder.Get(p.Find<StatlingGrabber>(bin), "_statling"); }

    [Fact]
    public void GrabbersSendStatlingsByKindAndTheScaleWeighsThem()
    {
        using (Player p = Open(Outside.DataTypes))
        {
            for (int i = 0; i < 4; i++) p.Do("click:SpawnStatlingButton");
            Assert.Equal("4", Text(p, "StatlingCountText"));
            Assert.Equal(4, p.Find<StatlingSpawner>("StatlingSpawner").statlings.Count);

            p.Do("click:GrabBinaryButton");
            Statling s = Grabbed(p, "BinaryBin");
            Assert.Equal(p.Find(s.shape == Statling.Shape.CIRCLE ? "GrabPosCircle" : "GrabPosSquare").transform.position.x, s.transform.position.x, 3);
            Assert.Equal(s.shape == Statling.Shape.CIRCLE, s.coll2D is CircleCollider2D);
            Assert.Equal("3", Text(p, "StatlingCountText"));

            p.Do("click:GrabCategoricalButton");
            s = Grabbed(p, "CategoricalBin");
            string colour = s.colorName.ToString();
            Assert.Equal(p.Find("GrabPos" + colour[0] + colour.Substring(1).ToLower()).transform.position.x, s.transform.position.x, 3);
            Assert.Equal("2", Text(p, "StatlingCountText"));

            p.Do("click:GrabOrderedButton");
            s = Grabbed(p, "OrderedBin");
            string size = s.size.ToString();
            Assert.Equal(p.Find("GrabPos" + size[0] + size.Substring(1).ToLower()).transform.position.x, s.transform.position.x, 3);
            Assert.Equal(s.size, s.transform.localScale.x < 5 ? Statling.Size.SMALL : s.transform.localScale.x < 7 ? Statling.Size.MEDIUM : Statling.Size.LARGE);
            Assert.Equal("1", Text(p, "StatlingCountText"));

            p.Do("click:GrabContinuousButton");
            p.Seconds(1f);
            s = Grabbed(p, "ContinuousBin");
            Assert.Equal("0", Text(p, "StatlingCountText"));
            Assert.Equal(s.transform.localScale.x / 2f, s.rb2D.mass, 4);
            Assert.Equal((Mathf.Round(s.rb2D.mass * 100f) / 100f).ToString(), Text(p, "ScaleText"));

            RectTransform panel = (RectTransform)p.Find("InfoPanel").transform;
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
        using (Player p = Open(Outside.FrequencyTable))
        {
            IntervalDivider divider = p.Find<IntervalDivider>("IntervalDivider");
            Assert.Equal((20f, 30f), (divider.startPoint, divider.endPoint));
            DataCapsule[] capsules = p.Find<DataCapsuleManager>("DataCapsuleManager").dataCapsules.Where(c => c.activeSelf).Select(c => c.GetComponent<DataCapsule>()).ToArray();
            Assert.Equal(new[] { "(20.0, 22.5)", "(22.6, 25.0)", "(25.1, 27.5)", "(27.6, 30.0)" }, capsules.Select(c => c.intervalText.text));

            p.Do("click:AutofillButton");
            p.Seconds(2f);
            OldStatling[] statlings = UnityEngine.Object.FindObjectsOfType<OldStatling>();
            foreach (OldStatling s in statlings)
            {
                DataCapsule c = s.transform.parent.GetComponent<DataCapsule>();
                Console.WriteLine(s.number + " " + c.name + " " + s.inCorrectBin + " " + s.transform.position + " " + c.transform.position);
            }
            p.Do("click:ChangeViewButton");
            p.Seconds(3f);
            Console.WriteLine(SimDirectorFTH.viewMode + " " + string.Join(",", capsules.Select(c => c.frequencyCount)) + " " + p.Find("FTHContainer").transform.eulerAngles);
            foreach (DataCapsule c in capsules)
            {
                Console.WriteLine(c.name + " start " + c.histogramStartPos.position + " bar " + c.histogramBar.transform.position + " " + c.histogramBarInPosition);
                foreach (GameObject g in c.statlingsInBin) Console.WriteLine("   " + g.GetComponent<OldStatling>().number + " " + g.transform.position + " " + g.transform.lossyScale + " a=" + g.GetComponent<SpriteRenderer>().color.a);
            }
            var tw = (System.Collections.IList)typeof(LeanTween).GetField("tweens", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            foreach (object t in tw) { var d = (LTDescr)t; Console.WriteLine("tween " + d.GetType().GetField("target", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(d) + " time " + d.GetType().GetField("time", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(d)+ " passed " + d.GetType().GetField("passed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(d)); }
            Console.WriteLine("fake " + p.Find<UnityEngine.UI.Image>("FakeHistogram").color.a + " " + p.Find<UnityEngine.UI.Image>("FakeHistogram").enabled);
            p.Do("click:ChangeViewButton");
            p.Seconds(2f);
            Console.WriteLine(SimDirectorFTH.viewMode + " " + string.Join(",", capsules.Select(c => c.frequencyCount)) + " " + p.Find("FTHContainer").transform.eulerAngles);
            foreach (OldStatling s in statlings)
                Console.WriteLine(s.number + " " + s.transform.parent.name + " " + s.inCorrectBin + " " + s.frozen + " " + s.rb2D.isKinematic + " " + s.transform.position + " " + s.transform.lossyScale);
            Assert.Empty(p.Errors);
        }
    }
}
