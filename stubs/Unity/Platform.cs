// Stand-in for Unity's platform layer (Input, Screen, Camera, Application, PlayerPrefs, Resources, SceneManager):
// the host plays the learner's input and the page that embeds the app; data lives in a folder a setting names. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Mouse and keys as the host plays them. Host entry points: SetMousePosition, PressKey/ReleaseKey,
    /// PressMouseButton/ReleaseMouseButton. A press or release made between frames shows as Down/Up for the
    /// whole of the next frame (stamped with that frame's number, so LateUpdate and coroutines see it too).
    /// </summary>
    public static class Input
    {
        sealed class State { public bool held; public int downFrame = -1, upFrame = -1; }
        static readonly Dictionary<KeyCode, State> keys = new Dictionary<KeyCode, State>();
        static Vector3 _mousePosition;

        static Input() { Engine.ResetHooks += () => { keys.Clear(); _mousePosition = Vector3.zero; }; }

        static State Of(KeyCode key)
        {
            if (!keys.TryGetValue(key, out State s)) keys[key] = s = new State();
            return s;
        }
        static KeyCode Mouse(int button) { return KeyCode.Mouse0 + button; }

        public static Vector3 mousePosition { get { return _mousePosition; } }
        public static bool GetKey(KeyCode key) { return Of(key).held; }
        public static bool GetKeyDown(KeyCode key) { return Of(key).downFrame == Time.frameCount; }
        public static bool GetKeyUp(KeyCode key) { return Of(key).upFrame == Time.frameCount; }
        public static bool GetMouseButton(int button) { return GetKey(Mouse(button)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(Mouse(button)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(Mouse(button)); }

        /// <summary>Host: moves the pointer, in screen pixels from the bottom left.</summary>
        public static void SetMousePosition(Vector2 position) { _mousePosition = new Vector3(position.x, position.y, 0f); }
        /// <summary>Host: presses a key; GetKeyDown is true during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            State s = Of(key);
            if (s.held) return;
            s.held = true;
            s.downFrame = Time.frameCount + 1;
        }
        /// <summary>Host: releases a key; GetKeyUp is true during the next frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            State s = Of(key);
            if (!s.held) return;
            s.held = false;
            s.upFrame = Time.frameCount + 1;
        }
        /// <summary>Host: presses mouse button 0 (left), 1 (right) or 2 (middle).</summary>
        public static void PressMouseButton(int button) { PressKey(Mouse(button)); }
        public static void ReleaseMouseButton(int button) { ReleaseKey(Mouse(button)); }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    /// <summary>The screen, 1920x1080 unless the host calls SetResolution.</summary>
    public static class Screen
    {
        static int _width = 1920, _height = 1080;

        static Screen() { Engine.ResetHooks += () => { _width = 1920; _height = 1080; fullScreen = true; }; }

        public static int width { get { return _width; } }
        public static int height { get { return _height; } }
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = _width, height = _height, refreshRate = 60 }; } }
        /// <summary>The one mode the stand-in's display has: the current one.</summary>
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
        /// <summary>Also the host's way to size the screen.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            _width = Math.Max(1, width); _height = Math.Max(1, height); fullScreen = fullscreen;
        }
    }

    /// <summary>
    /// A camera: only the projection between screen pixels and the world (nothing is drawn). The screen is
    /// the whole of Screen; orthographic: orthographicSize is half the height in world units; perspective:
    /// fieldOfView is the vertical angle and a screen point's z is its distance in front of the camera.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;

        /// <summary>The first active, enabled camera in the scene whose GameObject is tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Engine.FindAll(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); }
        }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float aspect { get { return Screen.width / (float)Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // Half the view's height in world units at distance d in front of the camera.
        float HalfHeight(float d) { return m_Orthographic ? m_OrthographicSize : d * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z), w = h * aspect;
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * w, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z), w = h * aspect;
            if (h == 0f) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, local.z);
            return new Vector3((local.x / w + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    /// <summary>
    /// The running player: a Linux stand-alone build, not the editor. Host entry points: externalCallHandler
    /// (the page), quitRequested. persistentDataPath is the folder STATSIMS_DATA names (default
    /// ".statsims-data" under the current directory), read on each use and created on demand.
    /// </summary>
    public static class Application
    {
        /// <summary>Host: the page that embeds the app. Gets every ExternalCall (function name, arguments); none set, calls are dropped.</summary>
        public static Action<string, object[]> externalCallHandler;
        /// <summary>True once the app called Quit.</summary>
        public static bool quitRequested { get; private set; }

        static Application() { Engine.ResetHooks += () => quitRequested = false; }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("STATSIMS_DATA");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), ".statsims-data");
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>Records the request and sends OnApplicationQuit to every live script; the host decides when to stop.</summary>
        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }

        /// <summary>Calls a function of the page that embeds the app (as in a WebGL build).</summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
            Action<string, object[]> page = externalCallHandler;
            if (page != null) page(functionName, args ?? new object[0]);
        }
    }

    /// <summary>
    /// Small saved settings, kept as one JSON object in playerprefs.json in Application.persistentDataPath:
    /// strings as JSON strings, ints as integers, floats as numbers with a point. Read on first use (again
    /// when the folder changes), written on every change and on Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static PlayerPrefs() { Engine.ResetHooks += () => { values = null; loadedFrom = null; }; }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, object>();
                loadedFrom = path;
                if (!File.Exists(path)) return values;
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        {
                            if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
                            else if (p.Value.ValueKind != JsonValueKind.Number) continue;
                            else if (p.Value.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && p.Value.TryGetInt32(out int i)) values[p.Name] = i;
                            else values[p.Name] = (float)p.Value.GetDouble();
                        }
                }
                catch (JsonException) { Debug.LogWarning("PlayerPrefs: " + path + " is not valid JSON; starting empty."); }
                return values;
            }
        }

        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var p in Values)
                {
                    if (p.Value is string s) w.WriteString(p.Key, s);
                    else if (p.Value is int i) w.WriteNumber(p.Key, i);
                    else
                    {
                        float f = (float)p.Value;
                        string text = float.IsFinite(f) ? f.ToString("R", CultureInfo.InvariantCulture) : "0";
                        if (text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0) text += ".0";
                        w.WritePropertyName(p.Key);
                        w.WriteRawValue(text);
                    }
                }
                w.WriteEndObject();
            }
            File.WriteAllText(FilePath, Encoding.UTF8.GetString(ms.ToArray()));
        }
    }

    /// <summary>Assets loaded by path. Host entry point: Register(path, asset), usually a prefab made with Engine.MakePrefab. Engine.Reset clears them.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        static Resources() { Engine.ResetHooks += () => assets.Clear(); }

        /// <summary>Host: makes asset loadable under path (as if it were in a Resources folder).</summary>
        public static void Register(string path, Object asset) { assets[path] = asset; }

        /// <summary>The registered asset, or null when there is none.</summary>
        public static Object Load(string path) { return assets.TryGetValue(path, out Object o) && o ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool IsValid() { return name != null; }
    }

    /// <summary>
    /// Scenes are built in code by the host. Host entry point: builders[name] = code that builds and activates
    /// the scene's objects. LoadScene clears the scene (keeping DontDestroyOnLoad objects) and runs the builder
    /// at once. The builders outlive Engine.Reset; the active scene does not.
    /// </summary>
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active;

        static SceneManager() { Engine.ResetHooks += () => active = null; }

        public static Scene GetActiveScene() { return new Scene { name = active ?? "" }; }

        public static void LoadScene(string sceneName)
        {
            if (sceneName == null || !builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.ClearScene();
            active = sceneName;
            build();
        }
    }
}
