/*
 * Builds two sim prefabs in code: Random Sampling and Frequency Table / Histograms. Each builder
 * first makes the prefabs that scripts hold (items, sample bin, ball), then a sim root with a
 * scaled canvas, the population bin's colliders, the controls and the scripts with their
 * references. Scripts that point at one another are created first and linked afterwards with Set.
 * Persistent listeners connect toggles, buttons, the dropdown and the slider to script methods,
 * some with a fixed string argument. All positions and sizes passed to At, Wall and Sized are
 * canvas px under MakeCanvas's scaled canvas.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static StatSims.Host.Builder;

namespace StatSims.Host.Scenes
{
    /// <summary>
    /// The prefabs of Random Sampling (stat_randomSampling, RS*) and Frequency Table / Histograms
    /// (stat_histograms, FTH*), as their editor files would hold them. Each sim sits on a world-space
    /// canvas scaled by SimCanvasAttributes.canvasScale (1 world unit = 40 canvas px), the scale the
    /// scripts' size and height sums assume. Positions below are canvas px; the sim camera looks at (0, 0).
    /// </summary>
    public static class Sampling
    {
        // ---------------- inspector values: Random Sampling ----------------
        static readonly Color Blue = new Color(0.2f, 0.4f, 1f), Green = new Color(0.2f, 0.8f, 0.3f), Yellow = new Color(1f, 0.9f, 0.2f);
        static readonly Color Orange = new Color(1f, 0.55f, 0.1f), Purple = new Color(0.6f, 0.3f, 0.8f);
        /// <summary>
        /// Light, Mid and Dark tint the three ItemSize slices, and Light is also the sample bins'
        /// not-interactable colour.
        /// </summary>
        static readonly Color Light = new Color(0.8f, 0.8f, 0.8f), Mid = new Color(0.55f, 0.55f, 0.55f), Dark = new Color(0.3f, 0.3f, 0.3f);
        /// <summary>
        /// Each array follows its enum's order: three colours, three sizes, two shapes. The
        /// graph-colour arrays set the population pie's slice colours per attribute.
        /// </summary>
        static readonly object RSBin = new
        {
            poolSize = 150,
            dataItemColors = new[] { Blue, Green, Yellow },       // ItemColor order
            scaleMultipliers = new[] { 0.8f, 1f, 1.2f },          // ItemSize order
            _itemColorGraphColors = new[] { Blue, Green, Yellow },
            _itemShapeGraphColors = new[] { Orange, Purple },
            _itemSizeGraphColors = new[] { Light, Mid, Dark },
        };
        /// <summary>
        /// The sample bins get the same three graph-colour sets as the population bin, so a
        /// sample's pie slices use the population's colours. The other three colours are the bin's
        /// highlight and interactable states.
        /// </summary>
        static readonly object RSBinColors = new
        {
            _highlightColor = Yellow, _interactableColor = Color.white, _notInteractableColor = Light,
            _itemColorGraphColors = new[] { Blue, Green, Yellow },
            _itemShapeGraphColors = new[] { Orange, Purple },
            _itemSizeGraphColors = new[] { Light, Mid, Dark },
        };
        static readonly Color RSCloneTint = Color.cyan;            // RSSampleTaker._highlightColor
        /// <summary>
        /// Worked sizes for the 1x1 sprite: 16 x 0.025 = 0.4 world units, times 0.8, 1 or 1.2 gives
        /// 0.32, 0.4 or 0.48.
        /// </summary>
        const float RSItemScale = 16f;                              // prefab scale: 16 x .025 x multiplier world units
        /// <summary>
        /// Only normal starts on. Its flag feeds both Toggle.isOn and
        /// RSPopulationToggle._startPopulation. dist is the fixed string each toggle's listener
        /// passes to setPopulation.
        /// </summary>
        static readonly (string name, string dist, bool start)[] RSToggles =
            { ("RSPopNormal", "normal", true), ("RSPopExponential", "exponential", false), ("RSPopRandom", "random", false) };
        /// <summary>
        /// Whole-number sample sizes from 1 to 20, starting at 5.
        /// </summary>
        static readonly object RSSampleSize = new { minValue = 1f, maxValue = 20f, wholeNumbers = true, value = 5f };
        /// <summary>
        /// Dropdown options in this order, so index 0 is COLOR, 1 SHAPE, 2 SIZE, matching the order
        /// of the three graph-colour arrays.
        /// </summary>
        static readonly string[] RSAttributes = { "COLOR", "SHAPE", "SIZE" };
        // population bin: centre, inner half width/height; samples group: centre, size; sample bin size
        static readonly Vector2 RSPopCentre = new Vector2(-180, 0), RSPopHalf = new Vector2(140, 140);
        /// <summary>
        /// The samples group is 220 wide, so a 200-wide sample bin fits with 10 px to spare on each
        /// side.
        /// </summary>
        static readonly Vector2 RSSamplesCentre = new Vector2(200, 0), RSSamplesSize = new Vector2(220, 300), RSSampleBinSize = new Vector2(200, 60);
        /// <summary>
        /// The ceiling at 150 is the top edge of the 300-high group. Sample bins spawn at -195, 45
        /// px below its bottom edge at -150.
        /// </summary>
        const float RSCeilingY = 150f, RSSampleSpawnY = -195f;

        // ---------------- inspector values: Frequency Table / Histograms ----------------
        const float FTHBallScale = 6f, FTHBallSprite = 16f / 3f;    // 6 x .025 x 16/3 = 0.8 world units across
        static readonly (string name, string dist)[] FTHToggles = { ("FTHPopNormal", "normal"), ("FTHPopExponential", "exponential"), ("FTHPopRandom", "random") };
        /// <summary>
        /// This 4..10 range must agree with the row sets built in BuildFreqTableHistogram and the
        /// manager's _size4 to _size10 fields. The start value 4 matches the set shown first.
        /// </summary>
        static readonly object FTHBinsSlider = new { minValue = 4f, maxValue = 10f, wholeNumbers = true, value = 4f };
        /// <summary>
        /// Worked numbers: the floor sits at y -150 and is 240 wide, the walls at x ±110 are 320
        /// high, the spawn point is at y 120 and the ceiling at 160.
        /// </summary>
        static readonly Vector2 FTHPopCentre = new Vector2(-240, -20), FTHPopHalf = new Vector2(110, 150);
        /// <summary>
        /// Rows share the 400 px height equally: 100 px each with 4 intervals, 40 px each with 10.
        /// </summary>
        static readonly Vector2 FTHTableCentre = new Vector2(100, 0), FTHTableSize = new Vector2(400, 400);  // rows: one per interval
        /// <summary>
        /// Thickness of each row's wall and floor colliders, and the gap between the bar's left end
        /// and the histogram start.
        /// </summary>
        const float FTHWall = 10f;

        // =====================================================================
        [SimPrefab("stat_randomSampling", "localeRandomSamplingPrefab")]
        static GameObject BuildRandomSampling(Player p)
        {
            // The item and sample-bin prefabs are made before the scene, because the population
            // bin, samples group and taker hold references to them.
            GameObject circle = RSItem("RSCircle", RSDataItem.ItemShape.CIRCLE), square = RSItem("RSSquare", RSDataItem.ItemShape.SQUARE);
            GameObject sampleBin = RSSampleBinPrefab();

            GameObject root = SimRoot("RandomSampling", out SimDirector director, false);
            Make<RSEventManager>("RSEventManager", root);
            GameObject canvas = MakeCanvas(root);

            // population bin with its floor and walls, pie graph and legend
            GameObject popGO = At(Go("RSPopulationBin", canvas), RSPopCentre);
            // The spawn point is 20 px under the bin's inner top, at y 120.
            GameObject spawn = At(Go("RSSpawnPos", popGO), new Vector2(0, RSPopHalf.y - 20));
            // The floor is centred at y -140 and is 300 wide, so it runs under both 20 px walls at
            // x ±140. The walls are 280 high.
            GameObject floor = Wall("RSFloor", popGO, 0, -RSPopHalf.y, 2 * RSPopHalf.x + 20, 20);
            Wall("RSLeftWall", popGO, -RSPopHalf.x, 0, 20, 2 * RSPopHalf.y);
            Wall("RSRightWall", popGO, RSPopHalf.x, 0, 20, 2 * RSPopHalf.y);
            WMG_Pie_Graph popPie = Make<WMG_Pie_Graph>("RSPopulationPieGraph", popGO);
            // The pie graph starts fully transparent.
            CanvasGroup popPieGroup = Add<CanvasGroup>(popPie.gameObject, new { alpha = 0f });
            // Three entries, the most any attribute needs: colour and size have three, shape has
            // two.
            PieGraphLegend popLegend = Legend("RSPopulationLegend", popGO, 3);

            Toggle[] toggles = new Toggle[RSToggles.Length];
            for (int i = 0; i < toggles.Length; i++) toggles[i] = Make<Toggle>(RSToggles[i].name, canvas, new { isOn = RSToggles[i].start });
            Slider slider = Make<Slider>("RSSampleSizeSlider", canvas, RSSampleSize);
            Button take = Make<Button>("TakeSampleButton", canvas);
            Button switchButton;
            // Switch also hands back the Button, so the taker and the click listener below can use
            // it alongside its RSSwitchButton.
            RSSwitchButton viewSwitch = Switch<RSSwitchButton>("RSViewSwitch", canvas, director, "Bins", "Pie Graphs", out switchButton);
            Dropdown dropdown = Make<Dropdown>("RSAttributeDropdown", canvas, new { options = Options(RSAttributes) });

            GameObject samplesGO = At(Go("RSSamplesGroup", canvas), RSSamplesCentre);
            Sized(samplesGO, RSSamplesSize);
            GameObject ceiling = At(Go("RSCeiling", samplesGO), new Vector2(0, RSCeilingY));
            GameObject sampleSpawn = At(Go("RSSampleSpawnPos", samplesGO), new Vector2(0, RSSampleSpawnY));
            RSSamplesGroup samples = Add<RSSamplesGroup>(samplesGO, new { _switchViewButton = viewSwitch, ceiling, _sampleBinPrefab = sampleBin, sampleGroupSpawnPos = sampleSpawn.transform });

            // The taker sits on the Take Sample button. It is built before the population bin, so
            // its _rsPopulationBin link is filled in once the bin exists.
            RSSampleTaker taker = Add<RSSampleTaker>(take.gameObject, new
            {
                _rsSamplesGroup = samples, _sampleSizeSlider = slider, _takeSampleButton = take, _switchButton = viewSwitch,
                _switchButtonButton = switchButton, _attributeDropdown = dropdown, _sampleBinPrefab = sampleBin, _simDirector = director,
                _highlightColor = RSCloneTint,
            });
            // The pool size and colour tables from RSBin go in first, then the scene references.
            RSPopulationBin bin = Add<RSPopulationBin>(popGO, RSBin);
            Set(bin, new
            {
                dataItemPrefabs = new[] { circle, square }, _spawnPos = spawn, _floor = floor, _rsSampleTaker = taker, _popToggles = toggles,
                _pieGraph = popPie, _pieGraphCanvasGroup = popPieGroup, _pieGraphLegend = popLegend,
                _pieGraphLegendCanvasGroup = popLegend.GetComponent<CanvasGroup>(), _rsAttributeDropdown = dropdown,
            });
            // This closes the taker–bin loop, since each one references the other.
            Set(taker, new { _rsPopulationBin = bin });
            for (int i = 0; i < toggles.Length; i++)
            {
                // Each toggle gets its own RSPopulationToggle. The persistent listener calls
                // setPopulation with that toggle's fixed distribution name on every value change.
                RSPopulationToggle t = Add<RSPopulationToggle>(toggles[i].gameObject, new { _toggle = toggles[i], _rsPopulationBin = bin, _startPopulation = RSToggles[i].start, _simDirector = director });
                toggles[i].onValueChanged.AddStringPersistentListener(t.setPopulation, RSToggles[i].dist);
            }
            RSAttributeDropdown attr = Add<RSAttributeDropdown>(dropdown.gameObject, new { _attributeDropdown = dropdown, _rsSamplesGroup = samples, _rsPopulationBin = bin, _simDirector = director });
            // setPieGraphs is called with no argument each time the selection changes.
            dropdown.onValueChanged.AddVoidPersistentListener(attr.setPieGraphs);
            take.onClick.AddListener(taker.takeSample);
            switchButton.onClick.AddListener(viewSwitch.changeState);
            return root;
        }

        /// <summary>A population item prefab: sprite, body, collider, the highlight ring.</summary>
        static GameObject RSItem(string name, RSDataItem.ItemShape shape)
        {
            GameObject go = Go(name);
            go.transform.localScale = new Vector3(RSItemScale, RSItemScale, 1f);
            SpriteRenderer sr = Add<SpriteRenderer>(go, new { sprite = new Sprite(name, 1f, 1f) });
            Rigidbody2D rb = Add<Rigidbody2D>(go);
            // A radius of 0.5 and a size of 1 match the 1x1 sprite, so the collider covers the
            // drawn shape at any scale.
            Collider2D c = shape == RSDataItem.ItemShape.CIRCLE ? (Collider2D)Add<CircleCollider2D>(go, new { radius = 0.5f }) : Add<BoxCollider2D>(go, new { size = Vector2.one });
            GameObject ring = Go(name + "Highlight", go, false);
            // The ring is 1.4 times the item. It starts yellow with zero alpha, so it stays
            // invisible until its alpha is raised.
            Add<SpriteRenderer>(ring, new { sprite = new Sprite("Ring", 1.4f, 1.4f), color = new Color(1f, 1f, 0f, 0f) });
            Add<RSDataItemHighlighter>(ring);
            Add<RSDataItem>(go, new { itemShape = shape, spriteRenderer = sr, rb2D = rb, c2D = c, _highLightCircle = ring });
            // The prefab goes to the population bin as one of its dataItemPrefabs, circle first.
            return UnityEngine.Engine.MakePrefab(go);
        }

        /// <summary>The sample box prefab: image with outline, a floor and walls the clones rest in, its pie graph and legend.</summary>
        static GameObject RSSampleBinPrefab()
        {
            GameObject go = Go("RSSampleBin");
            Sized(go, RSSampleBinSize);
            Image image = Add<Image>(go);
            // The outline colour starts clear, so the box shows no border at first.
            Outline outline = Add<Outline>(go, new { effectColor = Color.clear });
            // The floor lies on the box's bottom edge at y -30 and is 200 wide. The walls at x
            // ±100 are 60 high. All are 6 px thick.
            Wall("RSSampleBinFloor", go, 0, -RSSampleBinSize.y / 2, RSSampleBinSize.x, 6);
            Wall("RSSampleBinLeftWall", go, -RSSampleBinSize.x / 2, 0, 6, RSSampleBinSize.y);
            Wall("RSSampleBinRightWall", go, RSSampleBinSize.x / 2, 0, 6, RSSampleBinSize.y);
            WMG_Pie_Graph pie = Make<WMG_Pie_Graph>("RSSamplePieGraph", go);
            CanvasGroup pieGroup = Add<CanvasGroup>(pie.gameObject, new { alpha = 0f });
            PieGraphLegend legend = Legend("RSSampleLegend", go, 3);
            RSSampleBin bin = Add<RSSampleBin>(go, RSBinColors);
            Set(bin, new { _pieGraph = pie, _pieGraphCanvasGroup = pieGroup, _pieGraphLegend = legend, _pieGraphLegendCanvasGroup = legend.GetComponent<CanvasGroup>(), _image = image, _outline = outline });
            // A pointer-down on the box goes through an EventTrigger entry to
            // RSSampleBin.onPointerDown with no argument.
            EventTrigger trigger = Add<EventTrigger>(go);
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
            entry.callback.AddVoidPersistentListener(bin.onPointerDown);
            trigger.triggers.Add(entry);
            return UnityEngine.Engine.MakePrefab(go);
        }

        // =====================================================================
        [SimPrefab("stat_histograms", "localeFreqTableHistogram")]
        static GameObject BuildFreqTableHistogram(Player p)
        {
            // The ball prefab is made first, because the population bin holds it in
            // dataItemPrefabs.
            GameObject ball = FTHBall();

            GameObject root = SimRoot("FrequencyTableHistogram", out SimDirector director, false);
            Make<FTHEventManager>("FTHEventManager", root);
            GameObject canvas = MakeCanvas(root);

            GameObject popGO = At(Go("PopulationBin", canvas), FTHPopCentre);
            // The spawn point is 30 px under the inner top, at y 120.
            GameObject spawn = At(Go("FTHSpawnPos", popGO), new Vector2(0, FTHPopHalf.y - 30));
            GameObject floor = Wall("FTHPopFloor", popGO, 0, -FTHPopHalf.y, 2 * FTHPopHalf.x + 20, 20);
            // The walls span -160 to 160, 20 px more than the inner height, so they reach from the
            // floor's bottom edge up to the ceiling point at 160.
            GameObject left = Wall("FTHPopLeftWall", popGO, -FTHPopHalf.x, 0, 20, 2 * FTHPopHalf.y + 20);
            GameObject right = Wall("FTHPopRightWall", popGO, FTHPopHalf.x, 0, 20, 2 * FTHPopHalf.y + 20);
            // The ceiling is a bare point with no collider.
            GameObject ceiling = At(Go("FTHPopCeiling", popGO), new Vector2(0, FTHPopHalf.y + 10));

            Toggle[] toggles = new Toggle[FTHToggles.Length];
            // Only the first toggle, normal, starts on.
            for (int i = 0; i < toggles.Length; i++) toggles[i] = Make<Toggle>(FTHToggles[i].name, canvas, new { isOn = i == 0 });
            Button switchButton;
            FTHSwitchButton viewSwitch = Switch<FTHSwitchButton>("FTHViewSwitch", canvas, director, "Frequency Table", "Histogram", out switchButton);
            Button autofill = Make<Button>("AutofillButton", canvas);
            Slider slider = Make<Slider>("NumBinsSlider", canvas, FTHBinsSlider);
            // The popup's image and canvas group sit on a child of the slider, while SliderPopup
            // itself goes on the slider.
            GameObject popup = Go("NumBinsPopup", slider.gameObject);
            SliderPopup sliderPopup = Add<SliderPopup>(slider.gameObject, new { _popupImage = Add<Image>(popup), _popupCanvasGroup = Add<CanvasGroup>(popup), _slider = slider });
            TextMeshProUGUI label = Make<TextMeshProUGUI>("FTHLabelText", canvas, new { text = "Frequency Table" });

            GameObject table = At(Go("FTHSampleGroups", canvas), FTHTableCentre);
            Sized(table, FTHTableSize);
            FTHSampleGroupManager manager = Add<FTHSampleGroupManager>(table, new { FTHLabelText = label, _numBinsSlider = slider });
            // Every row set for 4 to 10 intervals is built up front, 49 rows in all, under the one
            // table.
            var sets = new Dictionary<int, List<FTHSampleGroup>>();
            for (int n = 4; n <= 10; n++)
            {
                sets[n] = new List<FTHSampleGroup>();
                for (int i = 0; i < n; i++) sets[n].Add(FTHGroup(table, manager, n, i));
            }
            // sampleGroups starts as the 4-row set, matching the slider's start value of 4.
            Set(manager, new
            {
                sampleGroups = sets[4].ToArray(), _size4SampleGroups = sets[4].ToArray(), _size5SampleGroups = sets[5].ToArray(),
                _size6SampleGroups = sets[6].ToArray(), _size7SampleGroups = sets[7].ToArray(), _size8SampleGroups = sets[8].ToArray(),
                _size9SampleGroups = sets[9].ToArray(), _size10SampleGroups = sets[10].ToArray(),
            });

            // activeDataItems here, and each row's dataItems, start as empty arrays rather than
            // null.
            FTHInteractablesManager interactables = Make<FTHInteractablesManager>("FTHInteractablesManager", canvas, new
            {
                _switchViewButton = switchButton, _fthSwitchButton = viewSwitch, _autofillButton = autofill,
                _popToggle1 = toggles[0], _popToggle2 = toggles[1], _popToggle3 = toggles[2],
                _numBinsSlider = slider, _numBinsSliderPopup = sliderPopup, _fthSampleGroupManager = manager,
                activeDataItems = new FTHDataItem[0],
            });
            FTHPopulationBin bin = Add<FTHPopulationBin>(popGO, new
            {
                _fthInteractablesManager = interactables, dataItemPrefabs = new[] { ball }, _spawnPos = spawn,
                leftWall = left, rightWall = right, floor, ceiling, _popToggles = toggles, _fthSampleGroupManager = manager,
            });
            // The interactables manager, population bin and row manager reference one another. The
            // first two are built before the bin, so they get their back-links here.
            Set(interactables, new { _fthPopulationBin = bin });
            Set(manager, new { _fthInteractablesManager = interactables });
            for (int i = 0; i < toggles.Length; i++)
            {
                FTHPopulationToggle t = Add<FTHPopulationToggle>(toggles[i].gameObject, new { _toggle = toggles[i], _fthPopulationBin = bin, _simDirector = director });
                toggles[i].onValueChanged.AddStringPersistentListener(t.setPopulation, FTHToggles[i].dist);
            }
            FTHAutofill fill = Add<FTHAutofill>(autofill.gameObject);
            autofill.onClick.AddListener(fill.doAutofill);
            switchButton.onClick.AddListener(viewSwitch.changeState);
            // Each slider change calls setNumBins with no argument.
            slider.onValueChanged.AddVoidPersistentListener(manager.setNumBins);
            return root;
        }

        /// <summary>Row i of the n-interval table: walls, floor and ceiling, histogram bar and start, interval and count texts.</summary>
        static FTHSampleGroup FTHGroup(GameObject table, FTHSampleGroupManager manager, int n, int i)
        {
            // Every row is the full table width and one n-th of its height.
            float w = FTHTableSize.x, h = FTHTableSize.y / n;
            string id = n + "_" + i;
            // Worked example with n = 4: h = 100, so row 0's centre is 200 - 100 x 0.5 = 150 and
            // row 3's is -150. The rows tile the table from top to bottom.
            GameObject go = At(Go("Group" + id, table), new Vector2(0, FTHTableSize.y / 2 - h * (i + 0.5f)));
            Sized(go, new Vector2(w, h));
            Image measurer = Add<Image>(Go("BinMeasurer" + id, go));
            Sized(measurer.gameObject, new Vector2(w, h));
            // The bar starts at the row's left edge, -200 for a 400-wide row. The histogram start
            // is FTHWall further in, at -190, inside the left wall.
            GameObject bar = At(Go("HistogramBar" + id, go), new Vector2(-w / 2, 0));
            Add<Image>(bar);
            GameObject start = At(Go("HistogramStart" + id, go), new Vector2(-w / 2 + FTHWall, 0));
            TextMeshProUGUI interval = Make<TextMeshProUGUI>("Interval" + id, go);
            // The interval label sits 60 px left of the row's edge, and the count 30 px right of
            // the right edge.
            At(interval.gameObject, new Vector2(-w / 2 - 60, 0));
            TextMeshProUGUI count = Make<TextMeshProUGUI>("Count" + id, go, new { text = "0" });
            At(count.gameObject, new Vector2(w / 2 + 30, 0));
            // The walls at x ±w/2 and the floor on the row's bottom edge are colliders. The
            // ceiling is only a point on the top edge.
            return Add<FTHSampleGroup>(go, new
            {
                _fthSampleGroupManager = manager,
                wallLeft = Wall("WallLeft" + id, go, -w / 2, 0, FTHWall, h), wallRight = Wall("WallRight" + id, go, w / 2, 0, FTHWall, h),
                floor = Wall("Floor" + id, go, 0, -h / 2, w, FTHWall), ceiling = At(Go("Ceiling" + id, go), new Vector2(0, h / 2)),
                histogramBar = bar, _binMeasurer = measurer, histogramStartPos = start.transform, _intervalText = interval,
                frequencyCountText = count, dataItems = new FTHDataItem[0],
            });
        }

        /// <summary>The numbered ball prefab.</summary>
        static GameObject FTHBall()
        {
            GameObject go = Go("FTHBall", null, false);
            go.transform.localScale = Vector3.one * FTHBallScale;
            SpriteRenderer sr = Add<SpriteRenderer>(go, new { sprite = new Sprite("Ball", FTHBallSprite, FTHBallSprite) });
            Rigidbody2D rb = Add<Rigidbody2D>(go);
            // A radius of 8/3 local units is half the 16/3 sprite side, so the collider matches
            // the drawn ball.
            CircleCollider2D c = Add<CircleCollider2D>(go, new { radius = FTHBallSprite / 2 });
            // The number is a world-space TextMeshPro child of the ball, not a UI text.
            TextMeshPro number = Make<TextMeshPro>("FTHBallNumber", go);
            Add<FTHDataItem>(go, new { rb2D = rb, coll2D = c, spriteRenderer = sr, numberText = number });
            return UnityEngine.Engine.MakePrefab(go);
        }

        // ---------------- shared pieces ----------------
        static GameObject MakeCanvas(GameObject root)
        {
            GameObject canvas = Go("Canvas", root);
            Add<Canvas>(canvas);
            // This scale is why every At, Wall and Sized value under the canvas is given in canvas
            // px.
            canvas.transform.localScale = Vector3.one * SimCanvasAttributes.canvasScale;
            return canvas;
        }

        /// <summary>The switch: a button and its knob, end positions and icons.</summary>
        internal static T Switch<T>(string name, GameObject parent, SimDirector director, string leftLabel, string rightLabel, out Button button) where T : SwitchButton
        {
            button = Make<Button>(name, parent);
            GameObject go = button.gameObject;
            Image circle = Make<Image>(name + "Circle", go);
            // The knob's two end points are 20 px either side of the button's centre.
            RectTransform leftPos = (RectTransform)At(Go(name + "LeftPos", go), new Vector2(-20, 0)).transform;
            RectTransform rightPos = (RectTransform)At(Go(name + "RightPos", go), new Vector2(20, 0)).transform;
            Image leftImage = Make<Image>(name + "LeftImage", go, new { sprite = new Sprite(leftLabel) });
            Image rightImage = Make<Image>(name + "RightImage", go, new { sprite = new Sprite(rightLabel) });
            // The shown icon starts with the left label's sprite and the knob starts at the left
            // end, so a new switch shows its left state.
            Image seen = Make<Image>(name + "Icon", go, new { sprite = leftImage.sprite });
            circle.transform.localPosition = leftPos.localPosition;
            return Add<T>(go, new
            {
                switchCircle = circle, leftPos, rightPos, leftImage, rightImage, seenIcon = seen, leftLabel, rightLabel, _simDirector = director,
            });
        }

        /// <summary>A pie legend with its entries (canvas group, text, colour swab), hidden at first.</summary>
        static PieGraphLegend Legend(string name, GameObject parent, int entries)
        {
            GameObject go = Go(name, parent);
            // The legend group and each entry start at alpha 0. RSPopulationBin and RSSampleBin
            // read this group back with GetComponent.
            Add<CanvasGroup>(go, new { alpha = 0f });
            var list = new PieGraphLegendEntry[entries];
            for (int i = 0; i < entries; i++)
            {
                GameObject e = Go(name + "Entry" + i, go);
                list[i] = Add<PieGraphLegendEntry>(e, new
                {
                    _canvasGroup = Add<CanvasGroup>(e, new { alpha = 0f }),
                    _entryText = Make<TextMeshProUGUI>(name + "Text" + i, e),
                    _colorSwab = Make<Image>(name + "Swab" + i, e),
                });
            }
            return Add<PieGraphLegend>(go, new { entries = list });
        }

        /// <summary>A static box collider (size in canvas px) at a local point.</summary>
        static GameObject Wall(string name, GameObject parent, float x, float y, float w, float h)
        {
            // No Rigidbody2D is added, so the collider stays static.
            GameObject go = At(Go(name, parent), new Vector2(x, y));
            Add<BoxCollider2D>(go, new { size = new Vector2(w, h) });
            return go;
        }

        /// <summary>
        /// Sets the local position with z = 0 and returns go, so calls can nest.
        /// </summary>
        static GameObject At(GameObject go, Vector2 local) { go.transform.localPosition = new Vector3(local.x, local.y, 0f); return go; }

        /// <summary>
        /// go's transform must be a RectTransform, or the cast throws InvalidCastException.
        /// </summary>
        static void Sized(GameObject go, Vector2 size) { ((RectTransform)go.transform).sizeDelta = size; }

        /// <summary>
        /// Keeps the input order, so option index i is texts[i].
        /// </summary>
        static List<Dropdown.OptionData> Options(string[] texts)
        {
            var list = new List<Dropdown.OptionData>();
            foreach (string t in texts) list.Add(new Dropdown.OptionData(t));
            return list;
        }
    }
}
