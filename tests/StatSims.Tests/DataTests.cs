using System;
using System.Linq;
using ObveNex;
using Xunit;

// Issue 2, point 8: the ObveNex data engine and MathX, called directly.
public class DataTests
{
    static double[] Values(Dataset ds, string key)
    {
        return Enumerable.Range(0, ds.setLength).Select(i => ds.itemByIndex(i).valueOf<double>(key)).ToArray();
    }

    static Dataset Load(string csv, DsReadyDelegate ready = null)
    {
        var ds = new Dataset();
        ds.loadFromCSV(new CSV(csv), ready);
        return ds;
    }

    [Fact]
    public void GeneratedNumericSetStaysWithinItsBounds()
    {
        External.SimpleRNG.SetSeed(7);
        var sp = new SetParam { n = 400 };
        sp.addAttr(new Attr { keyName = "u", dataType = "n", distribution = "uniform", min = 5, max = 10 });
        sp.addAttr(new Attr { keyName = "size", dataType = "i", distribution = "normal", min = 20, max = 30 });
        sp.addAttr(new Attr { keyName = "eyesight", dataType = "n", distribution = "exponential", min = 0, max = 50 });
        Dataset got = null;
        var ds = new Dataset();
        ds.onReady(d => got = d);
        ds.generateNewSet(sp);

        Assert.Same(ds, got);
        Assert.Equal(400, ds.setLength);
        Assert.All(Values(ds, "u"), v => Assert.InRange(v, 5, 10));
        Assert.All(Values(ds, "size"), v => { Assert.InRange(v, 20, 30); Assert.Equal(Math.Round(v), v); });
        Assert.All(Values(ds, "eyesight"), v => Assert.InRange(v, 0, 50));
        Assert.InRange(ds.mean("size"), 24, 26); // centred on the bounds' midpoint
        Assert.True(ds.ready);
    }

    const string Scores =
        "<~,Header\ntitle,Scores\nuProp,id\n~>,Header\n<~,Attributes\n3,score,n:points,Score\n1,id,i\n2,name,s\n~>,Attributes\n<~,Data\n" +
        "id,name,score\r\n10,Lee,7.5\r\n9,Ann,\r\n100,Bo,6<br>2,Cy,9.25\n~>,Data\n";

    [Theory]
    [InlineData("id", "2 9 10 100")]    // "i": as whole numbers, not as text
    [InlineData("score", "100 10 2 9")] // "n": 6 7.5 9.25 10.5
    [InlineData("name", "9 100 2 10")]  // "s": Ann Bo Cy Lee
    public void SortOnOrdersByTheDeclaredType(string key, string ids)
    {
        Dataset ds = Load(Scores.Replace("9,Ann,", "9,Ann,10.5"));
        ds.sortOn(key);
        Assert.Equal(ids, string.Join(" ", Enumerable.Range(0, 4).Select(i => ds.itemByIndex(i).value("id"))));
    }

    [Fact]
    public void FreqTableCountsAddUpAndItsIntervalsCoverTheRange()
    {
        External.SimpleRNG.SetSeed(7);
        var sp = new SetParam { n = 500 };
        sp.addAttr(new Attr { keyName = "x", dataType = "n", distribution = "uniform", min = 0, max = 100 });
        var ds = new Dataset();
        ds.generateNewSet(sp);
        double lo = ds.min("x"), hi = ds.max("x");
        FreqTable ft = ds.getFreqTable("x", 8, lo, hi);

        Assert.Equal(8, ft.bins.Count);
        Assert.Equal(ds.setLength, ft.totalSize()); // every item in one bin
        Assert.Equal(lo, ft.bins[0].floor);
        Assert.Equal(hi, ft.bins[7].ceiling);
        for (int i = 1; i < 8; i++) Assert.Equal(ft.bins[i - 1].ceiling, ft.bins[i].floor);
        Assert.Equal(1.0, ft.bins[7].cumFrequency, 12);

        // Bins are [floor, ceiling) but the last one is closed, so a value on the top edge counts.
        Dataset edges = Load(Scores.Replace("9,Ann,", "9,Ann,10").Replace("7.5", "5").Replace("9.25", "8")); // 5 10 6 8
        Assert.Equal(new[] { 1, 1, 2 }, edges.getFreqTable("score", 3, 4, 10).bins.Select(b => b.size));
    }

    [Fact]
    public void CsvIsReadIntoADataset()
    {
        Dataset got = null;
        Dataset ds = Load(Scores, d => got = d);
        Assert.Same(ds, got);
        Assert.Equal("Scores", ds.title);
        Assert.Equal(4, ds.setLength);                 // the header row of key names is not an item
        Assert.Equal("9", ds.itemByIndex(1).value("id")); // columns follow the attributes' order numbers
        Assert.Equal("Ann", ds.itemByIndex(1).value("name"));
        Assert.Null(ds.itemByIndex(1).value("score"));   // a blank cell
        Assert.Equal((7.5 + 6 + 9.25) / 3, ds.mean("score"), 12);
        Assert.Equal(121, ds.sum("id"));
        Assert.Equal(9.25, ds.max("score"));
        Assert.Equal(6, ds.min("score"));

        ds.loadFromCSV(new CSV(Scores)); // a filled Dataset is not filled again
        Assert.Equal(4, ds.setLength);
    }

    // MathX against known values (scipy), one case per branch of each function.
    [Theory]
    [InlineData(0.0005, 1999.4232786363486)] // near zero
    [InlineData(0.5, 1.7724538509055159)]    // below 1: shifted up
    [InlineData(4.5, 11.63172839656745)]     // reduced into [1,2)
    [InlineData(15, 87178291200.0)]          // 12 and above: exp(logGamma)
    public void GammaMatchesKnownValues(double x, double expected)
    {
        Assert.Equal(1, MathX.gamma(x) / expected, 6);
    }

    [Fact]
    public void GammaOfLargeOrNonPositiveArguments()
    {
        Assert.Equal(double.PositiveInfinity, MathX.gamma(172));
        Assert.Throws<ArgumentOutOfRangeException>(() => MathX.gamma(0));
        Assert.Throws<ArgumentOutOfRangeException>(() => MathX.gamma(-1.5));
    }

    [Fact]
    public void BetaMatchesKnownValues()
    {
        Assert.Equal(1.0 / 12, MathX.beta(2, 3), 9);
        Assert.Equal(Math.PI, MathX.beta(0.5, 0.5), 6);
        Assert.Equal(0.036815538909255395, MathX.beta(2.5, 3.5), 9);
    }

    [Theory]
    [InlineData(0, 0.5)]
    [InlineData(1.96, 0.9750021048517795)]    // |z| < 2
    [InlineData(-1, 0.15865525393145707)]
    [InlineData(-2.5, 0.006209665325776134)]  // 2 <= |z| < 6
    [InlineData(7, 1.0)]                      // |z| >= 6
    public void GaussIsTheStandardNormalCdf(double z, double expected)
    {
        Assert.Equal(expected, MathX.Gauss(z), 7);
    }

    [Theory]
    [InlineData(2, 10, 0.0733880347707404)]
    [InlineData(-2, 10, 0.0733880347707404)]  // two-tailed: the sign doesn't matter
    [InlineData(2.228, 10, 0.05001177181711134)]
    [InlineData(3, 4, 0.039941968071718834)]
    [InlineData(0, 5, 1.0)]                    // log(1 + y) not taken for tiny y
    public void StudentIsTheTwoTailedP(double t, double df, double expected)
    {
        Assert.Equal(expected, MathX.Student(t, df), 4);
    }
}
