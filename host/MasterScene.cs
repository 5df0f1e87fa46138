using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObveNex;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static StatSims.Host.Builder;

namespace StatSims.Host
{
    /// <summary>Marks a method `static GameObject Build(Player)` that builds one sim's prefab.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SimPrefabAttribute : Attribute
    {
        /// <summary>
        /// SimTag is the key used by Prefabs() and by Program's sim lookup. Field must match a
        /// MasterDirector field name exactly, because Build sets the built prefab by that name.
        /// </summary>
        public readonly string SimTag, Field;
        public SimPrefabAttribute(string simTag, string masterDirectorField) { SimTag = simTag; Field = masterDirectorField; }
    }

    /// <summary>
    /// The app's main scene as its editor file would hold it: the master director with the engine,
    /// the tooltip switch and the native receiver; the main camera; the learner; the theme manager
    /// and the navigation menu (a button per sim, the drop-down, open/close/toggle buttons).
    /// The inspector values are the table at the top.
    /// </summary>
    public class MasterScene
    {
        /// <summary>
        /// Order matters here. It sets the order of the nav buttons and of the drop-down options,
        /// so option index i is SimTags[i]. Each tag is also a button's name, its label text and
        /// its localeName.
        /// </summary>
        public static readonly string[] SimTags =
        {
            "stat_centralLimitTheorem", "stat_singleDie", "stat_dice", "stat_histogramExplorer", "stat_distExpNormal",
            "stat_distExpBinomial", "stat_distExpF", "stat_distExpT", "stat_distExpXS", "stat_randomSampling",
            "stat_histograms", "stat_oneSampleTTest", "stat_confidenceIntervals", "stat_lineOfBestFit",
            "stat_regressionLineLive", "stat_correlationCoefficient",
        };

        // ---- inspector values ----
        const string GamescribeKey = "statSims", GamescribeMode = "trace";
        const bool TooltipsOn = true;                                   // MasterTooltipManager: keep each sim's tooltip canvas
        static readonly Vector3 CameraStart = new Vector3(0, 0, -10);
        const float CameraSize = 5f;
        // Theme colours by index: 0 text, 1 panels, 2 background panels, 3 button backgrounds, 4 button icons.
        static readonly Color[] Theme1 = { Color.black, Color.white, new Color(0.9f, 0.9f, 0.9f), new Color(0.2f, 0.4f, 0.8f), Color.white };
        static readonly Color[] Theme2 = { Color.white, new Color(0.2f, 0.2f, 0.2f), new Color(0.1f, 0.1f, 0.1f), new Color(1f, 0.6f, 0f), Color.black };
        static readonly Color[] Theme3 = { Color.yellow, Color.black, Color.black, Color.yellow, Color.black };
        const string ToggleLabel = "Menu";

        public MasterDirector Director;
        public CSLEngine Engine;
        public Camera Camera;
        public LearnerData Learner;
        public ThemeManager Themes;
        public NativeInterfaceReceiver Native;
        public GameObject NavCanvas, NavBackground;

        /// <summary>The sims whose prefab the host builds, by simTag.</summary>
        public static Dictionary<string, (SimPrefabAttribute sim, MethodInfo build)> Prefabs()
        {
            // Scans every static method in this assembly, public or not, for SimPrefabAttribute.
            // ToDictionary throws ArgumentException if two methods share a SimTag. The signature
            // is not checked here; Build invokes each method with a single Player argument.
            return typeof(MasterScene).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (sim: m.GetCustomAttribute<SimPrefabAttribute>(), build: m))
                .Where(p => p.sim != null)
                .ToDictionary(p => p.sim.SimTag);
        }

        /// <summary>What the engine's Resources folder holds: the "MessageContainer" prefab Messenger loads.</summary>
        public static void RegisterResources()
        {
            GameObject prefab;
            // The container is built inside a build scope and is made a prefab only after that
            // scope closes.
            using (UnityEngine.Engine.Build())
            {
                prefab = Go("MessageContainer");
                RectTransform highlighter = Make<Image>("MessageHighlighter", prefab).rectTransform;
                RectTransform panel = Make<Image>("MessagePanel", prefab).rectTransform;
                TextMeshProUGUI text = Make<TextMeshProUGUI>("MessageText", panel.gameObject);
                Add<MessageContainer>(prefab, new { messagePanel = panel, messageHighlighter = highlighter, messageText = text });
            }
            // It is registered under the same name Messenger loads it by.
            Resources.Register("MessageContainer", UnityEngine.Engine.MakePrefab(prefab));
        }

        /// <summary>The master scene, each built sim's prefab in its MasterDirector field.</summary>
        public static MasterScene Build(Player player)
        {
            var scene = new MasterScene();
            var roots = new List<GameObject>();
            // Resources come first, so the message prefab is registered before any scene object
            // exists. Every call to Build registers it again.
            RegisterResources();
            using (UnityEngine.Engine.Build())
            {
                // Roots are created with false and collected in roots. All of them are activated
                // together after the build scope, once every reference below is wired.
                GameObject cameraGO = Go("Main Camera", null, false);
                // Camera.main looks the camera up by the MainCamera tag.
                cameraGO.tag = "MainCamera";
                cameraGO.transform.position = CameraStart;
                scene.Camera = Add<Camera>(cameraGO, new { orthographic = true, orthographicSize = CameraSize });
                CameraMovement cameraMovement = Add<CameraMovement>(cameraGO);
                roots.Add(cameraGO);

                GameObject master = Go("MasterDirector", null, false);
                roots.Add(master);
                scene.Engine = Add<CSLEngine>(master);
                MasterTooltipManager tooltips = Add<MasterTooltipManager>(master, new { tooltipsOn = TooltipsOn });
                Add<AllLocalesSettingsInitializer>(master);

                GameObject learnerGO = Go("Learner", null, false);
                roots.Add(learnerGO);
                scene.Learner = Add<LearnerData>(learnerGO);

                GameObject themeGO = Go("ThemeManager", null, false);
                roots.Add(themeGO);
                Add<CLTEventManager>(themeGO);

                scene.NavCanvas = Go("NavigationCanvas");
                roots.Add(scene.NavCanvas);
                scene.NavBackground = Go("NavigationBackground", scene.NavCanvas);
                CanvasGroup navGroup = Add<CanvasGroup>(scene.NavBackground);
                Image navPanel = Add<Image>(scene.NavBackground);
                TextMeshProUGUI debugText = Make<TextMeshProUGUI>("DeepLinkText", scene.NavCanvas);
                // The menu starts hidden: both the canvas and the background stay inactive until a
                // button shows them.
                scene.NavCanvas.SetActive(false);
                scene.NavBackground.SetActive(false);

                // The receiver is added before the director so the director can be given it. The
                // receiver's own references to the director and the close button are set further
                // down, once those exist.
                scene.Native = Add<NativeInterfaceReceiver>(master);
                scene.Director = Add<MasterDirector>(master, new
                {
                    mainCamera = scene.Camera,
                    _cameraMovement = cameraMovement,
                    _navBackground = scene.NavBackground,
                    _navCanvas = scene.NavCanvas,
                    _masterTooltipManager = tooltips,
                    _nativeInterfaceReceiver = scene.Native,
                    cslEngine = scene.Engine,
                    isStandalone = !player.Options.InPage,
                    gamescribeKey = GamescribeKey,
                    gamescribeURL = player.RecordsUrl,
                    gamescribeMode = GamescribeMode,
                });

                Button close = Make<Button>("CloseNavigationButton", scene.NavBackground);
                CloseNavigatonButton closeNav = Add<CloseNavigatonButton>(close.gameObject, new { button = close, _simNavCanvasGroup = navGroup });
                close.onClick.AddListener(closeNav.hideNavButtons);
                Set(scene.Native, new { _masterDirector = scene.Director, _closeNavButton = closeNav, _debugText = debugText });

                // Labels and button images are gathered here for ThemeManager, which is added only
                // after they all exist.
                var labels = new List<TextMeshProUGUI>();
                var buttonImages = new List<Image>();
                foreach (string tag in SimTags)
                {
                    Button b = Make<Button>(tag, scene.NavBackground);
                    buttonImages.Add(Add<Image>(b.gameObject));
                    labels.Add(Make<TextMeshProUGUI>("Label", b.gameObject, new { text = tag }));
                    SimNavButton nav = Add<SimNavButton>(b.gameObject, new { _closeNavButton = closeNav, _masterDirector = scene.Director, localeName = tag });
                    b.onClick.AddListener(nav.loadLocale);
                }
                Dropdown dropdown = Make<Dropdown>("SimNavDropDown", scene.NavBackground, new { options = SimTags.Select(t => new Dropdown.OptionData(t)).ToList() });
                SimNavDropDown navDropdown = Add<SimNavDropDown>(dropdown.gameObject, new { _dropdown = dropdown, _masterDirector = scene.Director });
                // This is a void listener, so the drop-down's chosen index is not passed on to
                // loadLocale.
                dropdown.onValueChanged.AddVoidPersistentListener(navDropdown.loadLocale);

                // Outside the background, so they take presses while the menu is hidden.
                Button toggle = Make<Button>("NavigationToggleButton", scene.NavCanvas);
                NavigationToggleButton navToggle = Add<NavigationToggleButton>(toggle.gameObject, new { _simNavCanvasGroup = navGroup });
                toggle.onClick.AddListener(navToggle.toggleNavButtons);
                Add<ThemeRegisterer>(Make<TextMeshProUGUI>("Label", toggle.gameObject, new { text = ToggleLabel }).gameObject, new { themeID = ThemeRegisterer.ThemeID.TEXT });
                Button open = Make<Button>("OpenNavigationButton", scene.NavCanvas);
                OpenNavigationButton openNav = Add<OpenNavigationButton>(open.gameObject);
                open.onClick.AddListener(openNav.showNavButtons);
                Add<ThemeRegisterer>(Make<Image>("Background", open.gameObject).gameObject, new { themeID = ThemeRegisterer.ThemeID.BACKGROUND });

                // The anonymous members Theme1 to Theme3 take their names from the constants.
                // Background panels and icons get empty arrays; Program checks
                // buttonIconImages.Count before reading it.
                scene.Themes = Add<ThemeManager>(themeGO, new
                {
                    Theme1, Theme2, Theme3,
                    textMeshProObjects = labels.ToArray(),
                    panelImages = new[] { navPanel },
                    backgroundPanelImages = new Image[0],
                    buttonBackgroundImages = buttonImages.ToArray(),
                    buttonIconImages = new Image[0],
                });

                // Each sim prefab is built in its own nested scope and themed. It is made a prefab
                // after that scope closes, then stored in the director field its attribute names.
                foreach (var p in Prefabs().Values)
                {
                    GameObject prefab;
                    using (UnityEngine.Engine.Build()) Themed(prefab = (GameObject)p.build.Invoke(null, new object[] { player }));
                    UnityEngine.Engine.MakePrefab(prefab);
                    Set(scene.Director, p.sim.Field, prefab);
                }
            }
            // Activation happens outside the build scope, after all wiring and every sim prefab
            // are done.
            foreach (GameObject root in roots) UnityEngine.Engine.Activate(root);
            return scene;
        }

        /// <summary>Whether the learner sees the menu: its background active, opaque enough and taking presses.</summary>
        public bool MenuShown
        {
            get
            {
                CanvasGroup g = NavBackground.GetComponent<CanvasGroup>();
                // The menu counts as shown only when the background is active, its alpha is above
                // 0.5 and it blocks raycasts. A background at 0.5 alpha or below counts as hidden.
                // The CanvasGroup always exists here because Build adds it.
                return NavBackground.activeInHierarchy && g.alpha > 0.5f && g.blocksRaycasts;
            }
        }
    }
}
