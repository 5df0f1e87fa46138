using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObveNex;
using UnityEngine;
using UnityEngine.UI;
using static StatSims.Host.Builder;

namespace StatSims.Host
{
    /// <summary>Marks a method `static GameObject Build(Player)` that builds one sim's prefab.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SimPrefabAttribute : Attribute
    {
        public readonly string SimTag, Field;
        public SimPrefabAttribute(string simTag, string masterDirectorField) { SimTag = simTag; Field = masterDirectorField; }
    }

    /// <summary>
    /// The app's main scene as its editor file would hold it: the master director with the engine
    /// and camera, the learner, the theme manager and the navigation menu, one button per sim.
    /// </summary>
    public class MasterScene
    {
        public static readonly string[] SimTags =
        {
            "stat_centralLimitTheorem", "stat_singleDie", "stat_dice", "stat_histogramExplorer", "stat_distExpNormal",
            "stat_distExpBinomial", "stat_distExpF", "stat_distExpT", "stat_distExpXS", "stat_randomSampling",
            "stat_histograms", "stat_oneSampleTTest", "stat_confidenceIntervals", "stat_lineOfBestFit",
            "stat_regressionLineLive", "stat_correlationCoefficient",
        };

        public MasterDirector Director;
        public CSLEngine Engine;
        public Camera Camera;
        public LearnerData Learner;
        public GameObject NavCanvas, NavBackground;

        /// <summary>The sims whose prefab the host builds, by simTag.</summary>
        public static Dictionary<string, (SimPrefabAttribute sim, MethodInfo build)> Prefabs()
        {
            return typeof(MasterScene).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (sim: m.GetCustomAttribute<SimPrefabAttribute>(), build: m))
                .Where(p => p.sim != null)
                .ToDictionary(p => p.sim.SimTag);
        }

        public static MasterScene Build(Player player)
        {
            var scene = new MasterScene();
            var roots = new List<GameObject>();
            using (UnityEngine.Engine.Build())
            {
                GameObject cameraGO = Go("Main Camera", null, false);
                cameraGO.tag = "MainCamera";
                cameraGO.transform.position = new Vector3(0, 0, -10);
                scene.Camera = Add<Camera>(cameraGO, new { orthographic = true, orthographicSize = 5f });
                CameraMovement cameraMovement = Add<CameraMovement>(cameraGO);
                roots.Add(cameraGO);

                GameObject master = Go("MasterDirector", null, false);
                roots.Add(master);
                scene.Engine = Add<CSLEngine>(master);
                MasterTooltipManager tooltips = Add<MasterTooltipManager>(master, new { tooltipsOn = true });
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
                Add<CanvasGroup>(scene.NavBackground);
                scene.NavCanvas.SetActive(false);
                scene.NavBackground.SetActive(false);

                scene.Director = Add<MasterDirector>(master, new
                {
                    mainCamera = scene.Camera,
                    _cameraMovement = cameraMovement,
                    _navBackground = scene.NavBackground,
                    _navCanvas = scene.NavCanvas,
                    _masterTooltipManager = tooltips,
                    cslEngine = scene.Engine,
                    isStandalone = !player.Options.InPage,
                    gamescribeKey = "statSims",
                    gamescribeURL = player.RecordsUrl,
                    gamescribeMode = "trace",
                });

                Button close = Make<Button>("CloseNavigationButton", scene.NavBackground);
                CloseNavigatonButton closeNav = Add<CloseNavigatonButton>(close.gameObject, new { button = close });
                close.onClick.AddListener(closeNav.hideNavButtons);
                foreach (string tag in SimTags)
                {
                    Button b = Make<Button>(tag, scene.NavBackground);
                    SimNavButton nav = Add<SimNavButton>(b.gameObject, new { _closeNavButton = closeNav, _masterDirector = scene.Director, localeName = tag });
                    b.onClick.AddListener(nav.loadLocale);
                }

                foreach (var p in Prefabs().Values)
                {
                    GameObject prefab;
                    using (UnityEngine.Engine.Build()) prefab = (GameObject)p.build.Invoke(null, new object[] { player });
                    UnityEngine.Engine.MakePrefab(prefab);
                    Set(scene.Director, p.sim.Field, prefab);
                }
            }
            foreach (GameObject root in roots) UnityEngine.Engine.Activate(root);
            return scene;
        }
    }
}
