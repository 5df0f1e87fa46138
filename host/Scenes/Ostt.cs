/*
 * Builds two sampling sim prefabs in code, a one sample t test and a confidence intervals sim,
 * from the inspector tables at the top. In each, a population bin of falling data items feeds a
 * samples group that spawns sample bins from a template. A sample taker, driven by the Take Sample
 * button, holds the population, the samples group and the interactables manager. The t test adds a
 * t curve with critical-value and p-value overlays run by TTestManager; the intervals sim adds a
 * critical z curve and a stack of interval rows. Several objects refer to each other, so those
 * back-references are filled by Set once both exist.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static StatSims.Host.Builder;

namespace StatSims.Host
{
    /// <summary>
    /// The One Sample T Test and Confidence Intervals prefabs: a population of falling items in a
    /// bin, pooled sample bins that rise as samples are taken, and each sim's own graphs (the t curve
    /// with its critical-value and p-value overlays; the N(0,1) curve with the critical z and the
    /// stack of intervals against μ). Everything is at scale 1 in world units; the code's
    /// rect heights × SimCanvasAttributes.canvasScale are its moves. Inspector values: the tables below.
    /// </summary>
    public static class Ostt
    {
        // ---- inspector values ----
        // Sliders: (min, max, start, whole numbers).
        static readonly (float min, float max, float value, bool whole)
            OsttSampleSize = (2, 30, 10, true),        // df = n - 1 >= 1; the t density overflows floats near n = 70
            Alpha = (0.001f, 0.1f, 0.05f, false),      // TTestManager sets 0.001..0.1 for "!=", 0.005..0.05 for one tail
            PopMean = (0, 20, 10, false),              // μ0, re-centred on x̄ ± 4 by OSTTPopulationMeanSliderManager
            CiSampleSize = (2, 50, 10, true),
            Confidence = (80, 99, 95, true);           // percent; CriticalZValueManager divides by 100
        /// <summary>
        /// The option order fixes the dropdown indices: 0 is !=, 1 is &lt; and 2 is &gt;, so
        /// anything that reads the index depends on this order.
        /// </summary>
        static readonly string[] EqualitySigns = { "!=", "<", ">" };   // TTestManager.cs:146, PValueManager.cs:46

        // Graphs: (groups, labels shown every (skip + 1)-th, x axis min, max, y axis max).
        static readonly (int groups, int skip, float xMin, float xMax, float yMax)
            TCurve = (80, 9, -4, 4, 0.45f),            // t axis -4..4 in 0.1 steps (OSTTTDistributionGenerator.cs:50)
            ZCurve = (80, 9, -4, 4, 0.45f),            // N(0,1), not scaled by n (CINormalDistributionGenerator)
            Histogram = (10, 0, 0, 10, 10),            // the frequency table's 10 bins over 0..20
            MeanAxis = (1, 0, 0, 20, 10);              // a bar at x̄ or μ on the "size" axis 0..20

        // Pools and stacks: rect heights (×0.025 gives the world move) and the visible counts.
        const float OsttBinHeight = 100, OsttGroupHeight = 400;     // OSTTSamplesGroup: 3 visible bins (_maxNumBins), pool of 5
        /// <summary>
        /// A CI sample bin is 120 tall in a 300-tall group that shows one bin at a time. The bin
        /// step computed in BuildConfidenceIntervals uses these three values.
        /// </summary>
        const float CiBinHeight = 120, CiGroupHeight = 300;         // CISamplesGroup: 1 visible bin, pool of 3
        const int CiMaxBins = 1;
        /// <summary>
        /// Ten rows of 20 sit in a 500-tall group, and IntervalsStep turns these numbers into the
        /// world distance between rows.
        /// </summary>
        const float IntervalHeight = 20, IntervalsGroupHeight = 500; // CIConfidenceIntervalsGraphsGroup
        const int MaxIntervals = 10;                                // pool of MaxIntervals + 2

        // The data items: a circle of this local radius, scaled by √size × 0.025 (OSTTDataItem.setSize).
        const float ItemRadius = 2f;
        // The population bin: a floor (the code's _floor) between two walls; a sample bin's floor.
        static readonly Vector2 FloorSize = new Vector2(20, 0.5f), WallSize = new Vector2(0.5f, 40), BinFloorSize = new Vector2(6, 0.2f);
        /// <summary>
        /// The highlight, interactable and not-interactable colours go to both kinds of sample bin,
        /// and the highlight colour also goes to the sample takers. The captured and missed colours
        /// go only to interval line managers.
        /// </summary>
        static readonly Color HighlightColor = new Color(1f, 0.8f, 0f), InteractableColor = Color.white,
            NotInteractableColor = new Color(1f, 1f, 1f, 0.5f), ItemColor = new Color(0f, 0.67f, 0.77f),
            MuColor = Color.white, CapturedColor = Color.green, MissedColor = Color.red;
        /// <summary>
        /// All four scales are 1, and each is handed unchanged to the line managers below.
        /// </summary>
        const float MeanLineScale = 1f, LineScale = 1f, BoundLineScale = 1f, MeanCircleScale = 1f;
        /// <summary>
        /// These graphs are 400 by 100, smaller than the explorers' 800 by 400, and every graph
        /// made by Graph in this class takes this size.
        /// </summary>
        static readonly Vector2 MeanLineSize = new Vector2(4, 100), GraphSize = new Vector2(400, 100);

        // World positions inside each prefab.
        static readonly Vector3 CameraPos1 = new Vector3(0, 0), CameraPos2 = new Vector3(24, 0),
            PopulationPos = new Vector3(-8, -6), SamplesGroupPos = new Vector3(6, -5), IntervalsGroupPos = new Vector3(14, 6);

        // ---- One Sample T Test ----
        [SimPrefab("stat_oneSampleTTest", "localeOneSampleTTest")]
        static GameObject BuildOneSampleTTest(Player p)
        {
            // SimRoot gives the root and, through out, the SimDirector that the switch button is
            // given at the end.
            GameObject root = SimRoot("OneSampleTTest", out SimDirector director);
            Add<OSTTEventManager>(root);

            // the t curve and its overlays (found by name: "tDistributionGroup")
            GameObject tGroup = Go("tDistributionGroup", root);
            // The t curve group sits at CameraPos2 plus (0, 2), which is (24, 2), near the second
            // camera marker rather than the first.
            tGroup.transform.position = CameraPos2 + new Vector3(0, 2);
            // 80 groups on -4..4 give steps 0.1 wide, and every tenth step is labelled.
            var (tGraph, tSeries) = Graph("TGraph", tGroup, TCurve, WMG_Axis_Graph.graphTypes.line);
            // The generator sits on the group itself and is given the degrees of freedom text made
            // there.
            OSTTTDistributionGenerator tGen = Add<OSTTTDistributionGenerator>(tGroup, new
            {
                _targetGraph = tGraph, _targetSeries = tSeries, numGroups = TCurve.groups, skipInterval = TCurve.skip,
                degreesOfFreedomText = Make<TextMeshProUGUI>("DegreesOfFreedomText", tGroup),
            });
            // The critical value, p-value line and p-value bar graphs all share TCurve's axes, so
            // their bars land on the same x positions as the t curve.
            var (critGraph, critSeries) = Graph("CriticalValueGraph", tGroup, TCurve, WMG_Axis_Graph.graphTypes.bar);
            // The critical line manager holds the t curve and its own bar graph, plus lower and
            // upper line images made in the t group.
            CriticalValueLineManager critLines = Add<CriticalValueLineManager>(critGraph.gameObject, new
            {
                _targetGraph = tGraph, _targetSeries = tSeries, _targetCritValLineGraph = critGraph, _targetCritValLineSeries = critSeries,
                _lowerBoundLine = Make<Image>("LowerCriticalValueLine", tGroup), _upperBoundLine = Make<Image>("UpperCriticalValueLine", tGroup),
                _lineScale = LineScale,
            });
            // The finder links the generator to the critical line manager and is given the
            // critical t text.
            CriticalTValueFinder critFinder = Add<CriticalTValueFinder>(Go("CriticalTValueFinder", tGroup), new
            {
                _targetGraph = tGraph, _targetSeries = tSeries, _tDistributionGenerator = tGen, _criticalValueLineManager = critLines,
                _criticalTText = Make<TextMeshProUGUI>("CriticalTText", tGroup),
            });
            var (pLineGraph, pLineSeries) = Graph("PValueLineGraph", tGroup, TCurve, WMG_Axis_Graph.graphTypes.bar);
            // Built the same way as the critical line manager, with its own lower and upper
            // p-value line images.
            PValueLineManager pLines = Add<PValueLineManager>(pLineGraph.gameObject, new
            {
                _targetGraph = tGraph, _targetSeries = tSeries, _targetPValLineGraph = pLineGraph, _targetPValLineSeries = pLineSeries,
                _lowerBoundLine = Make<Image>("LowerPValueLine", tGroup), _upperBoundLine = Make<Image>("UpperPValueLine", tGroup),
                _lineScale = LineScale,
            });
            var (pGraph, pSeries) = Graph("PValueGraph", tGroup, TCurve, WMG_Axis_Graph.graphTypes.bar);
            // The p-value manager holds the t curve, its own bar graph, the generator and the
            // p-value line manager.
            PValueManager pValues = Add<PValueManager>(pGraph.gameObject, new
            {
                _targetGraph = tGraph, _targetSeries = tSeries, _pValueGraph = pGraph, _pValueSeries = pSeries,
                _tDistributionGenerator = tGen, _pValueLineManager = pLines,
            });

            // the hypothesis, the test and its results
            Dropdown sign = Make<Dropdown>("EqualityDropdown", root, new { m_Options = EqualitySigns.Select(s => new Dropdown.OptionData(s)).ToArray() });
            // Run and α start off; TTestManager.setHypothesisFieldsInteractable turns them on once a bin is analysed.
            Slider alpha = SliderOf("SignificanceLevelSlider", root, Alpha);
            // SliderOf takes no interactable flag, so α is switched off after it is made, while
            // the run button gets m_Interactable at creation.
            alpha.interactable = false;
            Button run = Make<Button>("RunTTestButton", root, new { m_Interactable = false });
            GameObject panel = Go("ResultsPanel", root);
            // The results panel starts fully transparent at alpha 0, and the long results panel
            // inside it also starts at alpha 0.
            CanvasGroup panelGroup = Add<CanvasGroup>(panel, new { alpha = 0f });
            GameObject longPanel = Go("LongResultsPanel", panel);
            // TTestManager lives on the run button. It is given the generator, the finder, the
            // p-value manager, the dropdown, the α slider and the four hypothesis and result
            // texts.
            TTestManager tTest = Add<TTestManager>(run.gameObject, new
            {
                _tDistributionGenerator = tGen, _criticalTValueFinder = critFinder, _pValueManager = pValues,
                _equalityDropdown = sign, _significanceLevelSlider = alpha, _runTTestButton = run,
                _nullHypMeanText = Make<TextMeshProUGUI>("NullHypMeanText", root),
                _alternativeHypMeanText = Make<TextMeshProUGUI>("AlternativeHypMeanText", root),
                _tScoreText = Make<TextMeshProUGUI>("TScoreText", root), _pValueText = Make<TextMeshProUGUI>("PValueText", root),
            });
            // The translator sits on the panel and holds both panels' canvas groups along with its
            // three texts.
            OSTTResultsTranslator results = Add<OSTTResultsTranslator>(panel, new
            {
                _tTestManager = tTest, _sigLevelSlider = alpha, _equalityDropdown = sign,
                _shortResultsText = Make<TextMeshProUGUI>("ShortResultsText", panel),
                _rejectTextVeryShort = Make<TextMeshProUGUI>("RejectText", panel),
                _longResultsText = Make<TextMeshProUGUI>("LongResultsText", longPanel),
                _resultsPanelCanvasGroup = panelGroup, _longResultsCanvasGroup = Add<CanvasGroup>(longPanel, new { alpha = 0f }),
            });
            // This is set after the translator exists, because the translator is given tTest when
            // made; the two refer to each other.
            Set(tTest, new { _resultsTranslator = results });
            // A press of the run button calls assesHypothesis.
            run.onClick.AddListener(tTest.assesHypothesis);
            // The more-info button lives inside the panel and calls toggleLongResultsText.
            Make<Button>("MoreInfoButton", panel).onClick.AddListener(results.toggleLongResultsText);
            // Both events are treated as UnityEventBase, so the dropdown's event and the slider's
            // event, which carry different value types, get the same two void listeners.
            foreach (UnityEventBase changed in new UnityEventBase[] { sign.onValueChanged, alpha.onValueChanged })
            {
                // A new sign or α recomputes the critical t values and clears the supplemental
                // graphs.
                changed.AddVoidPersistentListener(tTest.getCriticalTValues);
                changed.AddVoidPersistentListener(tTest.clearSupplementalGraphs);
            }
            // Only the sign, not α, also rewrites the alternative hypothesis text; the μ0 slider
            // in each bin does the same.
            sign.onValueChanged.AddVoidPersistentListener(tTest.matchAlternativeHypMeanText);

            // sampling: the population, the samples group with its bin prefab, the controls
            GameObject takeGroup = Go("TakeSampleGroup", root);
            // The sample size slider and the take button share TakeSampleGroup, whose CanvasGroup
            // is handed to the interactables manager.
            Slider size = SliderOf("SampleSizeSlider", takeGroup, OsttSampleSize);
            Button take = Make<Button>("TakeSampleButton", takeGroup);
            // The camera button starts non-interactable.
            Button back = Make<Button>("MoveCameraButton", root, new { m_Interactable = false });
            GameObject samplesGO = Go("SamplesGroup", root);
            samplesGO.transform.position = SamplesGroupPos;
            ((RectTransform)samplesGO.transform).sizeDelta = new Vector2(300, OsttGroupHeight);
            // The ceiling sits OsttGroupHeight × canvasScale above the group's origin, which is
            // the rect height in world units, and bins spawn at the origin. The bin template comes
            // from OsttSampleBin as an inactive child of root.
            OSTTSamplesGroup samples = Add<OSTTSamplesGroup>(samplesGO, new
            {
                ceiling = At("Ceiling", samplesGO, new Vector3(0, OsttGroupHeight * SimCanvasAttributes.canvasScale)),
                sampleGroupSpawnPos = At("SpawnPos", samplesGO, Vector3.zero).transform,
                _sampleBinPrefab = OsttSampleBin(root, tTest),
            });
            // The manager holds the take button, the camera button, the size slider, the take
            // group's canvas group and the samples group.
            OSTTInteractablesManager interactables = Add<OSTTInteractablesManager>(Go("InteractablesManager", root), new
            {
                _takeSampleButton = take, _moveCameraButton = back, _sampleSizeSlider = size,
                _takeSampleCanvasGroup = Add<CanvasGroup>(takeGroup), _osttSamplesGroup = samples,
            });
            // The two camera positions are marker objects under root, at (0, 0) and (24, 0).
            OSTTCameraMovement cameraMovement = Add<OSTTCameraMovement>(Go("MainPanel", root), new
            {
                _moveCameraButton = back, CameraPos1 = At("CameraPos1", root, CameraPos1), CameraPos2 = At("CameraPos2", root, CameraPos2),
            });
            // The camera button's listeners are added in this order: camera back to position 1
            // with the button disabled, all bins shown, all interactables set to true, then the
            // take sample group's visibility set to 1.
            back.onClick.AddListener(cameraMovement.moveCameraToPos1AndDisableButton);
            back.onClick.AddListener(samples.showAllBins);
            back.onClick.AddBoolPersistentListener(interactables.setAllInteractables, true);
            back.onClick.AddFloatPersistentListener(interactables.setTakeSampleGroupVisibility, 1f);

            GameObject popGO = Go("PopulationBin", root);
            popGO.transform.position = PopulationPos;
            // The population bin holds the samples group, the interactables manager, a data item
            // prefab, a spawn point 2 above its origin, root as _locale and the floor returned by
            // BinWithWalls.
            Add<OSTTPopulationBin>(popGO, new
            {
                _osttSampleGroup = samples, _osttInteractablesManager = interactables,
                dataItemPrefab = DataItem<OSTTDataItem>("OSTTDataItem"),
                _spawnPos = At("SpawnPos", popGO, new Vector3(0, 2)), _locale = root, _floor = BinWithWalls(popGO),
            });
            // _osttPopulationBin is given the population's GameObject, not its OSTTPopulationBin
            // component.
            OSTTSampleTaker taker = Add<OSTTSampleTaker>(take.gameObject, new
            {
                _tTestManager = tTest, _osttInteractablesManager = interactables, _osttPopulationBin = popGO,
                _osttSamplesGroup = samples, _sampleSizeSlider = size, _highlightColor = HighlightColor,
            });
            // Each press calls takeSample.
            take.onClick.AddListener(taker.takeSample);

            // The switch comes from Switch, with the bins and histograms labels and its button
            // calling changeState.
            SwitchButton switchButton = Switch<SwitchButton>(root, director);
            // Nothing in the code makes this switch usable: the first Take Sample does (there is then a bin to show).
            take.onClick.AddBoolPersistentListener(IsInteractableSetter(switchButton), true);
            return root;
        }

        /// <summary>
        /// The OSTT sample bin: the bin image, its histogram, mean graph and line, the μ0 slider. An inactive
        /// template inside the sim, so that its μ0 slider can refresh the H0/Ha texts of the sim's TTestManager.
        /// </summary>
        static GameObject OsttSampleBin(GameObject root, TTestManager tTest)
        {
            // The template is a child of root, so it lives inside the sim rather than as an Engine
            // prefab.
            GameObject bin = Go("OSTTSampleBin", root);
            ((RectTransform)bin.transform).sizeDelta = new Vector2(300, OsttBinHeight);
            // The bin's floor is 6 by 0.2 and sits 1.2 below the bin's origin.
            Floor("BinFloor", bin, new Vector3(0, -1.2f), BinFloorSize);
            // The histogram starts with ten zero bars at x = 0 to 9, taken from HistogramPoints.
            var (barGraph, barSeries) = Graph("BarGraph", bin, Histogram, WMG_Axis_Graph.graphTypes.bar, HistogramPoints());
            // A single zero point stands for the one mean bar on the 0..20 axis.
            var (meanGraph, meanSeries) = Graph("MeanGraph", bin, MeanAxis, WMG_Axis_Graph.graphTypes.bar, new[] { Vector2.zero });
            GameObject bubble = Go("SampleMeanTextBubble", bin);
            // The bar and mean graphs start hidden through canvas groups at alpha 0. The bin's own
            // canvas group, image and outline are handed over with the three colours.
            OSTTSampleBin sampleBin = Add<OSTTSampleBin>(bin, new
            {
                _barGraph = barGraph, series = barSeries,
                _canvasGroup = Add<CanvasGroup>(bin),
                _barGraphCanvasGroup = Add<CanvasGroup>(barGraph.gameObject, new { alpha = 0f }),
                _meanGraphCanvasGroup = Add<CanvasGroup>(meanGraph.gameObject, new { alpha = 0f }),
                _image = Add<Image>(bin), _outline = Add<Outline>(bin),
                _highlightColor = HighlightColor, _interactableColor = InteractableColor, _notInteractableColor = NotInteractableColor,
            });
            Slider popMean = SliderOf("PopMeanSlider", bin, PopMean);
            // The μ0 slider starts locked.
            popMean.interactable = false;
            OSTTPopulationMeanSliderManager popMeanManager = Add<OSTTPopulationMeanSliderManager>(popMean.gameObject, new
            {
                _sampleMeanTextBubble = bubble, _popMeanSlider = popMean,
            });
            // A μ0 change clears the results text and rewrites the sim's alternative hypothesis
            // text, which is why this template takes tTest.
            popMean.onValueChanged.AddVoidPersistentListener(popMeanManager.clearResultsText);
            popMean.onValueChanged.AddVoidPersistentListener(tTest.matchAlternativeHypMeanText);
            // The sample mean line manager writes its mean text into the bubble and its n text
            // into the bin, and holds the bin's histogram and mean graph.
            OSTTSampleMeanLineManager meanLine = Add<OSTTSampleMeanLineManager>(Go("MeanLineManager", bin), new
            {
                _osttSampleBin = sampleBin, _targetGraph = barGraph, _targetSeries = barSeries,
                _targetMeanGraph = meanGraph, _targetMeanSeries = meanSeries,
                meanText = Make<TextMeshProUGUI>("MeanText", bubble), nSizeText = Make<TextMeshProUGUI>("NSizeText", bin),
                _populationMeanLine = Make<Image>("MeanLine", bin), _populationMu = Make<Image>("Mu", bin),
                _popMuOriginalColor = MuColor, _meanLineSize = MeanLineSize, _meanLineScale = MeanLineScale,
            });
            // These fields point to the mean line manager and the μ0 objects, which were made
            // after sampleBin.
            Set(sampleBin, new { meanLineManager = meanLine, popMeanSlider = popMean, _popMeanSliderManager = popMeanManager });
            // A pointer press on the bin calls sampleBin.onPointerDown through an EventTrigger
            // entry.
            OnPointer(bin, EventTriggerType.PointerDown, sampleBin.onPointerDown);
            // Deactivated so that the template stays hidden inside the sim.
            bin.SetActive(false);
            return bin;
        }

        // ---- Confidence Intervals ----
        [SimPrefab("stat_confidenceIntervals", "localeConfidenceIntervals")]
        static GameObject BuildConfidenceIntervals(Player p)
        {
            GameObject root = SimRoot("ConfidenceIntervals", out SimDirector director);
            Add<CIEventManager>(root);

            // the critical z on the N(0,1) curve (found by name: "CriticalZValueGraph")
            Slider confidence = SliderOf("ConfidenceLevelSlider", root, Confidence);
            GameObject zGroup = Go("CriticalZValueGraph", root);
            var (zCurve, zCurveSeries) = Graph("NormalGraph", zGroup, ZCurve, WMG_Axis_Graph.graphTypes.line);
            // The N(0,1) curve uses 80 groups over -4..4 on its own line graph.
            CINormalDistributionGenerator zGen = Add<CINormalDistributionGenerator>(zCurve.gameObject, new
            {
                _targetGraph = zCurve, _targetSeries = zCurveSeries, numGroups = ZCurve.groups, skipInterval = ZCurve.skip,
            });
            // A bar graph on the same axes carries the critical z marks.
            var (zGraph, zSeries) = Graph("ZValueGraph", zGroup, ZCurve, WMG_Axis_Graph.graphTypes.bar);
            CriticalZValueManager critZ = Add<CriticalZValueManager>(zGroup, new
            {
                _targetGraph = zCurve, _targetSeries = zCurveSeries, _zValueGraph = zGraph, _zValueSeries = zSeries,
                _nDistributionGenerator = zGen, _criticalZText = Make<TextMeshProUGUI>("CriticalZText", zGroup), _confidenceLevelSlider = confidence,
            });
            // Each confidence change calls getCriticalVal.
            confidence.onValueChanged.AddVoidPersistentListener(critZ.getCriticalVal);

            // the population with its histogram and mean; the intervals against μ
            GameObject popGO = Go("PopulationBin", root);
            popGO.transform.position = PopulationPos;
            // The population histogram starts with ten zero bars, like a sample bin's histogram.
            var (popGraph, popSeries) = Graph("PopulationGraph", popGO, Histogram, WMG_Axis_Graph.graphTypes.bar, HistogramPoints());
            var (popMeanGraph, popMeanSeries) = Graph("PopulationMeanGraph", popGO, MeanAxis, WMG_Axis_Graph.graphTypes.bar, new[] { Vector2.zero });
            // PopMeanLine names its parts from the manager name: PopulationMeanLineManager gives
            // PopulationMeanText, PopulationNSizeText, PopulationMeanLine and PopulationMeanMu.
            CIPopMeanLineManager popMean = PopMeanLine("PopulationMeanLineManager", popGO, popGraph, popSeries, popMeanGraph, popMeanSeries);

            GameObject intervalsGO = Go("ConfidenceIntervalsGroup", root);
            intervalsGO.transform.position = IntervalsGroupPos;
            ((RectTransform)intervalsGO.transform).sizeDelta = new Vector2(600, IntervalsGroupHeight);
            var (muGraph, muSeries) = Graph("IntervalsPopMeanGraph", intervalsGO, MeanAxis, WMG_Axis_Graph.graphTypes.bar, new[] { Vector2.zero });
            // This second manager is given the same population histogram but draws μ on the
            // intervals group's own mean graph, above the interval rows.
            CIPopMeanLineManager intervalsMean = PopMeanLine("IntervalsPopMeanLineManager", intervalsGO, popGraph, popSeries, muGraph, muSeries);
            // With canvas scale s, a row is 20s tall and the group 500s. Ten rows fill 0.4 of the
            // group, so the remaining 0.6 is split into 11 gaps of 27.27s, which gives a step of
            // 47.27s.
            float intervalStep = IntervalsStep();
            // The floor sits 10.5 steps below the spawn point, half a step under the tenth row.
            CIConfidenceIntervalsGraphsGroup intervals = Add<CIConfidenceIntervalsGraphsGroup>(intervalsGO, new
            {
                _confIntGraphPrefab = IntervalGraph(), _confIntervalPopMeanLineManager = intervalsMean, _maxNumConfIntervals = MaxIntervals,
                confIntGraphSpawnPos = At("SpawnPos", intervalsGO, Vector3.zero).transform,
                floor = At("Floor", intervalsGO, new Vector3(0, -(MaxIntervals + 0.5f) * intervalStep)),
                _totalIntervalsTakenText = Make<TextMeshProUGUI>("TotalIntervalsText", root),
                _totalIntervalsThatCapturedMeanText = Make<TextMeshProUGUI>("CapturedIntervalsText", root),
                _intervalsCapturedTotalRatioText = Make<TextMeshProUGUI>("CapturedPercentText", root),
            });

            GameObject samplesGO = Go("SamplesGroup", root);
            samplesGO.transform.position = SamplesGroupPos;
            ((RectTransform)samplesGO.transform).sizeDelta = new Vector2(300, CiGroupHeight);
            // Same spacing rule as IntervalsStep, with one bin: 120s for the bin plus (1 -
            // 120/300) / 2 × 300s = 90s, so binStep is 210s.
            float binStep = CiBinHeight * SimCanvasAttributes.canvasScale
                + (1f - CiBinHeight * CiMaxBins / CiGroupHeight) / (CiMaxBins + 1) * CiGroupHeight * SimCanvasAttributes.canvasScale;
            // The ceiling sits 1.5 bin steps up, at 315s, and _maxNumBins is given as a float.
            CISamplesGroup samples = Add<CISamplesGroup>(samplesGO, new
            {
                ceiling = At("Ceiling", samplesGO, new Vector3(0, (CiMaxBins + 0.5f) * binStep)),
                sampleGroupSpawnPos = At("SpawnPos", samplesGO, Vector3.zero).transform,
                _sampleBinPrefab = CiSampleBin(), _maxNumBins = (float)CiMaxBins,
            });

            // The population gets the data item prefab, a spawn point, a DataItems parent and the
            // floor. It also gets both graphs with canvas groups hidden at alpha 0, the intervals
            // μ graph's canvas group, the samples group and both mean managers.
            CIPopulationBin population = Add<CIPopulationBin>(popGO, new
            {
                dataItemPrefab = DataItem<CIDataItem>("CIDataItem"),
                _spawnPos = At("SpawnPos", popGO, new Vector3(0, 2)), _dataItemParent = Go("DataItems", popGO),
                _floor = BinWithWalls(popGO),
                _populationGraph = popGraph, _populationSeries = popSeries,
                _populationMeanGraph = popMeanGraph, _popoulationMeanSeries = popMeanSeries,
                _barGraphCanvasGroup = Add<CanvasGroup>(popGraph.gameObject, new { alpha = 0f }),
                _meanGraphCanvasGroup = Add<CanvasGroup>(popMeanGraph.gameObject, new { alpha = 0f }),
                _ciPopMeanLineCanvasGroup = Add<CanvasGroup>(muGraph.gameObject),
                _ciSamplesGroup = samples, _meanLineManager = popMean, _confIntervalPopMeanLineManager = intervalsMean,
            });
            // Both mean managers point back to the population, which did not exist when they were
            // made.
            Set(popMean, new { _ciPopBin = population });
            Set(intervalsMean, new { _ciPopBin = population });

            // the controls
            Slider size = SliderOf("SampleSizeSlider", root, CiSampleSize);
            // Unlike the t test's take button, this one starts non-interactable.
            Button take = Make<Button>("TakeSampleButton", root, new { m_Interactable = false });
            CIInteractablesManager interactables = Add<CIInteractablesManager>(Go("InteractablesManager", root), new
            {
                _takeSampleButton = take, _confidenceLevelSlider = confidence, _sampleSizeSlider = size,
            });
            // randomIndeces starts as an empty array rather than null.
            CISampleTaker taker = Add<CISampleTaker>(take.gameObject, new
            {
                _sampleSizeSlider = size, _ciPopulationBin = population, _ciSamplesGroup = samples,
                _confIntervalGraphsGroup = intervals, _ciInteractablesManager = interactables,
                randomIndeces = new int[0], _takeSampleButton = take, _highlightColor = HighlightColor,
            });
            // The intervals group and the taker refer to each other, so this link is added once
            // the taker exists.
            Set(intervals, new { _ciSampleTaker = taker });
            take.onClick.AddListener(taker.takeSample);
            // Press and release call setButtonHeldTrue and setButtonHeldFalse, separate from the
            // click that takes a sample.
            OnPointer(take.gameObject, EventTriggerType.PointerDown, taker.setButtonHeldTrue);
            OnPointer(take.gameObject, EventTriggerType.PointerUp, taker.setButtonHeldFalse);

            // Clear empties the interval stack first, then the sample bins.
            Button clear = Make<Button>("ClearButton", root);
            clear.onClick.AddListener(intervals.clearConfidencIntervals);
            clear.onClick.AddListener(samples.clearAllBins);

            CISwitchButton switchButton = Switch<CISwitchButton>(root, director);
            // As in the t test: pressing Take Sample makes the switch usable.
            Entry(take.gameObject, EventTriggerType.PointerDown).callback.AddBoolPersistentListener(IsInteractableSetter(switchButton), true);
            return root;
        }

        /// <summary>The CI sample bin: its histogram, mean graph and line, and its own interval.</summary>
        static GameObject CiSampleBin()
        {
            // Built with no parent and turned into an Engine prefab, unlike the t test's template,
            // which stays inside its sim.
            GameObject bin = Go("CISampleBin");
            ((RectTransform)bin.transform).sizeDelta = new Vector2(300, CiBinHeight);
            // Its floor sits 1.4 below the origin, lower than the t test bin's 1.2, in a 120-tall
            // bin.
            Floor("BinFloor", bin, new Vector3(0, -1.4f), BinFloorSize);
            var (barGraph, barSeries) = Graph("BarGraph", bin, Histogram, WMG_Axis_Graph.graphTypes.bar, HistogramPoints());
            var (meanGraph, meanSeries) = Graph("MeanGraph", bin, MeanAxis, WMG_Axis_Graph.graphTypes.bar, new[] { Vector2.zero });
            // The bin's own interval graph starts with three zero points and is hidden below at
            // alpha 0.
            var (intervalGraph, intervalSeries) = Graph("IntervalGraph", bin, MeanAxis, WMG_Axis_Graph.graphTypes.bar, new Vector2[3]);
            CISampleBin sampleBin = Add<CISampleBin>(bin, new
            {
                _barGraph = barGraph, series = barSeries,
                _canvasGroup = Add<CanvasGroup>(bin),
                _barGraphCanvasGroup = Add<CanvasGroup>(barGraph.gameObject, new { alpha = 0f }),
                _meanGraphCanvasGroup = Add<CanvasGroup>(meanGraph.gameObject, new { alpha = 0f }),
                _sampleConfidenceIntervalCanvasGroup = Add<CanvasGroup>(intervalGraph.gameObject, new { alpha = 0f }),
                _image = Add<Image>(bin), _outline = Add<Outline>(bin),
                _highlightColor = HighlightColor, _interactableColor = InteractableColor, _notInteractableColor = NotInteractableColor,
            });
            CISampleMeanLineManager meanLine = Add<CISampleMeanLineManager>(Go("MeanLineManager", bin), new
            {
                _ciSampleBin = sampleBin, _targetGraph = barGraph, _targetSeries = barSeries,
                _targetMeanGraph = meanGraph, _targetMeanSeries = meanSeries,
                meanText = Make<TextMeshProUGUI>("MeanText", bin), nSizeText = Make<TextMeshProUGUI>("NSizeText", bin),
                _populationMeanLine = Make<Image>("MeanLine", bin), _populationMu = Make<Image>("Mu", bin),
                _popMuOriginalColor = MuColor, _meanLineSize = MeanLineSize, _meanLineScale = MeanLineScale,
            });
            // The interval line manager is built on the bin itself by IntervalLines, together with
            // its four images.
            Set(sampleBin, new { sampleMeanLineManager = meanLine, _sampleConfidenceIntervalLineManager = IntervalLines(bin, intervalGraph, intervalSeries) });
            return Engine.MakePrefab(bin);
        }

        /// <summary>One row of the intervals stack: x̄ ± MOE on the size axis, coloured captured or missed.</summary>
        static GameObject IntervalGraph()
        {
            // Each row is 600 by 20, matching the IntervalHeight used in IntervalsStep.
            GameObject row = Go("ConfIntGraph");
            ((RectTransform)row.transform).sizeDelta = new Vector2(600, IntervalHeight);
            var (graph, series) = Graph("IntervalGraph", row, MeanAxis, WMG_Axis_Graph.graphTypes.bar, new Vector2[3]);
            // The returned manager is not kept; it sits on the row object, so it is part of the
            // row prefab.
            IntervalLines(row, graph, series);
            return Engine.MakePrefab(row);
        }

        static ConfidenceIntervalLineManager IntervalLines(GameObject at, WMG_Axis_Graph graph, WMG_Series series)
        {
            // Four images, the mean circle, both bounds and the connector, are made under at and
            // go with the captured and missed colours.
            return Add<ConfidenceIntervalLineManager>(at, new
            {
                _targetConfidenceIntervalGraph = graph, _targetConfidenceIntervalSeries = series,
                _meanCircle = Make<Image>("MeanCircle", at), _lowerBoundLine = Make<Image>("LowerBoundLine", at),
                _upperBoundLine = Make<Image>("UpperBoundLine", at), _intervalConnectorLine = Make<Image>("IntervalConnectorLine", at),
                _boundLineScale = BoundLineScale, _meanCircleScaleFactor = MeanCircleScale,
                meanCapturedColor = CapturedColor, meanNotCapturedColor = MissedColor,
            });
        }

        static CIPopMeanLineManager PopMeanLine(string name, GameObject parent, WMG_Axis_Graph graph, WMG_Series series,
            WMG_Axis_Graph meanGraph, WMG_Series meanSeries)
        {
            return Add<CIPopMeanLineManager>(Go(name, parent), new
            {
                _targetGraph = graph, _targetSeries = series, _targetMeanGraph = meanGraph, _targetMeanSeries = meanSeries,
                meanText = Make<TextMeshProUGUI>(name.Replace("LineManager", "Text"), parent),
                nSizeText = Make<TextMeshProUGUI>(name.Replace("MeanLineManager", "NSizeText"), parent),
                _populationMeanLine = Make<Image>(name.Replace("Manager", ""), parent), _populationMu = Make<Image>(name.Replace("LineManager", "Mu"), parent),
                _popMuOriginalColor = MuColor, _meanLineSize = MeanLineSize, _meanLineScale = MeanLineScale,
            });
        }

        static float IntervalsStep()
        {
            // h × MaxIntervals / g equals 0.4 at any scale, so only the sizes of the row and the
            // gaps grow with the canvas scale.
            float h = IntervalHeight * SimCanvasAttributes.canvasScale, g = IntervalsGroupHeight * SimCanvasAttributes.canvasScale;
            return h + (1f - h * MaxIntervals / g) / (MaxIntervals + 1f) * g;
        }

        // ---- parts ----

        /// <summary>A falling data item: sprite, body and circle collider (the code turns them off while it flies).</summary>
        static GameObject DataItem<T>(string name) where T : Component
        {
            GameObject item = Go(name);
            // The circle sprite is coloured ItemColor, and the collider's radius is 2 in local
            // units.
            SpriteRenderer sprite = Add<SpriteRenderer>(item, new { sprite = new Sprite("circle"), color = ItemColor });
            Rigidbody2D body = Add<Rigidbody2D>(item);
            CircleCollider2D collider = Add<CircleCollider2D>(item, new { radius = ItemRadius });
            // The data item component T is handed the body, the collider and the sprite.
            Add<T>(item, new { rb2D = body, coll2D = collider, spriteRenderer = sprite });
            return Engine.MakePrefab(item);
        }

        /// <summary>The population bin's floor and walls; returns the floor.</summary>
        static GameObject BinWithWalls(GameObject popGO)
        {
            // With the floor at 20 by 0.5 and each wall at 0.5 by 40, the walls stand at x = ±10
            // with centres at y = 20, so each spans 0 to 40 above the floor at the origin.
            Floor("LeftWall", popGO, new Vector3(-FloorSize.x / 2, WallSize.y / 2), WallSize);
            Floor("RightWall", popGO, new Vector3(FloorSize.x / 2, WallSize.y / 2), WallSize);
            return Floor("Floor", popGO, Vector3.zero, FloorSize);
        }

        static GameObject Floor(string name, GameObject parent, Vector3 localPosition, Vector2 size)
        {
            GameObject floor = At(name, parent, localPosition);
            // The sprite and the box collider get the same size, so the drawn size and the
            // collision size match.
            Add<SpriteRenderer>(floor, new { sprite = new Sprite("floor", size.x, size.y) });
            Add<BoxCollider2D>(floor, new { size });
            return floor;
        }

        static GameObject At(string name, GameObject parent, Vector3 localPosition)
        {
            GameObject go = Go(name, parent);
            // A local position, so the point follows its parent.
            go.transform.localPosition = localPosition;
            return go;
        }

        static (WMG_Axis_Graph, WMG_Series) Graph(string name, GameObject parent,
            (int groups, int skip, float xMin, float xMax, float yMax) v, WMG_Axis_Graph.graphTypes type, Vector2[] points = null)
        {
            WMG_Axis_Graph graph = Make<WMG_Axis_Graph>(name, parent, new { graphType = type });
            graph.xAxis.AxisMinValue = v.xMin;
            graph.xAxis.AxisMaxValue = v.xMax;
            graph.yAxis.AxisMaxValue = v.yMax;
            ((RectTransform)graph.transform).sizeDelta = GraphSize;
            // Unlike the explorers' Graph, the series here gets no colours.
            WMG_Series series = Make<WMG_Series>(name.Replace("Graph", "Series"), graph.gameObject);
            // When points are given they are set as the series' point list; null leaves the list
            // as the series was made.
            if (points != null) series.pointValues.SetList(points);
            return (graph, series);
        }

        static Vector2[] HistogramPoints()
        {
            // Histogram.groups is 10, so this gives (0, 0) through (9, 0).
            return Enumerable.Range(0, Histogram.groups).Select(i => new Vector2(i, 0)).ToArray();
        }

        static Slider SliderOf(string name, GameObject parent, (float min, float max, float value, bool whole) v)
        {
            // No text manager is added, unlike the explorers' sliders.
            return Make<Slider>(name, parent, new { m_MinValue = v.min, m_MaxValue = v.max, m_WholeNumbers = v.whole, m_Value = v.value });
        }

        /// <summary>The bins/histograms switch (the sampling sims' switch), its button calling changeState.</summary>
        static T Switch<T>(GameObject root, SimDirector director) where T : SwitchButton
        {
            // The shared sampling builder makes the switch with the bins and histograms labels and
            // returns its button, which is wired to changeState here.
            T sw = Scenes.Sampling.Switch<T>("SwitchButton", root, director, "bins", "histograms", out Button button);
            button.onClick.AddListener(sw.changeState);
            return sw;
        }

        /// <summary>SwitchButton.IsInteractable's setter, as the inspector lists it (set_IsInteractable).</summary>
        static UnityAction<bool> IsInteractableSetter(SwitchButton sw)
        {
            // GetSetMethod() with no argument finds only a public setter; if the setter is not
            // public it returns null and CreateDelegate throws.
            return (UnityAction<bool>)System.Delegate.CreateDelegate(typeof(UnityAction<bool>), sw,
                typeof(SwitchButton).GetProperty(nameof(SwitchButton.IsInteractable)).GetSetMethod());
        }

        /// <summary>An EventTrigger entry on the object (the inspector's pointer wiring).</summary>
        static void OnPointer(GameObject go, EventTriggerType id, UnityAction call)
        {
            // The call is added as a persistent void listener on the entry's callback.
            Entry(go, id).callback.AddVoidPersistentListener(call);
        }

        static EventTrigger.Entry Entry(GameObject go, EventTriggerType id)
        {
            // The entry gets this event type and is added to the triggers of the EventTrigger
            // added to go.
            var entry = new EventTrigger.Entry { eventID = id };
            Add<EventTrigger>(go).triggers.Add(entry);
            return entry;
        }
    }
}
