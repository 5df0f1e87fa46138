/*
 * Fetches served datasets by id and drives the ObveNex Dataset engine directly. The fetch tests
 * use a headless Player: one fetches sets straight from the service, the other reads a set through
 * a TestingDataset scene. The other tests load small inline CSV strings or generated sets and
 * check several features: categorical generation, bounded and unbounded draws, frequency tables,
 * sampling with and without replacement, the median and cursor traversal. Tests that check draws
 * against fixed counts seed External.SimpleRNG first, so those counts hold for that seed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ObveNex;
using StatSims.Host;
using Xunit;

// Issue 4: CSLEngine.fetchDataset from the dataset service, TestingDataset's wwwDS, and the ObveNex
// calls the build issue's tests leave out.
public class DatasetsTests
{
    // A small ObveNex CSV: a categorical key and two numbers, one row with blank cells.
    const string Pets =
        "<~,Header\ntitle,Pets\n~>,Header\n<~,Attributes\n1,pet,s\n2,age,i:years\n3,weight,n:kg\n~>,Attributes\n<~,Data\n" +
        "pet,age,weight\ncat,3,4.5\ndog,9,20\ncat,1,3.5\n,4,\nbird,2,0.5\ndog,12,30\n~>,Data";

    /// <summary>
    /// Same header and single string attribute as Pets, but the Data block holds no lines at all,
    /// not even the line of key names.
    /// </summary>
    const string NoPets = "<~,Header\ntitle,Pets\n~>,Header\n<~,Attributes\n1,pet,s\n~>,Attributes\n<~,Data\n~>,Data";

    /// <summary>
    /// No ready callback is passed; the tests read ready and setLength straight after, so the load
    /// has to finish inside loadFromCSV.
    /// </summary>
    static Dataset Load(string csv) { var ds = new Dataset(); ds.loadFromCSV(new CSV(csv)); return ds; }

    [Fact]
    public void FetchByIdCallsBackWithTheServedSet()
    {
        // Each Player is disposed by its using block; Quiet and Seed go in through PlayerOptions,
        // and Start runs before any Fetch.
        using (var p = new Player(new PlayerOptions { Quiet = true, Seed = 3 }))
        {
            p.Start();
            // The expected lengths, title and means below are the contents of the served sets,
            // e.g. flanker_base10 in ds1 sums to 83.6 over its 12 rows.
            Dataset ds1 = Datasets.Fetch(p, "ds1"), ds2 = Datasets.Fetch(p, "ds2");
            Assert.Equal(12, ds1.setLength);
            Assert.Equal(83.6 / 12, ds1.mean("flanker_base10"), 9);
            Assert.Equal(15, ds2.setLength);
            Assert.Equal("Bean plant growth after three weeks", ds2.title);
            Assert.Equal(14.68, ds2.mean("height"), 9);
            Assert.Equal(157.0 / 15, ds2.mean("leaves"), 9);

            var log = new List<string>();
            // An id the service doesn't know gives null, and the failure status is written into
            // the optional log list.
            Assert.Null(Datasets.Fetch(p, "ds404", log));
            Assert.Contains("didn't work: 404 Not Found", log);
        }
    }

    [Fact]
    public void TestingDatasetReadsTheServiceCsvThroughWwwDS()
    {
        using (var p = new Player(new PlayerOptions { Quiet = true, Seed = 3 }))
        {
            // Builds the scene straight into the player, without the menu.
            MasterScenes.Build(Datasets.TestingScene, p);
            p.Frames(2); // its first Update generates its own set
            TestingDataset testing = p.Find<TestingDataset>(Datasets.TestingScene);
            var log = new List<string>();
            // Writes lines such as "ds length: 12" and "mean.flanker_base10: " followed by the
            // value into the log.
            Datasets.ReadThroughWwwDS(p, testing, log);
            Assert.Contains("ds length: 12", log);
            // 21 is the length of the "mean.flanker_base10: " prefix; Single also requires the
            // mean to be logged exactly once.
            string mean = log.Single(m => m.StartsWith("mean.flanker_base10: ")).Substring(21);
            // Parsed with the invariant culture, so the machine's culture can't change how the
            // logged number is read.
            Assert.Equal(83.6 / 12, double.Parse(mean, CultureInfo.InvariantCulture), 9);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void CategoricalGenerationPicksOnlyTheListedCategories()
    {
        External.SimpleRNG.SetSeed(7);
        var sp = new SetParam { n = 300 };
        // A string attribute gets no min or max; its values come from the categories added below.
        var shape = new Attr { keyName = "shape", dataType = "s", distribution = "uniform" };
        foreach (string c in new[] { "circle", "square", "triangle" }) shape.addCategory(c);
        sp.addAttr(shape);
        var ds = new Dataset();
        ds.generateNewSet(sp);
        var values = Enumerable.Range(0, ds.setLength).Select(i => ds.itemByIndex(i).valueOf<string>("shape")).ToList();
        Assert.Equal(300, values.Count);
        // With 300 draws each of the three categories appears and no other value does; OrderBy
        // sorts alphabetically, which here equals the listed order.
        Assert.Equal(new[] { "circle", "square", "triangle" }, values.Distinct().OrderBy(v => v));
    }

    [Fact(Timeout = 20000)]   // a draw that can't meet its bound loops on
    public async Task NumbersFromOneBoundAFarMinimumOrNoBoundsAreDrawn()
    {
        // The draws run on a worker task, because xUnit honours Timeout only for async tests.
        await Task.Run(() =>
        {
            // No seed here, so every check is a range wide enough for an unseeded run.
            var sp = new SetParam { n = 50 };
            // score sets only a minimum: its draws have a floor at 8 and no ceiling.
            sp.addAttr(new Attr { keyName = "score", dataType = "n", distribution = "normal", min = 8 });
            // wait has both bounds far from zero; of 50 draws the smallest must lie within 2 of
            // 100 and the largest at or above 104.
            sp.addAttr(new Attr { keyName = "wait", dataType = "n", distribution = "exponential", min = 100, max = 110 });
            // gap has no bounds at all; only its smallest draw is checked.
            sp.addAttr(new Attr { keyName = "gap", dataType = "n", distribution = "exponential" });
            var ds = new Dataset();
            ds.generateNewSet(sp);
            Assert.Equal(50, ds.setLength);
            Assert.InRange(ds.min("score"), 8, 9);
            Assert.InRange(ds.max("score"), 9, 14);   // a normal with deviation 1 above its one bound
            Assert.InRange(ds.min("wait"), 100, 102);
            Assert.InRange(ds.max("wait"), 104, 110);
            Assert.InRange(ds.min("gap"), 0, 1);
        });
    }

    [Theory]
    [InlineData(NoPets, 0)]   // no data rows
    [InlineData("<~,Header\ntitle,Pets\n~>,Header\n<~,Attributes\n1,pet\n~>,Attributes\n<~,Data\ncat\n~>,Data", 1)]   // no usable attribute row
    public void ACsvWithoutDataRowsOrAttributesStillLoads(string csv, int length)
    {
        // Neither CSV throws; the second has an attribute row with no type, yet its one Data line
        // still becomes an item.
        Dataset ds = Load(csv);
        Assert.True(ds.ready);
        Assert.Equal(length, ds.setLength);
    }

    [Fact]
    public void SamplingAnEmptySetGivesAnEmptySample()
    {
        // sample(3) takes copies with replacement by default, yet on zero items it returns an
        // empty set.
        Assert.Equal(0, Load(NoPets).sample(3).setLength);
    }

    [Fact]
    public void CategoricalFreqTableCountsEachCategoryInOrderOfFirstAppearance()
    {
        // With only a key, getFreqTable gives one bin per distinct value.
        FreqTable ft = Load(Pets).getFreqTable("pet");
        Assert.Equal(new[] { "cat", "dog", "bird" }, ft.bins.Select(b => b.category));
        Assert.Equal(new[] { 2, 2, 1 }, ft.bins.Select(b => b.size));
        Assert.Equal(5, ft.totalSize()); // the blank cell is left out
        Assert.Equal(1.0, ft.bins[2].cumFrequency, 12);
        Assert.Empty(Load(Pets).getFreqTable("age").bins); // numbers take the binned table
    }

    [Fact]
    public void SampleWithoutReplacementTakesDistinctItemsAndStopsAtThePopulation()
    {
        External.SimpleRNG.SetSeed(5);
        Dataset pop = Load(Pets);
        // Without replacement, asking for 20 of 6 items is cut to 6 rather than failing.
        Dataset some = pop.sample(4, false), all = pop.sample(20, false);
        Assert.Equal(4, some.setLength);
        // The six ages in Pets are all different, so four distinct ages means four distinct items.
        Assert.Equal(4, Enumerable.Range(0, 4).Select(i => some.itemByIndex(i).valueOf<int>("age")).Distinct().Count());
        // The six ages sum to 3 + 9 + 1 + 4 + 2 + 12 = 31.
        Assert.Equal(6, all.setLength);
        Assert.Equal(31, all.sum("age"), 9); // every item once
        Assert.True(all.ready);
    }

    [Fact]
    public void SampleWithReplacementTakesCopiesPastThePopulationSize()
    {
        External.SimpleRNG.SetSeed(5);
        Dataset pop = Load(Pets);
        // 30 draws from 6 items must repeat items, which only drawing with replacement allows.
        Dataset s = pop.sample(30);
        var ages = Enumerable.Range(0, 30).Select(i => s.itemByIndex(i).valueOf<int>("age")).ToList();
        Assert.Equal(30, s.setLength);
        Assert.All(ages, a => Assert.Contains(a, new[] { 3, 9, 1, 4, 2, 12 }));
        Assert.Equal(ages.Average(), s.mean("age"), 9);
        // Changes the age in the sample's first item only; the check below reads the population.
        s.itemByIndex(0).newKeyValue("age", "999");
        Assert.Equal(31, pop.sum("age"), 9); // the sample holds copies
    }

    [Theory]
    [InlineData("age", 3.5)]    // 1 2 3 4 9 12: even count, the mean of the middle two
    [InlineData("weight", 4.5)] // 0.5 3.5 4.5 20 30 (the blank cell left out): odd count
    public void MedianTakesTheMiddleOfTheSortedValues(string key, double median)
    {
        Assert.Equal(median, Load(Pets).median(key), 9);
    }

    [Fact]
    public void TraversalWalksEveryItemInOrderAndStopsOneStepOutside()
    {
        Dataset ds = Load(Pets);
        var ages = new List<int>();
        // moveFirst, then moveNext until EOS, visits indexes 0 to 5 in load order.
        for (ds.moveFirst(); !ds.EOS; ds.moveNext()) ages.Add(ds.currentItem().valueOf<int>("age"));
        Assert.Equal(new[] { 3, 9, 1, 4, 2, 12 }, ages);
        // The loop's last step already reached 6; one more moveNext returns 6 again.
        Assert.Equal(6, ds.moveNext()); // stays just past the end
        Assert.Equal(12, ds.lastItem().valueOf<int>("age"));
        // moveLast returns index 5, the last one.
        Assert.Equal(5, ds.moveLast());
        Assert.Equal(2, ds.previousItem().valueOf<int>("age"));
        ds.moveFirst();
        // movePrevious returning 0 on the next line shows that nextItem also moved the cursor,
        // from 0 to 1.
        Assert.Equal(9, ds.nextItem().valueOf<int>("age"));
        Assert.Equal(0, ds.movePrevious());
        Assert.False(ds.BOS);
        // From 0 the cursor steps out to -1, where BOS turns true.
        Assert.Equal(-1, ds.movePrevious());
        Assert.Equal(-1, ds.movePrevious()); // stays just before the start
        Assert.True(ds.BOS);
        // firstItem reads index 0 even while the cursor sits at -1.
        Assert.Equal(3, ds.firstItem().valueOf<int>("age"));
    }
}
