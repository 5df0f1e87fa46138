/*
 * Builds three scenes out of GameObjects, components and prefabs, using the constant tables for
 * every size, position and colour. Register runs when the module loads and puts each builder into
 * MasterScenes.Scenes under its scene name. Each builder makes its prefabs first, because the
 * components it then adds take those prefabs as field values. It returns a root object that holds
 * the camera, canvas and colliders. The helpers At, Box, Sized and MainCamera place, size and add
 * colliders in local coordinates. ScaleSpring and VerticalStack run every frame in the built
 * scenes: one sinks the scale surface under resting mass, the other stacks the table rows.
 */
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static StatSims.Host.Builder;

namespace StatSims.Host.Scenes
{
    /// <summary>
    /// The scenes that MasterDirector doesn't list, opened by name with the player's --scene:
    /// "DataTypes" (the statling sim: StatlingSpawner, the four StatlingGrabbers, BinThreshold, Scale,
    /// DTInfoPanel), "FrequencyTable" (the legacy frequency table: SimDirectorFTH,
    /// PopulationToggleGroup, OldStatling, IntervalDivider, DataCapsule(Manager), CreateWall,
    /// IntervalText, FakeHistogram, Autofill, SliderPointerUp) and "RainingLetters" (WordCloud,
    /// LetterDrop, SplashDroplet). Positions are world units unless said; the camera looks at (0, 0).
    /// The inspector values are the tables at the top.
    /// </summary>
    public static class Outside
    {
        /// <summary>
        /// These strings are the dictionary keys in Register and the root objects' names, so
        /// changing one changes the name the --scene argument must give.
        /// </summary>
        public const string DataTypes = "DataTypes", FrequencyTable = "FrequencyTable", RainingLetters = "RainingLetters";

        // ---------------- inspector values: Data Types ----------------
        static readonly Color Blue = new Color(0.2f, 0.4f, 1f), Purple = new Color(0.6f, 0.3f, 0.8f), Red = new Color(0.9f, 0.2f, 0.2f), Yellow = new Color(1f, 0.9f, 0.2f);
        static readonly Color[] StatlingColors = { Blue, Purple, Red, Yellow };         // Statling.ColorName order
        const float StatlingMass = 1f;                  // prefab mass; initStatling multiplies it by scale / 2
        const float StatlingsScale = 0.1f;              // the statlings' parent: scales 3..9 make 0.3..0.9 world units
        /// <summary>
        /// Spawning at y 4.2 puts new statlings above the pen, whose top edge is at 2.2 + 1.5 =
        /// 3.7, so they fall in.
        /// </summary>
        static readonly Vector2 SpawnAt = new Vector2(0, 4.2f);
        static readonly Vector2 PenCentre = new Vector2(0, 2.2f), PenHalf = new Vector2(1.8f, 1.5f);
        /// <summary>
        /// Inside a bin, the walls rise from the floor at -4.6 to GrabY at -0.6, 4 units in all.
        /// The threshold at -1.6 lies 3 units above the floor, inside the walls. WallThick sets
        /// every floor, wall and threshold thickness here.
        /// </summary>
        const float BinHalfWidth = 2f, BinFloorY = -4.6f, ThresholdY = -1.6f, GrabY = -0.6f, WallThick = 0.2f;
        // each bin's centre x and its grab points' x offsets, in the grabber's order
        const float BinaryX = -6.4f, CategoricalX = -2.1f, OrderedX = 2.1f, ContinuousX = 6.4f;
        static readonly float[] BinaryGrabs = { -0.9f, 0.9f };                        // circle, square
        static readonly float[] CategoricalGrabs = { -1.5f, -0.5f, 0.5f, 1.5f };      // blue, purple, red, yellow
        static readonly float[] OrderedGrabs = { -1.2f, 0f, 1.2f };                   // small, medium, large
        // the scale: surface (half width, top y), the spring's travel per unit of mass resting on it, and
        // Scale._constant, its inverse, so the reading is the mass on the surface
        const float SurfaceHalfWidth = 1.85f, SurfaceTopY = -4.1f, SpringTravelPerMass = 0.01f, ScaleConstant = 100f;
        static readonly Vector2 InfoMaskSize = new Vector2(300, 200);                 // the info panel hides above it

        // ---------------- inspector values: legacy frequency table ----------------
        const int PopulationSize = 12;                                                // PopulationToggleGroup's 12 ages
        /// <summary>
        /// PopulationColor tints both the toggle group's population and the OldStatling sprite;
        /// InBinColor goes to OldStatling.
        /// </summary>
        static readonly Color PopulationColor = new Color(0.3f, 0.6f, 1f), InBinColor = new Color(0.3f, 0.9f, 0.4f);
        const float OldStatlingSize = 0.8f;                                           // world units across
        /// <summary>
        /// The main bin spans x -7.5..-3.5 and y -2.5..1.5, and the toggle box sits above it at y
        /// 4.
        /// </summary>
        static readonly Vector2 MainBinAt = new Vector2(-5.5f, -0.5f), MainBinHalf = new Vector2(2f, 2f), ToggleBoxAt = new Vector2(-5.5f, 4f);
        // canvas px (1 world unit = 40 px): the table (one capsule row per shown interval), a capsule, its walls
        static readonly Vector2 TableAt = new Vector2(100, 0), TableSize = new Vector2(400, 400), CapsuleSize = new Vector2(400, 100);
        /// <summary>
        /// In capsule px: walls are 10 thick, and the histogram starts 20 px inside the left edge
        /// (-200 + 20 = -180). The interval text at -260 sits left of the capsule's edge at -200.
        /// </summary>
        const float CapsuleWall = 10f, HistogramStartInset = 20f, IntervalTextX = -260f;
        /// <summary>
        /// Property values handed to Make for the interval slider: whole numbers 1 to 8, starting
        /// at 4.
        /// </summary>
        static readonly object IntervalSlider = new { minValue = 1f, maxValue = 8f, wholeNumbers = true, value = 4f };
        const int HistogramPictures = 9;                                              // FakeHistogram: one per slider value 0..8

        // ---------------- inspector values: raining letters ----------------
        const string Word = "CREATE";
        /// <summary>
        /// Passed to WordCloud as _color.
        /// </summary>
        static readonly Color LetterColor = new Color(0.1f, 0.3f, 0.8f);
        static readonly Vector2 CloudAt = new Vector2(-3, 4), CloudSprite = new Vector2(3, 1.2f);   // drops land up to 3 units either side
        /// <summary>
        /// The ground box is 0.4 tall, centred at -4.5, so its top is at -4.3. Drops start 0.8
        /// below the cloud's centre, at world (-3, 3.2).
        /// </summary>
        const float CloudDrift = 0.1f, DropSpawnBelow = 0.8f, GroundY = -4.5f, LetterRadius = 0.25f, DropletMass = 0.05f;
        /// <summary>
        /// Fixed object counts given to each ObjectPoolerScript as pooledAmount.
        /// </summary>
        const int LetterPool = 20, DropletPool = 60;

        /// <summary>
        /// The runtime runs a module initializer once, before any other code in the module, so all
        /// three builders are in the dictionary before a scene name is looked up.
        /// </summary>
        [ModuleInitializer]
        internal static void Register()
        {
            // An indexer assignment replaces any builder already stored under the same key instead
            // of throwing.
            MasterScenes.Scenes[DataTypes] = BuildDataTypes;
            MasterScenes.Scenes[FrequencyTable] = BuildFrequencyTable;
            MasterScenes.Scenes[RainingLetters] = BuildRainingLetters;
        }

        // =====================================================================
        static GameObject BuildDataTypes(Player p)
        {
            // The prefab is built before the root because StatlingSpawner takes it as
            // _statlingPrefab.
            GameObject statling = StatlingPrefab();
            GameObject root = Go(DataTypes, null, false);
            // An orthographic size of 5.5 shows y -5.5..5.5, so the bin floors at -4.6 are in
            // view.
            MainCamera(root, 5.5f);
            Make<DTEventManager>("DTEventManager", root);
            GameObject canvas = Go("Canvas", root);
            Add<Canvas>(canvas);

            // the pool's pen and the spawner
            GameObject pen = At(Go("StatlingPen", root, false), PenCentre);
            // Pen pieces are local to PenCentre. The floor is 3.6 wide at local y -1.5 (world
            // 0.7), and the walls are 3 tall at x ±1.8.
            Box("PenFloor", pen, 0, -PenHalf.y, 2 * PenHalf.x, WallThick);
            Box("PenLeftWall", pen, -PenHalf.x, 0, WallThick, 2 * PenHalf.y);
            Box("PenRightWall", pen, PenHalf.x, 0, WallThick, 2 * PenHalf.y);
            GameObject spawn = At(Go("SpawnPos", root, false), SpawnAt);
            GameObject statlings = Go("Statlings", root, false);
            // Child scales multiply by this 0.1, so statlings are sized through their parent.
            statlings.transform.localScale = Vector3.one * StatlingsScale;
            TextMeshProUGUI count = Make<TextMeshProUGUI>("StatlingCountText", canvas, new { text = "0" });
            GameObject tip = Go("AddStatlingTip", canvas);
            // The tip starts fully transparent.
            CanvasGroup tipGroup = Add<CanvasGroup>(tip, new { alpha = 0f });
            Make<TextMeshProUGUI>("AddStatlingTipText", tip, new { text = "Add a statling first" });
            // The spawner starts with an empty statlings array.
            StatlingSpawner spawner = Make<StatlingSpawner>("StatlingSpawner", root, new
            {
                _spawnPos = spawn, _statlingPrefab = statling, _statlingParent = statlings,
                _statlingCountText = count, _addStatlingTipCanvasGroup = tipGroup, statlings = new Statling[0],
            });
            // Each click calls spawnStaling on the spawner.
            Make<Button>("SpawnStatlingButton", canvas).onClick.AddListener(spawner.spawnStaling);

            // the four bins, each with its grabber, grab points and threshold
            GameObject bin = Bin("BinaryBin", root, BinaryX);
            var binary = Add<BinaryDataStatlingGrabber>(bin, new
            {
                _statlingSpawner = spawner, grabPosCircle = Grab("GrabPosCircle", bin, BinaryGrabs[0]), grabPosSquare = Grab("GrabPosSquare", bin, BinaryGrabs[1]),
            });
            bin = Bin("CategoricalBin", root, CategoricalX);
            var categorical = Add<CategoricalDataStatlingGrabber>(bin, new
            {
                _statlingSpawner = spawner, grabPosBlue = Grab("GrabPosBlue", bin, CategoricalGrabs[0]), grabPosPurple = Grab("GrabPosPurple", bin, CategoricalGrabs[1]),
                grabPosRed = Grab("GrabPosRed", bin, CategoricalGrabs[2]), grabPosYellow = Grab("GrabPosYellow", bin, CategoricalGrabs[3]),
            });
            bin = Bin("OrderedBin", root, OrderedX);
            var ordered = Add<OrderedDataStatlingGrabber>(bin, new
            {
                _statlingSpawner = spawner, grabPosSmall = Grab("GrabPosSmall", bin, OrderedGrabs[0]),
                grabPosMedium = Grab("GrabPosMedium", bin, OrderedGrabs[1]), grabPosLarge = Grab("GrabPosLarge", bin, OrderedGrabs[2]),
            });
            bin = Bin("ContinuousBin", root, ContinuousX);
            // Local y = -4.1 - 0.1 + 4.6 = 0.4. With half the 0.2 thickness added, the surface's
            // top lands at local 0.5, which is world -4.1, equal to SurfaceTopY.
            GameObject surface = Box("ScaleSurface", bin, 0, SurfaceTopY - WallThick / 2 - BinFloorY, 2 * SurfaceHalfWidth, WallThick);
            // loadHeight = -1.6 - (-4.1) = 2.5, so bodies resting anywhere up to the threshold
            // height count as load.
            Add<ScaleSpring>(surface, new { travelPerMass = SpringTravelPerMass, halfWidth = SurfaceHalfWidth, loadHeight = ThresholdY - SurfaceTopY });
            TextMeshProUGUI scaleText = Make<TextMeshProUGUI>("ScaleText", canvas, new { text = "0" });
            // 100 × 0.01 = 1 reading unit per unit of mass. For example, a statling of mass 4.5
            // sinks the surface by 0.045, which reads back as 4.5.
            Scale scale = Make<Scale>("Scale", bin, new { _scaleSurface = surface, scaleText, _constant = ScaleConstant });
            // The continuous bin has one grab point, at its centre.
            var continuous = Add<ContinuousDataStatlingGrabber>(bin, new { _statlingSpawner = spawner, _scale = scale, continousGrabPos1 = Grab("ContinuousGrabPos", bin, 0f) });
            // grabbers and kinds are parallel arrays: index i gives the grabber's button name and
            // threshold name, so the two must stay in the same order.
            StatlingGrabber[] grabbers = { binary, categorical, ordered, continuous };
            string[] kinds = { "Binary", "Categorical", "Ordered", "Continuous" };
            for (int i = 0; i < grabbers.Length; i++)
            {
                Make<Button>("Grab" + kinds[i] + "Button", canvas).onClick.AddListener(grabbers[i].grabStatling);
                // The threshold spans the bin's full 4-unit width at local y 3, which is world
                // -1.6.
                GameObject threshold = Box(kinds[i] + "Threshold", grabbers[i].gameObject, 0, ThresholdY - BinFloorY, 2 * BinHalfWidth, WallThick);
                // As a trigger it reports statlings crossing it without stopping them.
                threshold.GetComponent<BoxCollider2D>().isTrigger = true;
                Add<BinThreshold>(threshold, new { _statlingGrabber = grabbers[i] });
            }

            // the info panel behind its mask, hidden above it at first
            Toggle info = Make<Toggle>("InfoToggle", canvas, new { isOn = false });
            // The mask and panel share the 300×200 px size. The panel's y offset of 200.1 is just
            // over the mask's height, so the panel starts entirely outside the mask.
            Image mask = Make<Image>("InfoPanelMask", canvas);
            Sized(mask.gameObject, InfoMaskSize);
            Image panel = Make<Image>("InfoPanel", mask.gameObject);
            Sized(panel.gameObject, InfoMaskSize);
            At(panel.gameObject, new Vector2(0, InfoMaskSize.y + 0.1f));
            // DTInfoPanel sits on the toggle's own object and holds the toggle, panel and mask.
            DTInfoPanel infoPanel = Add<DTInfoPanel>(info.gameObject, new { _infoPanelToggle = info, _infoPanel = panel, _infoPanelMask = mask });
            info.onValueChanged.AddVoidPersistentListener(infoPanel.toggleInfoPanel);
            return root;
        }

        /// <summary>The statling prefab: a sprite, a body and the art initStatling picks from; tagged for BinThreshold.</summary>
        static GameObject StatlingPrefab()
        {
            // The explosion object is built before the statling because Statling takes it as
            // _explosionParticlesPrefab.
            GameObject particles = Go("StatlingExplosion", null, false);
            Add<ParticleSystem>(particles);
            UnityEngine.Engine.MakePrefab(particles);

            GameObject go = Go("Statling", null, false);
            go.tag = "Statling";
            SpriteRenderer sr = Add<SpriteRenderer>(go);
            // Mass 1 is the base that initStatling scales.
            Rigidbody2D rb = Add<Rigidbody2D>(go, new { mass = StatlingMass });
            Add<Statling>(go, new
            {
                rb2D = rb, _spriteRenderer = sr, _physMaterial2D = new PhysicsMaterial2D("Statling"),
                _spriteCircle = new Sprite("Circle"), _spriteSquare = new Sprite("Square"),
                _possibleColors = StatlingColors, _explosionParticlesPrefab = particles,
            });
            return UnityEngine.Engine.MakePrefab(go);
        }

        /// <summary>A bin at x: floor and walls (world units, floor at BinFloorY); its grabber goes on it.</summary>
        static GameObject Bin(string name, GameObject root, float x)
        {
            // A bin's origin is the middle of its floor, so all its parts use y measured up from
            // BinFloorY.
            GameObject bin = At(Go(name, root, false), new Vector2(x, BinFloorY));
            Box(name + "Floor", bin, 0, 0, 2 * BinHalfWidth, WallThick);
            // The walls are GrabY - BinFloorY = 4 tall and centred at local 2, so they reach from
            // the floor up to the grab height, at x ±2.
            Box(name + "LeftWall", bin, -BinHalfWidth, (GrabY - BinFloorY) / 2, WallThick, GrabY - BinFloorY);
            Box(name + "RightWall", bin, BinHalfWidth, (GrabY - BinFloorY) / 2, WallThick, GrabY - BinFloorY);
            return bin;
        }

        /// <summary>
        /// Local y = -0.6 + 4.6 = 4 puts each grab point at the top of the bin walls.
        /// </summary>
        static GameObject Grab(string name, GameObject bin, float x) { return At(Go(name, bin, false), new Vector2(x, GrabY - BinFloorY)); }

        // =====================================================================
        static GameObject BuildFrequencyTable(Player p)
        {
            // The wall collider prefab is built first, and every capsule wall gets it through
            // CreateWall.
            GameObject wallCollider = Go("WallCollider", null, false);
            Add<SpriteRenderer>(wallCollider, new { sprite = new Sprite("Wall") });
            Add<BoxCollider2D>(wallCollider);
            UnityEngine.Engine.MakePrefab(wallCollider);
            GameObject capsule = CapsulePrefab(wallCollider);
            GameObject statling = OldStatlingPrefab();

            GameObject root = Go(FrequencyTable, null, false);
            MainCamera(root, 5.5f);
            SimDirectorFTH director = Make<SimDirectorFTH>("SimDirectorFTH", root);
            GameObject canvas = Go("Canvas", root);
            Add<Canvas>(canvas);
            // The canvas is scaled by SimCanvasAttributes.canvasScale; the capsule prefab is saved
            // at the same scale.
            canvas.transform.localScale = Vector3.one * SimCanvasAttributes.canvasScale;

            GameObject mainBin = At(Go("MainBin", root, false), MainBinAt);
            // The 0.2 here is a literal, not WallThick, so changing WallThick leaves the main bin
            // unchanged.
            Box("MainBinFloor", mainBin, 0, -MainBinHalf.y, 2 * MainBinHalf.x, 0.2f);
            Box("MainBinLeftWall", mainBin, -MainBinHalf.x, 0, 0.2f, 2 * MainBinHalf.y);
            Box("MainBinRightWall", mainBin, MainBinHalf.x, 0, 0.2f, 2 * MainBinHalf.y);
            // The toggle is parented to root, not the canvas, so ToggleBoxAt is in world units.
            Toggle toggle1 = Make<Toggle>("PopulationToggle1", root, new { isOn = true });
            At(toggle1.gameObject, ToggleBoxAt);
            Animator animator1 = Add<Animator>(toggle1.gameObject);
            // IntervalDivider starts with empty data and interval arrays.
            IntervalDivider divider = Make<IntervalDivider>("IntervalDivider", root, new { dataSet = new float[0], intervals = new Vector2[0] });
            Make<PopulationToggleGroup>("PopulationToggleGroup", root, new
            {
                intervalDivider = divider, toggleAnimator1 = animator1, population1Color = PopulationColor, population1Size = PopulationSize,
                toggleBox1 = toggle1.gameObject, mainBin, statlingPrefab = statling,
            });

            Slider slider = Make<Slider>("IntervalSlider", canvas, IntervalSlider);
            Add<SliderPointerUp>(slider.gameObject);
            // The rotater is placed in canvas px; the container below it holds the capsule rows.
            GameObject rotater = At(Go("FTHRotater", canvas), TableAt);
            GameObject container = Go("FTHContainer", rotater);
            Sized(container, TableSize);
            // VerticalStack positions the capsule rows inside the 400×400 container every frame.
            Add<VerticalStack>(container);
            DataCapsuleManager manager = Make<DataCapsuleManager>("DataCapsuleManager", root, new
            {
                dataCapsuleSlider = slider, dataCapsulePrefab = capsule, FTHRotater = rotater.transform, FTHContainer = container.transform, intervalDivider = divider,
            });

            // One sprite per picture, named "Histogram0" through "Histogram8".
            var sprites = new Sprite[HistogramPictures];
            for (int i = 0; i < sprites.Length; i++) sprites[i] = new Sprite("Histogram" + i);
            // The histogram image starts with alpha 0, so it is invisible.
            Image picture = Make<Image>("FakeHistogram", canvas, new { color = new Color(1, 1, 1, 0) });
            FakeHistogram fake = Add<FakeHistogram>(picture.gameObject, new { histogramSlider = slider, imageSprites = sprites });

            // The view switch (its onStateChange fades the interval texts in), unlocked from the start; it logs through a plain SimDirector.
            SwitchButton viewSwitch = Sampling.Switch<SwitchButton>("ChangeViewButton", canvas, Make<SimDirector>("SimDirector", root), "Frequency Table", "Histogram", out Button view);
            viewSwitch.IsInteractable = true;
            // One click runs these four listeners in the order they were added: the switch changes
            // state, then the director, the capsule manager and the histogram image react.
            view.onClick.AddListener(viewSwitch.changeState);
            view.onClick.AddListener(director.changeViewMode);
            view.onClick.AddListener(manager.changeView);
            view.onClick.AddListener(fake.toggleHistogramImage);
            Button autofillButton = Make<Button>("AutofillButton", canvas);
            // The Autofill component is added to the button's own object, and its callAutoFill
            // becomes the click listener.
            autofillButton.onClick.AddListener(Add<Autofill>(autofillButton.gameObject).callAutoFill);
            return root;
        }

        /// <summary>
        /// A capsule row (canvas px; saved at the canvas scale, so under the table it is 1:1): four walls
        /// that make their colliders, the histogram's start and bar, the interval text.
        /// </summary>
        static GameObject CapsulePrefab(GameObject wallCollider)
        {
            GameObject go = Go("DataCapsule");
            go.transform.localScale = Vector3.one * SimCanvasAttributes.canvasScale;
            Sized(go, CapsuleSize);
            // Half sizes: w = 200 and h = 50 capsule px.
            float w = CapsuleSize.x / 2, h = CapsuleSize.y / 2;
            // The order here matters: DataCapsule takes walls[0..3] as left, right, floor and
            // ceiling.
            GameObject[] walls =
            {
                UIWall("WallLeft", go, -w, 0, CapsuleWall, CapsuleSize.y, wallCollider), UIWall("WallRight", go, w, 0, CapsuleWall, CapsuleSize.y, wallCollider),
                UIWall("Floor", go, 0, -h, CapsuleSize.x, CapsuleWall, wallCollider), UIWall("Ceiling", go, 0, h, CapsuleSize.x, CapsuleWall, wallCollider),
            };
            // The histogram start sits at x -180 and the bar at the left edge, -200.
            GameObject start = At(Go("HistogramStartPos", go), new Vector2(-w + HistogramStartInset, 0));
            GameObject bar = At(Go("HistogramBar", go), new Vector2(-w, 0));
            Add<Image>(bar);
            TextMeshProUGUI text = Make<TextMeshProUGUI>("IntervalText", go);
            At(text.gameObject, new Vector2(IntervalTextX, 0));
            Add<IntervalText>(text.gameObject);
            Add<DataCapsule>(go, new
            {
                intervalText = text, uiWallLeft = walls[0], uiWallRight = walls[1], uiFloor = walls[2], uiCeiling = walls[3],
                histogramStartPos = start.transform, histogramBar = bar, statlingsInBin = new GameObject[0],
            });
            return UnityEngine.Engine.MakePrefab(go);
        }

        static GameObject UIWall(string name, GameObject capsule, float x, float y, float w, float h, GameObject wallCollider)
        {
            // Each wall is a sized rect; its CreateWall component gets the collider prefab.
            GameObject go = At(Go(name, capsule), new Vector2(x, y));
            Sized(go, new Vector2(w, h));
            Add<CreateWall>(go, new { wallColliderPrefab = wallCollider });
            return go;
        }

        /// <summary>A numbered statling: sprite, body, round collider, its number text.</summary>
        static GameObject OldStatlingPrefab()
        {
            GameObject go = Go("OldStatling", null, false);
            // The scale of 0.8 also applies to the 0.5 collider radius, making it 0.4 world units.
            go.transform.localScale = Vector3.one * OldStatlingSize;
            Add<SpriteRenderer>(go, new { sprite = new Sprite("Statling"), color = PopulationColor });
            Add<Rigidbody2D>(go);
            Add<CircleCollider2D>(go, new { radius = 0.5f });
            Make<TextMeshPro>("NumberText", go);
            Add<OldStatling>(go, new { inBinColor = InBinColor });
            return UnityEngine.Engine.MakePrefab(go);
        }

        // =====================================================================
        static GameObject BuildRainingLetters(Player p)
        {
            GameObject root = Go(RainingLetters, null, false);
            MainCamera(root, 5f);
            GameObject canvas = Go("RainCanvas", root);
            Add<Canvas>(canvas);
            // A 20-wide ground box, tagged "Ground".
            Box("Ground", root, 0, GroundY, 20, 0.4f).tag = "Ground";

            // The droplet prefab is made before its pool, which takes it as pooledObject.
            GameObject droplet = Go("SplashDroplet", null, false);
            Rigidbody2D dropletBody = Add<Rigidbody2D>(droplet, new { mass = DropletMass });
            TextMeshProUGUI dropletText = Make<TextMeshProUGUI>("DropletText", droplet);
            Add<SplashDroplet>(droplet, new { rb2D = dropletBody, letterText = dropletText });
            UnityEngine.Engine.MakePrefab(droplet);
            // Pooled droplets are parented under root through _locale.
            ObjectPoolerScript droplets = Make<ObjectPoolerScript>("DropletPool", root, new { _locale = root, pooledObject = droplet, pooledAmount = DropletPool });

            GameObject letter = Go("LetterDrop", null, false);
            Add<Rigidbody2D>(letter);
            CircleCollider2D circle = Add<CircleCollider2D>(letter, new { radius = LetterRadius });
            TextMeshProUGUI letterText = Make<TextMeshProUGUI>("LetterText", letter);
            // Each letter holds the droplet pool, so the droplet pool must exist before the letter
            // prefab is made.
            Add<LetterDrop>(letter, new { _objectPooler = droplets, _circleCollider2D = circle, _letterText = letterText });
            UnityEngine.Engine.MakePrefab(letter);
            ObjectPoolerScript letters = Make<ObjectPoolerScript>("LetterPool", root, new { _locale = root, pooledObject = letter, pooledAmount = LetterPool });

            GameObject cloud = At(Go("WordCloud", root, false), CloudAt);
            // A kinematic body is not moved by gravity or collisions.
            Rigidbody2D cloudBody = Add<Rigidbody2D>(cloud, new { isKinematic = true });
            // The cloud sprite is 3 by 1.2 units.
            SpriteRenderer cloudSprite = Add<SpriteRenderer>(cloud, new { sprite = new Sprite("Cloud", CloudSprite.x, CloudSprite.y) });
            // As a child of the cloud, the spawn point moves with it, 0.8 below its centre.
            GameObject spawn = At(Go("DropSpawnPos", cloud, false), new Vector2(0, -DropSpawnBelow));
            TextMeshProUGUI wordText = Make<TextMeshProUGUI>("WordText", canvas);
            Add<WordCloud>(cloud, new
            {
                _rb2D = cloudBody, _spriteRenderer = cloudSprite, _spawnPos = spawn, _canvas = canvas, objectPooler = letters,
                _word = Word, _wordText = wordText, _color = LetterColor,
            });
            return root;
        }

        // ---------------- shared pieces ----------------
        static void MainCamera(GameObject root, float size)
        {
            GameObject cam = Go("Main Camera", root, false);
            cam.tag = "MainCamera";
            // At z -10 the camera looks along +z at objects at z 0, where At places everything.
            cam.transform.localPosition = new Vector3(0, 0, -10);
            Add<Camera>(cam, new { orthographic = true, orthographicSize = size });
        }

        /// <summary>A static box collider (size in its parent's units) at a local point.</summary>
        static GameObject Box(string name, GameObject parent, float x, float y, float w, float h)
        {
            GameObject go = At(Go(name, parent, false), new Vector2(x, y));
            Add<BoxCollider2D>(go, new { size = new Vector2(w, h) });
            return go;
        }

        /// <summary>
        /// Sets only local x and y; z is forced to 0.
        /// </summary>
        static GameObject At(GameObject go, Vector2 local) { go.transform.localPosition = new Vector3(local.x, local.y, 0f); return go; }

        /// <summary>
        /// The cast throws InvalidCastException if the object has a plain Transform instead of a
        /// RectTransform.
        /// </summary>
        static void Sized(GameObject go, Vector2 size) { ((RectTransform)go.transform).sizeDelta = size; }
    }

    /// <summary>
    /// The scale's spring, the scene's part (the plain physics only lets bodies rest on the surface):
    /// the surface sinks by travelPerMass for each unit of mass resting on it (bodies at rest over it, up
    /// to loadHeight), easing there as a damped spring would.
    /// </summary>
    public class ScaleSpring : MonoBehaviour
    {
        /// <summary>
        /// halfWidth and loadHeight set the area that counts as load; settleRate sets how fast the
        /// surface eases toward its target.
        /// </summary>
        public float travelPerMass, halfWidth, loadHeight, settleRate = 6f;   // settleRate: per second
        /// <summary>
        /// _rest is the surface's unloaded world position, and _dip is its current sink below that
        /// point.
        /// </summary>
        Vector3 _rest;
        float _dip;

        /// <summary>
        /// Start runs before this object's first FixedUpdate, so _rest is recorded before any dip
        /// is applied.
        /// </summary>
        void Start() { _rest = transform.position; }

        void FixedUpdate()
        {
            // top is the current, already sunk surface height, so the load window moves down with
            // the surface.
            float load = 0f, top = transform.position.y;
            // Every Rigidbody2D in the scene is scanned on each physics step.
            foreach (Rigidbody2D body in FindObjectsOfType<Rigidbody2D>())
            {
                Collider2D c = body.GetComponent<Collider2D>();
                // Bodies that are not dynamic, that lack an enabled collider, or that move faster
                // than 0.5 units/s are not counted as resting.
                if (body.bodyType != RigidbodyType2D.Dynamic || c == null || !c.enabled || body.velocity.magnitude > 0.5f) continue;
                Vector3 at = body.transform.position;
                // x is checked against the rest position, and the body's centre must lie above the
                // surface and within loadHeight. Bodies stacked on each other still count if they
                // fall in this window.
                if (Mathf.Abs(at.x - _rest.x) <= halfWidth && at.y > top && at.y <= top + loadHeight) load += body.mass;
            }
            // Exponential easing toward load × travelPerMass. With a 0.02 s step the factor is 6 ×
            // 0.02 = 0.12, so a load of 4.5 (target 0.045) first dips 0.0054. The Min keeps the
            // factor from passing 1 on long steps, which would overshoot.
            _dip += (load * travelPerMass - _dip) * Mathf.Min(1f, settleRate * Time.fixedDeltaTime);
            // The position is always rebuilt from _rest, so rounding never builds up across steps.
            transform.position = _rest + Vector3.down * _dip;
        }
    }

    /// <summary>Stands in for the table's vertical layout group: its shown rows stacked from the top, each by its own height.</summary>
    public class VerticalStack : MonoBehaviour
    {
        void LateUpdate()
        {
            // Layout starts at the container's top edge: for a height of 400, y begins at 200.
            float y = ((RectTransform)transform).sizeDelta.y / 2;
            foreach (Transform child in transform)
            {
                // Inactive rows take no space, so shown rows close up.
                if (!child.gameObject.activeSelf) continue;
                float h = ((RectTransform)child).sizeDelta.y;
                // Each row is centred half its height below y, and x is reset to 0. Four 100-px
                // rows land at 150, 50, -50 and -150.
                child.localPosition = new Vector3(0, y - h / 2, 0);
                y -= h;
            }
        }
    }
}
