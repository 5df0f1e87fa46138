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
    /// The single-die and dice prefabs: one builder, DieManager.isSingleDie set for the single die.
    /// The dice fall from "DieManager" into a tray (floor and walls) and are read by the face that
    /// points up when they rest; the totals go to a bar graph on a world-space canvas.
    /// The inspector values are the table at the top; the learner's controls are named in it.
    /// </summary>
    public static class Dice
    {
        // ---- inspector values ----
        // Die prefab: a 1-unit cube (DieManager scales it to 3), its mass taming Die.RollDie's impulses
        // (100..143 up, +-25 sideways) to a throw of a few units. Pool: one die per allowed die (12).
        const float DieMass = 10f, DieStartScale = 1f;
        const int DiePool = 12;
        static readonly Color[] DieColors = { Color.red, Color.blue, Color.green, Color.yellow, Color.white };
        // Die.faces order: up, right, forward, back, left, down carry 1..6.
        static readonly Vector3[] FaceNormals = { Vector3.up, Vector3.right, Vector3.forward, -Vector3.forward, -Vector3.right, -Vector3.up };
        // World: dice drop from DieManager onto the tray's floor (top at y = 0), walls around it.
        static readonly Vector3 DieSpawn = new Vector3(0, 8, 0), NumbersDestination = new Vector3(0, 16, 0);
        static readonly Vector3 TraySize = new Vector3(40, 1, 40);
        const float WallHeight = 20f;
        // Perspective camera looking at the tray and the canvas behind it.
        static readonly Vector3 CameraAt = new Vector3(0, 12, -40), CanvasAt = new Vector3(0, 14, 20);
        const float CameraTilt = 10f, CanvasScale = 0.025f;
        static readonly Vector2 CanvasSize = new Vector2(1920, 1080);
        // Bar graph: y axis maximum at start (grows by 10 when the tallest bar comes within 10).
        static readonly Vector2 GraphPos = new Vector2(0, 200), GraphSize = new Vector2(1200, 400);
        const float GraphYMax = 40f;
        // Controls: (name, position on the canvas). The roll button rolls while pressed (pointer down/up).
        static readonly (string name, Vector2 at)
            AddDieButton = ("AddDieButton", new Vector2(-700, -400)), RemoveDieButton = ("RemoveDieButton", new Vector2(-500, -400)),
            RollButton = ("RollButton", new Vector2(0, -400));
        static readonly Vector2 HoverZoneSize = new Vector2(300, 100);

        [SimPrefab("stat_singleDie", "localeSingleDiePrefab")]
        static GameObject BuildSingleDie(Player p) { return Build("SingleDie", true); }

        [SimPrefab("stat_dice", "localeDicePrefab")]
        static GameObject BuildDice(Player p) { return Build("Dice", false); }

        static GameObject Build(string name, bool isSingleDie)
        {
            GameObject root = Go(name, null, false);
            GameObject cam = Go("SimCamera", root, false);
            cam.transform.localPosition = CameraAt;
            cam.transform.localRotation = Quaternion.Euler(CameraTilt, 0, 0);
            GameObject canvas = Go("Canvas", root);
            canvas.transform.localPosition = CanvasAt;
            ((RectTransform)canvas.transform).sizeDelta = CanvasSize;
            canvas.transform.localScale = Vector3.one * CanvasScale;
            Add<Canvas>(canvas);
            SimDirector director = Add<SimDirector>(root, new
            {
                simCamera = Add<Camera>(cam, new { orthographic = false }),
                simCameraParent = cam,
                _tooltipToggle = Make<Toggle>("TooltipToggle", canvas),
            });
            Add<DiceEventManager>(root);

            // the tray the dice land on
            GameObject tray = Go("Table", root, false);
            tray.transform.localPosition = new Vector3(0, -TraySize.y / 2, 0);
            Add<BoxCollider>(tray, new { size = TraySize });
            foreach (var (wall, at, size) in new[] {
                ("WallLeft", new Vector3(-TraySize.x / 2, WallHeight / 2, 0), new Vector3(1, WallHeight, TraySize.z)),
                ("WallRight", new Vector3(TraySize.x / 2, WallHeight / 2, 0), new Vector3(1, WallHeight, TraySize.z)),
                ("WallBack", new Vector3(0, WallHeight / 2, TraySize.z / 2), new Vector3(TraySize.x, WallHeight, 1)),
                ("WallFront", new Vector3(0, WallHeight / 2, -TraySize.z / 2), new Vector3(TraySize.x, WallHeight, 1)) })
            {
                GameObject w = Go(wall, tray, false);
                w.transform.localPosition = at;
                Add<BoxCollider>(w, new { size });
            }
            Go("NumbersDestination", root, false).transform.localPosition = NumbersDestination;

            // the bar graph of totals
            WMG_Axis_Graph graph = Make<WMG_Axis_Graph>("BarGraph", canvas, new { graphType = WMG_Axis_Graph.graphTypes.bar });
            graph.yAxis.AxisMaxValue = GraphYMax;
            graph.transform.localPosition = GraphPos;
            ((RectTransform)graph.transform).sizeDelta = GraphSize;
            WMG_Series series = Make<WMG_Series>("BarSeries", graph.gameObject, new { m_pointValues = new List<Vector2>() });
            Go("nodeParent", series.gameObject);

            // the single die has only the roll button (DieManager reads add/remove only with several dice)
            Button add = isSingleDie ? null : Control(AddDieButton, canvas), remove = isSingleDie ? null : Control(RemoveDieButton, canvas);
            Button roll = Control(RollButton, canvas);

            GameObject managerGO = Go("DieManager", root, false);
            managerGO.transform.localPosition = DieSpawn;
            Add<AudioSource>(managerGO);
            DieManager manager = Add<DieManager>(managerGO, new
            {
                _objectPoolerScript = Add<ObjectPoolerScript>(managerGO, new { _locale = root, pooledObject = DiePrefab(), pooledAmount = DiePool }),
                simDirector = director,
                _addDieButton = add, _removeDieButton = remove, _rollButton = roll,
                timesToRollText = Text("TimesRolledText", canvas, new Vector2(300, -400)),
                _diceTotalValueText = Text("RolledValueText", canvas, new Vector2(0, -250)),
                isSingleDie,
                _dice = new GameObject[0], allDice = new Die[0],
                diceButtons = isSingleDie ? new[] { roll } : new[] { add, remove, roll },
                graph, series,
            });
            if (!isSingleDie)
            {
                add.onClick.AddListener(manager.addDie);
                remove.onClick.AddListener(manager.removeDie);
            }
            OnPointer(roll.gameObject, EventTriggerType.PointerDown, manager.setButtonHeldTrue);
            OnPointer(roll.gameObject, EventTriggerType.PointerUp, manager.setButtonHeldFalse);

            Tooltips(root, canvas, director, roll);
            return root;
        }

        /// <summary>The die: body, box, renderer, and the six numbers (DieNumber) on its faces in Die.faces order.</summary>
        static GameObject DiePrefab()
        {
            GameObject die = Go("Die", null, false);
            die.transform.localScale = Vector3.one * DieStartScale;
            Add<Rigidbody>(die, new { mass = DieMass });
            Add<BoxCollider>(die);
            var numbers = new List<TextMeshPro>();
            for (int i = 0; i < FaceNormals.Length; i++)
            {
                TextMeshPro n = Make<TextMeshPro>("Number" + (i + 1), die, new { m_text = (i + 1).ToString() });
                n.transform.localPosition = FaceNormals[i] * 0.51f;
                Add<DieNumber>(n.gameObject);
                numbers.Add(n);
            }
            Add<Die>(die, new { _renderer = Add<MeshRenderer>(die), possibleColors = DieColors, _numberTexts = numbers.ToArray() });
            return Engine.MakePrefab(die);
        }

        /// <summary>The tooltip canvas: manager, two panels, the next button, a hover zone over the roll button.</summary>
        static void Tooltips(GameObject root, GameObject canvas, SimDirector director, Button roll)
        {
            GameObject tips = Go("TooltipCanvas", root);
            tips.tag = "TooltipCanvas";
            tips.transform.localPosition = CanvasAt;
            tips.transform.localScale = Vector3.one * CanvasScale;
            DiceTooltipPanel first = Make<DiceTooltipPanel>("Tooltip1", tips), last = Make<DiceTooltipPanel>("Tooltip2", tips);
            Set(first, new { _canvasGroup = Add<CanvasGroup>(first.gameObject, new { m_Alpha = 0f }), _nextPanel = last, isFirstPanel = true });
            Set(last, new { _canvasGroup = Add<CanvasGroup>(last.gameObject, new { m_Alpha = 0f }), isLastPanel = true });
            Button next = Make<Button>("NextTooltipButton", tips);
            Toggle toggle = (Toggle)Get(director, "_tooltipToggle");
            DiceTooltipManager manager = Add<DiceTooltipManager>(tips, new
            {
                _tooltipToggle = toggle, firstTooltipPanel = first, _nextTooltipButton = next,
                _tooltipButtonMask = Make<Image>("TooltipButtonMask", tips), _tooltipCountText = Text("TooltipCountText", tips, Vector2.zero),
            });
            toggle.onValueChanged.AddVoidPersistentListener(manager.toggleTooltips);
            next.onClick.AddListener(manager.showNextTip);

            GameObject zone = Go("RollTooltipZone", tips);
            zone.transform.localPosition = roll.transform.localPosition;
            ((RectTransform)zone.transform).sizeDelta = HoverZoneSize;
            Add<DiceTooltipHoverZone>(zone, new { _tooltipPanel = last, _tooltipToggle = toggle, UICanvas = canvas, _canvasScale = CanvasScale });
        }

        static Button Control((string name, Vector2 at) c, GameObject canvas)
        {
            Button b = Make<Button>(c.name, canvas);
            b.transform.localPosition = c.at;
            Add<Image>(b.gameObject);
            return b;
        }

        static TextMeshProUGUI Text(string name, GameObject parent, Vector2 at)
        {
            TextMeshProUGUI t = Make<TextMeshProUGUI>(name, parent);
            t.transform.localPosition = at;
            return t;
        }

        /// <summary>An EventTrigger entry on the object (the inspector's pointer wiring).</summary>
        static void OnPointer(GameObject go, EventTriggerType id, UnityAction call)
        {
            var entry = new EventTrigger.Entry { eventID = id };
            Add<EventTrigger>(go).triggers.Add(entry);
            entry.callback.AddVoidPersistentListener(call);
        }
    }
}
