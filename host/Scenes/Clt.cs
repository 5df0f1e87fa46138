/*
 * Builds two simulation prefabs in code: the Central Limit Theorem and the Histogram Explorer.
 * Each builder starts with Root, which creates the director, the camera and the scaled canvas, and
 * builds its graphs through Graph and Series. It then adds components whose fields are set from
 * anonymous objects and wires the controls through EventTrigger entries or onClick listeners.
 * Objects referenced by a later component's fields (the chart, the popup, the generator, the
 * interactables manager) are created first, and Tooltips runs last because it reads the toggle
 * that Root stored on the director. Every size, position and range comes from the constant tables
 * at the top.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static StatSims.Host.Builder;

namespace StatSims.Host
{
    /// <summary>
    /// The Central Limit Theorem and Histogram Explorer prefabs. Both sit on a world-space canvas
    /// scaled by SimCanvasAttributes.canvasScale (0.025), the scale the code converts rect sizes with.
    /// The inspector values are the tables at the top; the learner's controls are named in them.
    /// </summary>
    public static class Clt
    {
        // ---- inspector values: Central Limit Theorem ----
        const float CanvasScale = 0.025f;
        /// <summary>
        /// With CanvasScale, 1920 x 1080 becomes 48 x 27 world units; Root uses the 27 to size the
        /// orthographic camera.
        /// </summary>
        static readonly Vector2 CanvasSize = new Vector2(1920, 1080);

        // Population graph: 16 bars x = 1..16 (CLTPopulationToggle.populationRange), y axis set by the toggles.
        static readonly (float xMax, float yMax) PopulationAxes = (16, 40);
        /// <summary>
        /// GraphSize is shared by the population, sample-means and histogram graphs. DrawPanel
        /// doubles it to an 800 x 400 panel.
        /// </summary>
        static readonly Vector2 PopulationGraphPos = new Vector2(-500, 250), GraphSize = new Vector2(400, 200);
        // Population toggles (PointerClick -> setPopulation(type); the draw toggle's click -> setDrawableOn,
        // a population's click -> setDrawableOff too). Normal loads itself 0.1 s after Start.
        static readonly (string name, string type, bool onAtStart, bool normal, Color color)[] Populations =
        {
            ("NormalToggle", "normal", true, true, new Color(0.2f, 0.6f, 1f)),
            ("ExponentialToggle", "exponential", false, false, new Color(1f, 0.6f, 0.2f)),
            ("RandomToggle", "random", false, false, new Color(0.4f, 0.9f, 0.4f)),
        };
        /// <summary>
        /// Given as _populationSize to each of the three population toggles, not only the random
        /// one.
        /// </summary>
        const int RandomPopulationSize = 400;
        // Sample size slider: min, max, start.
        static readonly (float min, float max, float value) SampleSize = (2, 25, 10);
        // Sample groups: panel height 700 holds _maxNumPanels = 3 groups of 200; the ceiling is the
        // panel's top, 700 above the spawn point. The pool holds one fast run (10) plus the 3 visible.
        static readonly Vector2 SampleGroupSize = new Vector2(300, 200), SampleGroupsPanel = new Vector2(300, 700);
        /// <summary>
        /// Three groups of SampleGroupSize.y 200 stack to 600 of the panel's 700.
        /// </summary>
        const int MaxNumPanels = 3, SampleGroupPool = 15;
        // Sample-means graph: 32 groups on 1..17, labels every 2nd: x values 1, 1.5, ..., 16.5.
        static readonly (int groups, int skip, float xMin, float xMax, float yMax) SampleMeansAxes = (32, 1, 1, 17, 40);
        /// <summary>
        /// Every mean-line manager in both prefabs gets this scale and offset: population, sample
        /// means, each sample group and the Histogram Explorer.
        /// </summary>
        const float MeanLineScale = 1f, MeanLineYOffset = 0f;
        /// <summary>
        /// A translucent pale yellow (alpha 0.3), given to TakeSampleAnimator as its background
        /// highlight.
        /// </summary>
        static readonly Color HighlightColor = new Color(1f, 1f, 0.6f, 0.3f);

        // ---- inspector values: Histogram Explorer ----
        // Drawable histogram: bars x = 1..10, heights 0..10; 256 pooled fish in a tank of radius 10.
        static readonly (float xMax, float yMax) HistogramAxes = (10, 10);
        /// <summary>
        /// FishSpawnSize also places the tank walls: centres at ±11, each 1 thick and 24 long.
        /// </summary>
        const float FishPoolSize = 256, FishSpawnSize = 10f;
        /// <summary>
        /// Local to the prefab root, not the canvas, so these are unscaled world units.
        /// </summary>
        static readonly Vector3 FishTankPos = new Vector3(12, -6, 0);
        /// <summary>
        /// The 200 height equals GraphSize.y, the height of the histogram graph.
        /// </summary>
        static readonly Vector2 HEMeanLineSize = new Vector2(4, 200);
        static readonly Color MuColor = Color.white;

        // ---- Central Limit Theorem prefab ----
        [SimPrefab("stat_centralLimitTheorem", "localeCentralLimitTheoremPrefab")]
        static GameObject BuildClt(Player p)
        {
            // The director returned here is needed later by DrawPanel, the toggles, the sample
            // taker and Tooltips.
            GameObject root = Root("CentralLimitTheorem", out SimDirector director, out GameObject canvas);
            // CLTEventManager is added with no fields set.
            Add<CLTEventManager>(root);

            // population graph, its mean series and the drawable chart over it
            WMG_Axis_Graph popGraph = Graph("PopulationGraph", canvas, PopulationGraphPos, GraphSize, 0, PopulationAxes.xMax, PopulationAxes.yMax);
            // Bars(16) gives points (1,0) through (16,0). This one series is shared by the chart,
            // every toggle, the mean manager, the animator and the sample taker.
            WMG_Series popSeries = Series("PopulationSeries", popGraph, Bars(16));
            // Starts as the single point (0,10).
            WMG_Series popMeanSeries = Series("PopulationMeanSeries", popGraph, new List<Vector2> { new Vector2(0, 10) });
            // A clear image the same size as the graph, given to TakeSampleAnimator as the
            // population background to tint.
            Image popBackground = Make<Image>("PopulationGraphBackground", popGraph.gameObject, new { color = Color.clear });
            // The mean text, line and μ image are parented to the canvas, not to the graph.
            CLTMeanLineManager popMean = Add<CLTMeanLineManager>(Go("PopulationMeanLineManager", canvas), new
            {
                meanText = Text("PopulationMeanText", canvas, "MEAN: --"),
                _populationMeanLine = Make<Image>("PopulationMeanLine", canvas),
                _populationMu = Make<Image>("PopulationMu", canvas),
                _meanLineScale = MeanLineScale, _meanLineYOffset = MeanLineYOffset,
                _populationSeries = popSeries, _populationMeanSeries = popMeanSeries,
            });
            // Not interactable at first. The chart must exist before the toggles, whose click
            // entries call chart.setDrawableOff.
            CLTDrawableBarChart chart = DrawPanel<CLTDrawableBarChart>(popGraph, popSeries, director, false);

            // population toggles and the draw toggle in one group
            GameObject group = Go("PopulationToggles", canvas);
            group.transform.localPosition = new Vector3(-500, -50);
            ToggleGroup toggleGroup = Add<ToggleGroup>(group);
            // Filled in Populations order and later passed as arrays to the interactables manager
            // and the saver. Index i therefore means the same population in both arrays. The draw
            // toggle is not added.
            var toggles = new List<Toggle>();
            var images = new List<Image>();
            for (int i = 0; i < Populations.Length; i++)
            {
                // A tuple copy of the table row for this population.
                var v = Populations[i];
                Toggle t = Make<Toggle>(v.name, group, new { m_Group = toggleGroup });
                // i = 0, 1, 2 give x = -150, -50, 50; the draw toggle at 150 continues the row at
                // the same 100 spacing.
                t.transform.localPosition = new Vector3(-150 + 100 * i, 0);
                // The sprite is built from the type string, so each toggle's picture follows its
                // population.
                images.Add(Add<Image>(t.gameObject, new { sprite = new Sprite(v.type) }));
                // _randomPopulationValues starts as an empty array on every toggle.
                CLTPopulationToggle pop = Add<CLTPopulationToggle>(t.gameObject, new
                {
                    turnOnAtStart = v.onAtStart, isNormalDistribution = v.normal, _color = v.color,
                    _populationGraph = popGraph, _populationSeries = popSeries, _populationSize = RandomPopulationSize,
                    _randomPopulationValues = new int[0], simDirector = director,
                });
                // A click on a population toggle turns draw mode off on the chart.
                OnPointer(t.gameObject, EventTriggerType.PointerClick, chart.setDrawableOff);
                // setPopulation receives the row's type string: "normal", "exponential" or
                // "random".
                OnPointer(t.gameObject, EventTriggerType.PointerClick, pop.setPopulation, v.type);
                toggles.Add(t);
            }
            // Sharing toggleGroup keeps at most one of the four toggles on at a time.
            Toggle draw = Make<Toggle>("DrawToggle", group, new { m_Group = toggleGroup });
            draw.transform.localPosition = new Vector3(150, 0);
            // The draw toggle only turns draw mode on; it calls no setPopulation.
            OnPointer(draw.gameObject, EventTriggerType.PointerClick, chart.setDrawableOn);

            // sample size slider with its popup and handle label
            Slider slider = Make<Slider>("SampleSizeSlider", canvas, new { m_MinValue = SampleSize.min, m_MaxValue = SampleSize.max, m_WholeNumbers = true, m_Value = SampleSize.value });
            // The slider sits below the toggle row (y -50).
            slider.transform.localPosition = new Vector3(-500, -200);
            Add<SliderTracker>(slider.gameObject);
            // CLTSliderPointerUp gets a reference to the same slider it sits on.
            Add<CLTSliderPointerUp>(slider.gameObject, new { _slider = slider });
            Image popupImage = Make<Image>("SliderPopup", slider.gameObject);
            // The popup's CanvasGroup sits on the popup image's object, not on the slider.
            SliderPopup popup = Add<SliderPopup>(slider.gameObject, new { _popupImage = popupImage, _popupCanvasGroup = Add<CanvasGroup>(popupImage.gameObject), _slider = slider });
            GameObject handle = Go("Handle", slider.gameObject);
            // SampleSize.value 10f formats as "10", matching the slider's start value.
            Add<SliderLabel>(Text("HandleLabel", handle, SampleSize.value.ToString()).gameObject);

            // sample-means graph and its generator
            WMG_Axis_Graph meansGraph = Graph("SampleMeansGraph", canvas, new Vector2(500, 0), GraphSize, SampleMeansAxes.xMin, SampleMeansAxes.xMax, SampleMeansAxes.yMax);
            // Starts with no points.
            WMG_Series meansSeries = Series("SampleMeansSeries", meansGraph, new List<Vector2>());
            // Two points, both (0,10), at start.
            WMG_Series meansMeanSeries = Series("SampleMeansMeanSeries", meansGraph, new List<Vector2> { new Vector2(0, 10), new Vector2(0, 10) });
            Image meansBackground = Make<Image>("SampleMeansGraphBackground", meansGraph.gameObject, new { color = Color.clear });
            CLTDistGenerator generator = Add<CLTDistGenerator>(meansGraph.gameObject, new
            {
                _targetGraph = meansGraph, _targetSeries = meansSeries, numGroups = SampleMeansAxes.groups, skipInterval = SampleMeansAxes.skip,
            });
            // Built before the sample taker, which takes it as _sampleMeansMLM, and given the
            // generator as well.
            SampleMeansMeanLineManager meansMean = Add<SampleMeansMeanLineManager>(Go("SampleMeansMeanLineManager", canvas), new
            {
                meanText = Text("SampleMeansMeanText", canvas, "MEAN: --"),
                _populationMeanLine = Make<Image>("SampleMeansPopulationMeanLine", canvas),
                _populationMu = Make<Image>("SampleMeansPopulationMu", canvas),
                _sampleMeanLine = Make<Image>("SampleMeansMeanLine", canvas),
                _sampleXBar = Make<Image>("SampleMeansXBar", canvas),
                _meanLineScale = MeanLineScale, _meanLineYOffset = MeanLineYOffset,
                _sampleMeansSeries = meansSeries, _sampleMeansMeanSeries = meansMeanSeries, _cltDistGenerator = generator,
            });

            // take sample, the pooled groups and the animator
            GameObject squarePrefab = Go("SampleSquare");
            // The square has only an Image and is not parented to the canvas before it becomes a
            // prefab.
            Add<Image>(squarePrefab);
            // Turned into a prefab before the animator receives it as sampleSquareImagePrefab.
            Engine.MakePrefab(squarePrefab);
            // The node-parent transform is found by name. It exists only because Series created a
            // "nodeParent" child; Find returns null if there is none.
            TakeSampleAnimator animator = Add<TakeSampleAnimator>(Go("TakeSampleAnimator", canvas), new
            {
                _populationGraphBackground = popBackground, _meanOfSampleMeansGraphBackground = meansBackground,
                _populationSeries = popSeries, _populationSeriesNodeParentRTrans = popSeries.transform.Find("nodeParent"),
                _sampleMeansGraph = meansGraph.gameObject, sampleSquareImagePrefab = squarePrefab, _backgroundHighlightColor = HighlightColor,
            });
            // The take button sits at (-500,-300), under the slider.
            Button take = Make<Button>("TakeSampleButton", canvas);
            take.transform.localPosition = new Vector3(-500, -300);
            Add<Image>(take.gameObject);
            // TakeSampleButton is added with no fields set; the held-state wiring comes later from
            // the taker's methods.
            Add<TakeSampleButton>(take.gameObject);

            // Holds the slider, its popup, the three population toggles (not the draw toggle) and
            // the chart. It must exist before the sample taker is built.
            CLTInteractablesManager interactables = Add<CLTInteractablesManager>(Go("InteractablesManager", canvas), new
            {
                _sampleSizeSlider = slider, _sampleSizeSliderPopup = popup, _distributionToggles = toggles.ToArray(), _cltDrawableBarChart = chart,
            });

            // A 300 x 700 panel on the canvas; the spawn point and the ceiling are its children.
            GameObject groups = Go("SampleGroups", canvas);
            ((RectTransform)groups.transform).sizeDelta = SampleGroupsPanel;
            GameObject spawn = Go("SampleGroupSpawn", groups);
            // y = -700/2 - 200/2 = -450, one group height below the panel's bottom edge at -350.
            spawn.transform.localPosition = new Vector3(0, -SampleGroupsPanel.y / 2 - SampleGroupSize.y / 2);
            GameObject ceiling = Go("SampleGroupsCeiling", groups);
            // -450 + 700 puts the ceiling at y 250.
            ceiling.transform.localPosition = spawn.transform.localPosition + new Vector3(0, SampleGroupsPanel.y);
            // Each call to SampleGroupPrefab makes a new prefab; the taker gets the one built
            // here. The sample count text starts as "0000".
            CLTSampleTaker taker = Add<CLTSampleTaker>(groups, new
            {
                _takeSampleAnimator = animator, _interactablesManager = interactables, _takeSampleButton = take,
                sampleGroupPrefab = SampleGroupPrefab(), _sampleSizeSlider = slider, _sampleGroupsCeiling = ceiling,
                _cltDistGenerator = generator, sampleCountText = Text("SampleCountText", canvas, "0000"),
                sampleGroupSpawnPos = spawn.transform, populationSeries = popSeries,
                _sampleMeansGraph = meansGraph, _sampleMeansSeries = meansSeries, _sampleMeansMLM = meansMean,
                _maxNumPanels = MaxNumPanels, sampleGroupPoolAmount = SampleGroupPool, simDirector = director,
            });
            // Pressing the take button sets the taker's held flag.
            OnPointer(take.gameObject, EventTriggerType.PointerDown, taker.setButtonHeldTrue);
            // Releasing the button clears the flag.
            OnPointer(take.gameObject, EventTriggerType.PointerUp, taker.setButtonHeldFalse);

            Button clear = Make<Button>("ClearButton", canvas);
            clear.transform.localPosition = new Vector3(-300, -300);
            // CLTClearer gets no fields. Its ClearAll runs on each click of the clear button.
            clear.onClick.AddListener(Add<CLTClearer>(clear.gameObject).ClearAll);

            // gallery: Save copies the chosen population's picture onto the gallery button
            GameObject gallery = Go("Gallery", canvas);
            gallery.transform.localPosition = new Vector3(700, -500);
            Button galleryButton = Make<Button>("GalleryButton", gallery);
            Image galleryImage = Add<Image>(galleryButton.gameObject);
            // The gallery button starts fully transparent (alpha 0).
            CanvasGroup galleryGroup = Add<CanvasGroup>(galleryButton.gameObject, new { m_Alpha = 0f });
            // The anonymous member galleryButton sets the Gallery field of that name.
            // togglePosition runs on each gallery button click.
            galleryButton.onClick.AddListener(Add<Gallery>(gallery, new { galleryButton }).togglePosition);
            Button save = Make<Button>("SaveButton", canvas);
            save.transform.localPosition = new Vector3(-700, -300);
            // The saver gets the toggles and images in the same order as the interactables
            // manager, plus the gallery button's image and its CanvasGroup.
            save.onClick.AddListener(Add<CLTSaver>(save.gameObject, new
            {
                _distributionToggles = toggles.ToArray(), _distributionImages = images.ToArray(),
                _genericGalleryButtonImage = galleryImage, __genericGalleryButtonCanvasGroup = galleryGroup,
            }).saveData);

            // Runs last because it reads back the _tooltipToggle that Root put on the director.
            Tooltips<CLTTooltipManager, CLTTooltipPanel>(root, director);
            return root;
        }

        /// <summary>One sample's panel: its graph (16 bars like the population) with the x̄/μ lines.</summary>
        static GameObject SampleGroupPrefab()
        {
            // A 300 x 200 group that holds a 260 x 160 graph.
            GameObject g = Go("SampleGroup");
            ((RectTransform)g.transform).sizeDelta = SampleGroupSize;
            // Same x range 0..16 as the population graph, but the y axis tops at 10 rather than
            // 40.
            WMG_Axis_Graph graph = Graph("SampleGraph", g, Vector2.zero, new Vector2(260, 160), 0, 16, 10);
            WMG_Series series = Series("SampleSeries", graph, Bars(16));
            // Two points, both (0,10), at start.
            WMG_Series meanSeries = Series("SampleMeanSeries", graph, new List<Vector2> { new Vector2(0, 10), new Vector2(0, 10) });
            SampleMeanLineManager lines = Add<SampleMeanLineManager>(g, new
            {
                meanText = Text("SampleMeanText", g, "MEAN: --"),
                _populationMeanLine = Make<Image>("PopulationMeanLine", g),
                _populationMu = Make<Image>("PopulationMu", g),
                _sampleMeanLine = Make<Image>("SampleMeanLine", g),
                _sampleXBar = Make<Image>("SampleXBar", g),
                _meanLineScale = MeanLineScale, _meanLineYOffset = MeanLineYOffset,
                _sampleSeries = series, _sampleMeanSeries = meanSeries,
            });
            // CLTSampleGroup links the line manager, series, graph and a background image, all on
            // this object.
            Add<CLTSampleGroup>(g, new { sampleMeanLineManager = lines, sampleSeries = series, sampleGraph = graph, graphBackground = Make<Image>("GraphBackground", g) });
            // The group is made into a prefab here and handed to the taker.
            return Engine.MakePrefab(g);
        }

        // ---- Histogram Explorer prefab ----
        [SimPrefab("stat_histogramExplorer", "localeHistogramExplorerPrefab")]
        static GameObject BuildHe(Player p)
        {
            // Same Root as the CLT prefab: director, camera and scaled canvas.
            GameObject root = Root("HistogramExplorer", out SimDirector director, out GameObject canvas);
            Add<HEEventManager>(root);

            WMG_Axis_Graph graph = Graph("HistogramGraph", canvas, new Vector2(-300, 100), GraphSize, 0, HistogramAxes.xMax, HistogramAxes.yMax);
            WMG_Series series = Series("HistogramSeries", graph, new List<Vector2>());
            // Interactable from the start. The returned chart is not kept because nothing else
            // references it.
            DrawPanel<HEDrawableBarChart>(graph, series, director, true);

            // Same position, size and axes as HistogramGraph, so the mean graph lies exactly over
            // the histogram.
            WMG_Axis_Graph meanGraph = Graph("MeanGraph", canvas, new Vector2(-300, 100), GraphSize, 0, HistogramAxes.xMax, HistogramAxes.yMax);
            // Starts as the single point (0,0).
            WMG_Series meanSeries = Series("MeanSeries", meanGraph, new List<Vector2> { new Vector2(0, 0) });
            // Gets the main series and the mean series, the mean and n texts, and the μ colour.
            HEMeanLineManager mean = Add<HEMeanLineManager>(Go("MeanLineManager", canvas), new
            {
                _targetGraph = graph, _targetSeries = series, _targetMeanGraph = meanGraph, _targetMeanSeries = meanSeries,
                meanText = Text("MeanText", canvas, "MEAN: --"), nSizeText = Text("NSizeText", canvas, "n = 0"),
                _populationMeanLine = Make<Image>("PopulationMeanLine", canvas), _populationMu = Make<Image>("PopulationMu", canvas),
                _popMuOriginalColor = MuColor, _meanLineSize = HEMeanLineSize, _meanLineScale = MeanLineScale, _meanLineYOffset = MeanLineYOffset,
            });

            // the fish tank: world space, walls that push fish back
            GameObject fish = Go("Fish", null, false);
            // The prefab is tagged "Fish".
            fish.tag = "Fish";
            Add<SpriteRenderer>(fish, new { sprite = new Sprite("fish", 0.5f, 0.25f) });
            // A gravity scale of 0 keeps the fish from falling.
            Add<Rigidbody2D>(fish, new { gravityScale = 0f });
            Add<CircleCollider2D>(fish, new { radius = 0.1f });
            // Turned into a prefab before NDFishTank receives it as fishPrefab.
            Engine.MakePrefab(fish);
            // Parented to the root, not the canvas, so the tank is in world units.
            GameObject tank = Go("FishTank", root, false);
            tank.transform.localPosition = FishTankPos;
            GameObject averageFish = Go("AverageFish", tank, false);
            Add<SpriteRenderer>(averageFish, new { sprite = new Sprite("fish", 0.5f, 0.25f) });
            // With FishSpawnSize 10, each wall is centred 11 from the middle and is 1 thick, so
            // its inner face is at 10.5. Each wall is 24 long, so the walls overlap at the
            // corners.
            foreach (var (name, pos, size) in new[] {
                ("WallTop", new Vector3(0, FishSpawnSize + 1), new Vector2(2 * FishSpawnSize + 4, 1)),
                ("WallBottom", new Vector3(0, -FishSpawnSize - 1), new Vector2(2 * FishSpawnSize + 4, 1)),
                ("WallLeft", new Vector3(-FishSpawnSize - 1, 0), new Vector2(1, 2 * FishSpawnSize + 4)),
                ("WallRight", new Vector3(FishSpawnSize + 1, 0), new Vector2(1, 2 * FishSpawnSize + 4)) })
            {
                GameObject wall = Go(name, tank, false);
                wall.transform.localPosition = pos;
                Add<BoxCollider2D>(wall, new { size });
                // Each of the four walls gets a BoxCollider2D and a FishRepeller.
                Add<FishRepeller>(wall);
            }
            // Receives both graph and series, the mean manager, the average fish, the fish prefab,
            // the pool size 256 and the spawn size 10.
            Add<NDFishTank>(tank, new
            {
                graph, series, _meanLineManager = mean, _averageFish = averageFish, fishPrefab = fish,
                _fishPoolSize = FishPoolSize, spawnSize = FishSpawnSize,
            });

            // Built last, after the director exists.
            Tooltips<HETooltipManager, HETooltipPanel>(root, director);
            return root;
        }

        // ---- parts ----
        /// <summary>The prefab root (SimDirector, sim camera, tooltip toggle) and its scaled canvas.</summary>
        static GameObject Root(string name, out SimDirector director, out GameObject canvas)
        {
            GameObject root = Go(name, null, false);
            GameObject cam = Go("SimCamera", root, false);
            // Placed at z -10 so the camera sits in front of the canvas plane.
            cam.transform.localPosition = new Vector3(0, 0, -10);
            canvas = Go("Canvas", root);
            ((RectTransform)canvas.transform).sizeDelta = CanvasSize;
            // The canvas is scaled by 0.025, so 1920 x 1080 canvas units become 48 x 27 world
            // units.
            canvas.transform.localScale = Vector3.one * CanvasScale;
            // The orthographic size is 1080 * 0.025 / 2 = 13.5, half the canvas's world height, so
            // the camera view is as tall as the canvas. The tooltip toggle is stored here;
            // Tooltips later reads it back by field name.
            director = Add<SimDirector>(root, new
            {
                simCamera = Add<Camera>(cam, new { orthographic = true, orthographicSize = CanvasSize.y * CanvasScale / 2 }),
                _tooltipToggle = Make<Toggle>("TooltipToggle", canvas),
            });
            return root;
        }

        static WMG_Axis_Graph Graph(string name, GameObject parent, Vector2 pos, Vector2 size, float xMin, float xMax, float yMax)
        {
            // Every graph is a bar graph. Only the x range and the y maximum are set; the y
            // minimum keeps the graph's own value.
            WMG_Axis_Graph graph = Make<WMG_Axis_Graph>(name, parent, new { graphType = WMG_Axis_Graph.graphTypes.bar });
            graph.xAxis.AxisMinValue = xMin;
            graph.xAxis.AxisMaxValue = xMax;
            graph.yAxis.AxisMaxValue = yMax;
            graph.transform.localPosition = pos;
            ((RectTransform)graph.transform).sizeDelta = size;
            return graph;
        }

        /// <summary>A series with its "nodeParent" (looked up by name) and its points.</summary>
        static WMG_Series Series(string name, WMG_Axis_Graph graph, List<Vector2> points)
        {
            // The series is a child of the graph and takes the given list as its point values.
            WMG_Series series = Make<WMG_Series>(name, graph.gameObject, new { m_pointValues = points });
            // The "nodeParent" child is found later by name (Find("nodeParent") for the animator).
            Go("nodeParent", series.gameObject);
            return series;
        }

        /// <summary>
        /// Bars(16) gives (1,0), (2,0), ..., (16,0); n = 0 gives an empty list.
        /// </summary>
        static List<Vector2> Bars(int n)
        {
            var bars = new List<Vector2>();
            for (int x = 1; x <= n; x++) bars.Add(new Vector2(x, 0));
            return bars;
        }

        /// <summary>
        /// The draw panel over a graph: centred on the graph's origin and twice its size, so its
        /// upper-right quarter is the plot (the charts map -width/2..width/2 onto -max..max), with the
        /// pointer follower inside it, the pencil icon and the position text.
        /// </summary>
        static T DrawPanel<T>(WMG_Axis_Graph graph, WMG_Series series, SimDirector director, bool interactable) where T : DrawableBarChart
        {
            // The size is read from the graph's rect, so Graph must have set sizeDelta first.
            Vector2 size = ((RectTransform)graph.transform).sizeDelta;
            GameObject panel = Go("DrawPanel", graph.gameObject);
            // With GraphSize 400 x 200, the panel sits at (-200,-100) and is 800 x 400.
            panel.transform.localPosition = new Vector3(-size.x / 2, -size.y / 2);
            ((RectTransform)panel.transform).sizeDelta = size * 2;
            // Sets the interactable flag, the icon, the mouse tracker, the panel, the graph, the
            // series, an empty position text and the director.
            return Add<T>(panel, new
            {
                isInteractable = interactable,
                _drawIcon = Make<Image>("DrawIcon", panel), mouseTracker = Make<MouseTracker>("MouseTracker", panel),
                graphDrawPanel = panel, graph, series, posText = Text("PosText", panel, ""), _simDirector = director,
            });
        }

        /// <summary>The tooltip canvas: its manager, two panels and the next button, opened by the director's toggle.</summary>
        static void Tooltips<TManager, TPanel>(GameObject root, SimDirector director) where TManager : TooltipManager where TPanel : TooltipPanel
        {
            GameObject canvas = Go("TooltipCanvas", root);
            canvas.tag = "TooltipCanvas";
            // Gets the same 0.025 scale as the main canvas, but unlike Root it sets no size.
            canvas.transform.localScale = Vector3.one * CanvasScale;
            // Tooltip1 links to Tooltip2 through _nextPanel; both start invisible with alpha 0.
            TPanel first = Make<TPanel>("Tooltip1", canvas), last = Make<TPanel>("Tooltip2", canvas);
            Set(first, new { _canvasGroup = Add<CanvasGroup>(first.gameObject, new { m_Alpha = 0f }), _nextPanel = last, isFirstPanel = true });
            Set(last, new { _canvasGroup = Add<CanvasGroup>(last.gameObject, new { m_Alpha = 0f }), isLastPanel = true });
            Button next = Make<Button>("NextTooltipButton", canvas);
            // The toggle is read back from the director by field name and cast to Toggle.
            Toggle toggle = (Toggle)Get(director, "_tooltipToggle");
            TManager manager = Add<TManager>(canvas, new
            {
                _tooltipToggle = toggle, firstTooltipPanel = first, _nextTooltipButton = next,
                _tooltipButtonMask = Make<Image>("TooltipButtonMask", canvas), _tooltipCountText = Text("TooltipCountText", canvas, ""),
            });
            // Added as a void persistent listener, so toggleTooltips runs on every change of the
            // toggle value.
            toggle.onValueChanged.AddVoidPersistentListener(manager.toggleTooltips);
            // Each click of the next button shows the next tip.
            next.onClick.AddListener(manager.showNextTip);
        }

        static TextMeshProUGUI Text(string name, GameObject parent, string text)
        {
            // Sets the text through its m_text field.
            return Make<TextMeshProUGUI>(name, parent, new { m_text = text });
        }

        /// <summary>An EventTrigger entry on the object (the inspector's pointer wiring).</summary>
        static void OnPointer(GameObject go, EventTriggerType id, UnityAction call)
        {
            // Adds a parameterless persistent listener to a new trigger entry.
            Entry(go, id).callback.AddVoidPersistentListener(call);
        }

        static void OnPointer(GameObject go, EventTriggerType id, UnityAction<string> call, string argument)
        {
            // The same, but the stored string argument is passed on each call; the population
            // toggles use this to send their type.
            Entry(go, id).callback.AddStringPersistentListener(call, argument);
        }

        static EventTrigger.Entry Entry(GameObject go, EventTriggerType id)
        {
            // Each call makes one entry for the given event and adds it to the object's
            // EventTrigger. The entry is returned with an empty callback, so the OnPointer
            // overloads fill it.
            var entry = new EventTrigger.Entry { eventID = id };
            Add<EventTrigger>(go).triggers.Add(entry);
            return entry;
        }
    }
}
