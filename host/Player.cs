using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StatSims.Host
{
    public class PlayerOptions
    {
        /// <summary>Where persistentDataPath and PlayerPrefs live; a new temporary folder when null.</summary>
        public string DataFolder;
        public int Seed = 1;
        /// <summary>The page's answer to "join" (a learner profile as JSON); null: the page doesn't answer.</summary>
        public string Profile;
        /// <summary>The app is a page's (the JS path) rather than stand-alone.</summary>
        public bool InPage;
        /// <summary>The launch URL another app opened this one with.</summary>
        public string DeepLink;
        public bool Quiet;
    }

    /// <summary>
    /// The engine's part: builds the master scene, runs the frame loop, plays the learner's input
    /// and tells what the screen shows. The replacement services run beside it on 127.0.0.1.
    /// </summary>
    public class Player : IDisposable
    {
        public readonly PlayerOptions Options;
        public readonly Services.Server Services;
        public readonly Page Page;
        public MasterScene Master;
        public readonly List<string> Errors = new List<string>();

        public Player(PlayerOptions options = null)
        {
            Options = options ?? new PlayerOptions();
            Engine.Reset();
            Debug.writeToConsole = !Options.Quiet;
            Debug.onLog = (m, error) => { if (error) Errors.Add(m); };
            string data = Options.DataFolder ?? Path.Combine(Path.GetTempPath(), "statsims-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("STATSIMS_DATA", data);
            UnityEngine.Random.InitState(Options.Seed);
            External.SimpleRNG.SetSeed(Options.Seed);
            AndroidDeepLink.URL = Options.DeepLink ?? "";
            Services = global::Services.Server.Start();
            WWW.urlMap.Clear();
            foreach (string name in new[] { "http://localhost/", "https://registry.example/", "http://records.example/" })
                WWW.urlMap[name] = Services.BaseUrl;
            Page = new Page(this);
            Application.externalCallHandler = Page.Call;
            UnityEngine.SceneManagement.SceneManager.builders["AllLocales2"] = () => Master = MasterScene.Build(this);
        }

        /// <summary>The records URL that the master scene's inspector points GameScribe at.</summary>
        public string RecordsUrl { get { return "http://localhost/gamescribe/api.php"; } }

        /// <summary>Builds the master scene and lets the first frames run.</summary>
        public Player Start()
        {
            Master = MasterScene.Build(this);
            Seconds(1f);
            return this;
        }

        /// <summary>Builds one of the scenes outside the menu instead, and lets its first frames run.</summary>
        public Player StartScene(string name)
        {
            MasterScenes.Build(name, this);
            Seconds(1f);
            return this;
        }

        /// <summary>Chooses a sim from the menu: presses its navigation button.</summary>
        public void Choose(string simTag)
        {
            Click(Find(simTag));
            Settle();
        }

        public void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }

        /// <summary>Runs frames for this much unscaled (real) simulated time.</summary>
        public void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds / Engine.FrameTime)); }

        /// <summary>Lets the sim settle after an action: its tweens, coroutines and bodies.</summary>
        public void Settle() { Seconds(3f); }

        /// <summary>An object by name: an active one first, else any in the scene.</summary>
        public GameObject Find(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go != null) return go;
            go = Engine.SceneObjects().FirstOrDefault(g => g.name == name);
            if (go == null) throw new ArgumentException("no object named " + name);
            return go;
        }

        public T Find<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

        /// <summary>
        /// Plays one action: click:Name down:Name up:Name set:Name=value key:KeyCode
        /// drag:Name=x,y wait:seconds. The sim settles after each one but wait.
        /// </summary>
        public void Do(string action)
        {
            int colon = action.IndexOf(':');
            if (colon < 0) throw new ArgumentException("not an action: " + action);
            string verb = action.Substring(0, colon), arg = action.Substring(colon + 1);
            string name = arg, value = null;
            int eq = arg.IndexOf('=');
            if (eq >= 0) { name = arg.Substring(0, eq); value = arg.Substring(eq + 1); }
            switch (verb)
            {
                case "click": Click(Find(name)); break;
                case "down": Down(Find(name)); break;
                case "up": Up(Find(name)); break;
                case "set": SetValue(Find(name), value); break;
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
                case "drag":
                    float[] xy = value.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    Drag(Find(name), new Vector3(xy[0], xy[1]));
                    break;
                case "wait": Seconds(float.Parse(arg, CultureInfo.InvariantCulture)); return;
                default: throw new ArgumentException("unknown action " + verb);
            }
            Settle();
        }

        public void Click(GameObject go) { Down(go); Up(go); Pointer.Click(go); Frames(1); }

        /// <summary>Presses the pointer on the object: its pointer handlers, and OnMouseDown where it has a collider.</summary>
        public void Down(GameObject go)
        {
            Input.SetMousePosition(ScreenPoint(go));
            Frames(1);   // the pointer moves a frame before it presses, as a hand does
            Input.PressMouseButton(0);
            Pointer.Down(go);
            go.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            Frames(1);
        }

        public void Up(GameObject go)
        {
            Input.ReleaseMouseButton(0);
            Pointer.Up(go);
            go.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
            Frames(1);
        }

        /// <summary>Drags the object with the pointer to a world point, over a few frames.</summary>
        public void Drag(GameObject go, Vector3 world)
        {
            Down(go);
            Vector3 from = go.transform.position;
            for (int i = 1; i <= 10; i++)
            {
                Vector3 p = Vector3.Lerp(from, world, i / 10f);
                Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(p.x, p.y, go.transform.position.z)));
                go.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
                Frames(1);
            }
            Up(go);
        }

        /// <summary>Moves the pointer to a world point (the draw panels follow it).</summary>
        public void PointAt(Vector3 world) { Input.SetMousePosition(Camera.main.WorldToScreenPoint(world)); }

        public void Key(KeyCode key)
        {
            Input.PressKey(key);
            Frames(1);
            Input.ReleaseKey(key);
            Frames(1);
        }

        static Vector3 ScreenPoint(GameObject go)
        {
            Camera cam = Camera.main;
            return cam == null ? Vector3.zero : cam.WorldToScreenPoint(go.transform.position);
        }

        /// <summary>Sets a slider, toggle, dropdown (by option text) or input field as the learner would.</summary>
        public void SetValue(GameObject go, string value)
        {
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                Pointer.Down(go);
                slider.value = float.Parse(value, CultureInfo.InvariantCulture);
                Pointer.Up(go);
                return;
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) { toggle.isOn = bool.Parse(value); return; }
            Dropdown dropdown = go.GetComponent<Dropdown>();
            if (dropdown != null) { dropdown.value = dropdown.options.FindIndex(o => o.text == value); return; }
            InputField input = go.GetComponent<InputField>();
            if (input != null) { input.text = value; return; }
            throw new ArgumentException(go.name + " takes no value");
        }

        /// <summary>What the learner would see: every active text, each graph's series, the records received.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
            {
                string text = go.GetComponent<TMPro.TMP_Text>()?.text ?? go.GetComponent<Text>()?.text;
                if (!string.IsNullOrEmpty(text)) sb.AppendLine("text  " + go.name + ": " + text.Replace("\n", " / "));
                WMG_Series series = go.GetComponent<WMG_Series>();
                if (series != null && series.pointValues.Count > 0)
                    sb.AppendLine("graph " + go.name + ": " + string.Join(" ", series.pointValues.Select(p =>
                        "(" + p.x.ToString("0.##", CultureInfo.InvariantCulture) + "," + p.y.ToString("0.###", CultureInfo.InvariantCulture) + ")")));
            }
            foreach (string r in Services.Records) sb.AppendLine("record " + r);
            foreach (string m in Page.Shown) sb.AppendLine("page  " + m);
            return sb.ToString();
        }

        /// <summary>Quits the app as the engine does (OnApplicationQuit), then tears the scene down.</summary>
        public void Dispose()
        {
            Application.Quit();
            Engine.Reset();
            Application.externalCallHandler = null;
            Services.Dispose();
        }
    }
}
