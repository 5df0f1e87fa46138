/*
 * Builds five sim prefabs in code, one for each distribution explorer, and tags each builder with
 * a SimPrefab attribute. Each builder makes a root with its SimDirector and event manager, a curve
 * graph through Graph, and sliders through SliderWithText. It then adds a generator that holds the
 * graph, the series and the sliders, and every slider change calls the generator's
 * generateDistribution. MeanLine adds a second bar graph on the same axes and a mean line manager,
 * which each builder then hooks to the mean toggle. The tuples at the top feed every slider range
 * and graph axis.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static StatSims.Host.Builder;

namespace StatSims.Host
{
    /// <summary>
    /// The five distribution explorers' prefabs (normal, binomial, F, t, chi-squared): a curve graph
    /// redrawn from sliders, a mean line with its toggle and text, and each sim's own managers.
    /// The inspector values are the tables at the top; the learner's controls are named in them.
    /// </summary>
    public static class Explorers
    {
        // ---- inspector values ----
        // Slider: (min, max, start, whole numbers, decimals shown).
        static readonly (float min, float max, float value, bool whole, int decimals)
            NDSampleSize = (10, 500, 100, true, 0), NDMean = (0, 100, 50, true, 0), NDVariance = (4, 400, 100, true, 0),
            BDTrials = (1, 30, 10, true, 0), BDProb = (0, 1, 0.5f, false, 2),
            FD1 = (1, 30, 5, true, 0), FD2 = (1, 30, 10, true, 0),
            TDSampleSize = (2, 30, 10, true, 0),
            XSDf = (1, 50, 10, true, 0);

        // Curve graphs: groups, labels shown every (skip + 1)-th, x axis, y axis maximum.
        static readonly (int groups, int skip, float xMin, float xMax, float yMax)
            NDGraph = (100, 9, 0, 100, 100),     // axis 0..100 (NDEMeanLineManager.cs:68, VarianceGraphManager.cs:113)
            BDGraph = (31, 4, 0, 31, 1),         // k = 0..30 (trials below 34: BinomialDistributionGenerator.cs:97)
            FDGraph = (100, 19, 0, 5, 1),        // 100 groups on 0..5 (FDistributionGenerator.cs:31)
            TDGraph = (80, 9, -4, 4, 0.5f),      // -4..4 (TDistributionGenerator.cs:38)
            XSGraph = (100, 9, 0, 100, 0.5f);    // 0..100, the points at their own x

        /// <summary>
        /// Every graph built by Graph, the mean graphs included, gets GraphSize as its rect size.
        /// MeanLineSize is passed to each mean line manager, including the chi-squared one that
        /// places no line.
        /// </summary>
        static readonly Vector2 GraphSize = new Vector2(800, 400), MeanLineSize = new Vector2(4, 200);
        /// <summary>
        /// CurveColor colours the main series' line and points, and also the normal overlays in the
        /// t and chi-squared explorers. TextColor is used only for the mean texts.
        /// </summary>
        static readonly Color MuColor = Color.white, TextColor = Color.white, CurveColor = Color.blue;
        const bool NormalCurveOnAtStart = true;      // t: NormalDistToggle shows the overlay at start

        // ---- prefabs ----
        [SimPrefab("stat_distExpNormal", "localeNDExplorerPrefab")]
        static GameObject BuildNormal(Player p)
        {
            // SimRoot returns the root and, through out, the SimDirector that the mean line,
            // variance graphs and toggles below are given.
            GameObject root = SimRoot("NDExplorer", out SimDirector director);
            Add<NDEEventManager>(root);
            // With 100 groups on a 0..100 axis each bar is one unit wide, and a skip of 9 labels
            // every tenth bar.
            var (graph, series) = Graph("NDGraph", root, NDGraph, WMG_Axis_Graph.graphTypes.bar);
            Slider n = SliderWithText<NDESliderTextManager>("SampleSizeSlider", root, NDSampleSize);
            Slider mean = SliderWithText<NDESliderTextManager>("MeanSlider", root, NDMean);
            Slider variance = SliderWithText<NDESliderTextManager>("VarianceSlider", root, NDVariance);
            Toggle sd = Make<Toggle>("StandardDeviationToggle", root);

            // The generator sits on the graph's own object. It holds the graph, the series, the
            // three sliders and the deviation toggle. numGroups and skipInterval come from
            // NDGraph, so the curve and the axis agree.
            NDGeneratorNDisExp gen = Add<NDGeneratorNDisExp>(graph.gameObject, new
            {
                _targetGraph = graph, _targetSeries = series, numGroups = NDGraph.groups, skipInterval = NDGraph.skip,
                _sampleSizeSlider = n, _meanSlider = mean, _varianceSlider = variance, _standardDeviationToggle = sd,
            });
            // Any of the three sliders redraws the curve. These listeners are added after the
            // setText listener that SliderWithText registered, so each slider's text listener
            // comes first in its list.
            foreach (Slider s in new[] { n, mean, variance }) s.onValueChanged.AddVoidPersistentListener(gen.generateDistribution);

            // MeanLine builds the mean bar graph on the same NDGraph axes, so its single bar lines
            // up with the curve's x scale, and it hands back the mean toggle it made.
            var line = MeanLine<NDEMeanLineManager>(root, graph, series, NDGraph, out Toggle meanToggle);
            // MeanLine does not set the director, and the field's name differs by manager:
            // simDirector here, _simDirector in the F explorer, and none set in the t explorer.
            // Each builder therefore sets it itself.
            Set(line, new { simDirector = director });
            // One toggle change calls both handlers, in the order they are added here.
            meanToggle.onValueChanged.AddVoidPersistentListener(line.toggleMeanLineAndSymbols);
            meanToggle.onValueChanged.AddVoidPersistentListener(line.toggleMeanBtn);

            // The variance manager gets its own object, so the three deviation graphs made next
            // become its children. It holds the generator as well as the main graph and the
            // deviation toggle.
            VarianceGraphManager variances = Add<VarianceGraphManager>(Go("VarianceGraphs", root), new
            {
                _targetGraph = graph, _targetSeries = series, _standardDeviationToggle = sd, _nDGeneratorNDisExp = gen, simDirector = director,
            });
            // Builds 1SDGraph, 2SDGraph and 3SDGraph on NDGraph's axes, and Graph derives the
            // series names 1SDSeries to 3SDSeries.
            for (int z = 1; z <= 3; z++)
            {
                var (g, s) = Graph(z + "SDGraph", variances.gameObject, NDGraph, WMG_Axis_Graph.graphTypes.bar);
                // The fields are filled by name, so z = 2 fills _2SDGraph and _2SDSeries. Renaming
                // those fields breaks these strings at run time, not at compile time.
                Set(variances, "_" + z + "SDGraph", g);
                Set(variances, "_" + z + "SDSeries", s);
            }
            // Flipping the deviation toggle calls setAllVarianceGraphs and then toggleStDev.
            sd.onValueChanged.AddVoidPersistentListener(variances.setAllVarianceGraphs);
            sd.onValueChanged.AddVoidPersistentListener(variances.toggleStDev);

            Button clear = Make<Button>("ClearButton", root);
            // The clearer lives on the button's own object, and its ClearAll is added with
            // AddListener rather than as a persistent listener like the slider hooks.
            clear.onClick.AddListener(Add<NDEClearer>(clear.gameObject).ClearAll);
            return root;
        }

        [SimPrefab("stat_distExpBinomial", "localeBDExplorerPrefab")]
        static GameObject BuildBinomial(Player p)
        {
            GameObject root = SimRoot("BDExplorer", out SimDirector director);
            Add<BDEEventManager>(root);
            // BDGraph's 31 groups cover k = 0..30, one bar for each possible success count when
            // the trials slider is at its maximum of 30.
            var (graph, series) = Graph("BDGraph", root, BDGraph, WMG_Axis_Graph.graphTypes.bar);
            Slider trials = SliderWithText<SliderTextManager>("TrialsSlider", root, BDTrials);
            // The probability slider is the only fractional one here (0..1, two decimals shown);
            // the other sliders in this file snap to whole numbers.
            Slider prob = SliderWithText<SliderTextManager>("ProbabilitySlider", root, BDProb);

            BinomialDistributionGenerator gen = Add<BinomialDistributionGenerator>(graph.gameObject, new
            {
                _targetGraph = graph, _targetSeries = series, numGroups = BDGraph.groups, skipInterval = BDGraph.skip,
                _numberOfTrialsSlider = trials, _probOfSuccessSlider = prob,
            });
            // Either slider redraws the bars.
            foreach (Slider s in new[] { trials, prob }) s.onValueChanged.AddVoidPersistentListener(gen.generateDistribution);

            // Same mean wiring as the normal explorer: a mean graph on BDGraph's axes, the
            // director set through simDirector, and the toggle calling both handlers.
            var line = MeanLine<BDEMeanLineManager>(root, graph, series, BDGraph, out Toggle meanToggle);
            Set(line, new { simDirector = director });
            meanToggle.onValueChanged.AddVoidPersistentListener(line.toggleMeanLineAndSymbols);
            meanToggle.onValueChanged.AddVoidPersistentListener(line.toggleMeanBtn);
            return root;
        }

        [SimPrefab("stat_distExpF", "localeFDExplorerPrefab")]
        static GameObject BuildF(Player p)
        {
            GameObject root = SimRoot("FDExplorer", out SimDirector director);
            Add<FDEEventManager>(root);
            // A line graph this time: 100 groups on an x axis of 0..5, so each group spans 0.05,
            // and every twentieth group is labelled (skip 19).
            var (graph, series) = Graph("FDGraph", root, FDGraph, WMG_Axis_Graph.graphTypes.line);
            Slider d1 = SliderWithText<SliderTextManager>("D1Slider", root, FD1);
            Slider d2 = SliderWithText<SliderTextManager>("D2Slider", root, FD2);

            FDistributionGenerator gen = Add<FDistributionGenerator>(graph.gameObject, new
            {
                _targetGraph = graph, _targetSeries = series, numGroups = FDGraph.groups, skipInterval = FDGraph.skip,
                D1Slider = d1, D2Slider = d2,
            });
            // The axis label manager holds both degree sliders and the D1Text and D2Text objects
            // made here under the root.
            FDistXAxisLabel axisLabel = Add<FDistXAxisLabel>(Go("XAxisLabel", root), new
            {
                _d1Slider = d1, _d2Slider = d2, _d1Text = Make<TextMeshProUGUI>("D1Text", root), _d2Text = Make<TextMeshProUGUI>("D2Text", root),
            });
            // Each slider both redraws the curve and updates the axis label, with the curve
            // listener added first.
            foreach (Slider s in new[] { d1, d2 })
            {
                s.onValueChanged.AddVoidPersistentListener(gen.generateDistribution);
                s.onValueChanged.AddVoidPersistentListener(axisLabel.matchText);
            }

            var line = MeanLine<FDEMeanLineManager>(root, graph, series, FDGraph, out Toggle meanToggle);
            // The F manager's director field is _simDirector, unlike the normal and binomial
            // managers.
            Set(line, new { _simDirector = director });
            meanToggle.onValueChanged.AddVoidPersistentListener(line.toggleMeanLineAndSymbols);
            // The F mean manager's second handler is gsToggleMean, in place of toggleMeanBtn.
            meanToggle.onValueChanged.AddVoidPersistentListener(line.gsToggleMean);
            return root;
        }

        [SimPrefab("stat_distExpT", "localeTDExplorerPrefab")]
        static GameObject BuildT(Player p)
        {
            GameObject root = SimRoot("TDExplorer", out SimDirector director);
            Add<TDEEventManager>(root);
            // 80 groups on -4..4 give the curve a step of 0.1, with every tenth group labelled.
            var (graph, series) = Graph("TDGraph", root, TDGraph, WMG_Axis_Graph.graphTypes.line);
            Slider n = SliderWithText<TDESliderTextManager>("SampleSizeSlider", root, TDSampleSize);

            TDistributionGenerator gen = Add<TDistributionGenerator>(graph.gameObject, new
            {
                _targetGraph = graph, _targetSeries = series, numGroups = TDGraph.groups, skipInterval = TDGraph.skip,
                _sampleSizeSlider = n,
            });
            // The sample size slider is this explorer's only input, and changing it redraws the t
            // curve.
            n.onValueChanged.AddVoidPersistentListener(gen.generateDistribution);

            // The normal overlay: a second series on the same graph, its generator on its own object
            // so that hiding the series doesn't stop the generator.
            WMG_Series normal = Make<WMG_Series>("NormalCurveSeries", graph.gameObject, new { m_lineColor = CurveColor });
            // The overlay generator uses the t graph's groups and skip, so its points fall on the
            // same x steps as the t curve. No slider listener is added for it here.
            Add<NDGeneratorTDistExp>(Go("NormalCurveGenerator", root), new
            {
                _targetGraph = graph, _targetSeries = normal, numGroups = TDGraph.groups, skipInterval = TDGraph.skip,
            });
            // The toggle starts on, through NormalCurveOnAtStart.
            Toggle normalToggle = Make<Toggle>("NormalCurveToggle", root, new { m_IsOn = NormalCurveOnAtStart });
            // NormalDistToggle is handed the series' GameObject rather than the series component,
            // together with the toggle and the director.
            NormalDistToggle normalDist = Add<NormalDistToggle>(normalToggle.gameObject, new
            {
                _normalDistributionSeries = normal.gameObject, _toggle = normalToggle, _simDirector = director,
            });
            normalToggle.onValueChanged.AddVoidPersistentListener(normalDist.toggleNormalDist);

            // No director is set for the t mean manager, and only toggleMeanLineAndSymbols is
            // hooked to its toggle.
            var line = MeanLine<TDEMeanLineManager>(root, graph, series, TDGraph, out Toggle meanToggle);
            meanToggle.onValueChanged.AddVoidPersistentListener(line.toggleMeanLineAndSymbols);

            Button clear = Make<Button>("ClearButton", root);
            clear.onClick.AddListener(Add<TDEClearer>(clear.gameObject).ClearAll);
            return root;
        }

        [SimPrefab("stat_distExpXS", "localeXSDExplorerPrefab")]
        static GameObject BuildChiSquared(Player p)
        {
            GameObject root = SimRoot("XSDExplorer", out SimDirector director);
            Add<XSEEventManager>(root);
            // 100 groups on 0..100 with skip 9 give unit-wide groups with every tenth labelled,
            // and yMax is 0.5.
            var (graph, series) = Graph("XSGraph", root, XSGraph, WMG_Axis_Graph.graphTypes.line);
            Slider df = SliderWithText<SliderTextManager>("DegreesOfFreedomSlider", root, XSDf);

            // The generator is not hooked to the slider yet. That waits until the overlay
            // generator exists, so that the two df listeners can be added in the needed order.
            ChiSquaredDistributionGenerator gen = Add<ChiSquaredDistributionGenerator>(graph.gameObject, new
            {
                _targetGraph = graph, _targetSeries = series, numGroups = XSGraph.groups, skipInterval = XSGraph.skip,
                _degreesOfFreedomSlider = df,
            });

            // The mean line manager only computes the mean and writes its text (no line is placed).
            XSEMeanLineManager line = Add<XSEMeanLineManager>(Go("MeanLineManager", root), new
            {
                _targetGraph = graph, _targetSeries = series,
                _targetMeanSeries = Make<WMG_Series>("MeanSeries", root),
                _populationMeanLine = Make<Image>("PopulationMeanLine", root),
                meanText = Make<TextMeshProUGUI>("MeanText", root, new { color = TextColor }),
                _meanLineSize = MeanLineSize,
            });

            // A second series on the chi-squared graph, in CurveColor, carries the normal overlay.
            WMG_Series normal = Make<WMG_Series>("NormalCurveSeries", graph.gameObject, new { m_lineColor = CurveColor });
            // Unlike the t explorer's toggle, this toggle's start state is not set here.
            Toggle normalToggle = Make<Toggle>("NormalCurveToggle", root);
            // The overlay generator is given the mean line manager, the df slider and the toggle.
            // It uses the same groups and skip as the chi-squared curve, so its points share the
            // curve's x steps.
            XSENDGenerator normalGen = Add<XSENDGenerator>(Go("NormalCurveGenerator", root), new
            {
                _targetGraph = graph, _targetSeries = normal, numGroups = XSGraph.groups, skipInterval = XSGraph.skip,
                xseMeanLineManager = line, _degreesOfFreedomSlider = df, _normalDistributionToggle = normalToggle, _simDirector = director,
            });
            // The toggle calls the overlay generator itself; this explorer has no separate
            // NormalDistToggle.
            normalToggle.onValueChanged.AddVoidPersistentListener(normalGen.toggleNormalDist);
            // The chi-squared curve first: the overlay reads its mean.
            df.onValueChanged.AddVoidPersistentListener(gen.generateDistribution);
            // Added after gen.generateDistribution, so on each df change the chi-squared curve
            // listener comes before the overlay's.
            df.onValueChanged.AddVoidPersistentListener(normalGen.generateDistribution);
            return root;
        }

        // ---- parts ----

        static (WMG_Axis_Graph, WMG_Series) Graph(string name, GameObject parent,
            (int groups, int skip, float xMin, float xMax, float yMax) v, WMG_Axis_Graph.graphTypes type)
        {
            // Only the x range and the y maximum are set; the y minimum keeps whatever the graph
            // component starts with.
            WMG_Axis_Graph graph = Make<WMG_Axis_Graph>(name, parent, new { graphType = type });
            graph.xAxis.AxisMinValue = v.xMin;
            graph.xAxis.AxisMaxValue = v.xMax;
            graph.yAxis.AxisMaxValue = v.yMax;
            ((RectTransform)graph.transform).sizeDelta = GraphSize;
            // The series is named from the graph: NDGraph gives NDSeries, 1SDGraph gives 1SDSeries
            // and MeanGraph gives MeanSeries. Replace changes every occurrence of Graph in the
            // name.
            WMG_Series series = Make<WMG_Series>(name.Replace("Graph", "Series"), graph.gameObject, new { m_lineColor = CurveColor, m_pointColor = CurveColor });
            return (graph, series);
        }

        /// <summary>A slider, its value text beside it and the text manager on the slider.</summary>
        static Slider SliderWithText<T>(string name, GameObject parent, (float min, float max, float value, bool whole, int decimals) v)
            where T : SliderTextManager
        {
            // The slider's range, snapping and start value come from the tuple. The decimals entry
            // is not used by the slider but by its text manager.
            Slider slider = Make<Slider>(name, parent, new { m_MinValue = v.min, m_MaxValue = v.max, m_WholeNumbers = v.whole, m_Value = v.value });
            // T sits on the slider, and the text object is a sibling under parent named after the
            // slider, so MeanSlider gives MeanSliderText.
            T text = Add<T>(slider.gameObject, new { _slider = slider, _text = Make<TextMeshProUGUI>(name + "Text", parent), numDecimals = v.decimals });
            // Each value change rewrites the value text.
            slider.onValueChanged.AddVoidPersistentListener(text.setText);
            return slider;
        }

        /// <summary>The mean graph (one bar at the mean), the line and μ above it, the mean text and toggle.</summary>
        static T MeanLine<T>(GameObject root, WMG_Axis_Graph graph, WMG_Series series,
            (int groups, int skip, float xMin, float xMax, float yMax) v, out Toggle meanToggle) where T : MeanLineManager
        {
            // The mean graph reuses the caller's axis tuple, so its single bar sits on the same x
            // scale as the curve, and its series is named MeanSeries.
            var (meanGraph, meanSeries) = Graph("MeanGraph", root, v, WMG_Axis_Graph.graphTypes.bar);
            meanToggle = Make<Toggle>("MeanToggle", root);
            // The manager gets its own object. It is given both graph and series pairs, the mean
            // text, the line and μ images, the μ colour, the line size and the toggle made above.
            return Add<T>(Go("MeanLineManager", root), new
            {
                _targetGraph = graph, _targetSeries = series, _targetMeanGraph = meanGraph, _targetMeanSeries = meanSeries,
                meanText = Make<TextMeshProUGUI>("MeanText", root, new { color = TextColor }),
                _populationMeanLine = Make<Image>("PopulationMeanLine", root),
                _populationMu = Make<Image>("PopulationMu", root),
                _popMuOriginalColor = MuColor, _meanLineSize = MeanLineSize, _meanToggle = meanToggle,
            });
        }
    }
}
