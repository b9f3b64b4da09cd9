// Stands in for the Unity engine: simulated Time, scripted Input, Debug (to standard output), PlayerPrefs (kept per product),
// Resources (registered objects and text files in folders named Resources under src/) and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    // Advanced only by the stand-in's frame loop, one fixed 1/60 s step a frame.
    public static class Time
    {
        internal const double Step = 1.0 / 60.0;
        internal static double _time, _unscaledTime;

        public static float time { get { return (float)_time; } }
        public static float deltaTime { get { return (float)(Step * timeScale); } }
        public static float unscaledTime { get { return (float)_unscaledTime; } }
        /// <summary>
        /// This is the simulated unscaled time in this stub. Unity gives real wall-clock time since
        /// startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)_unscaledTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public struct Touch
    {
    }

    // Driven by Engine.Press / Release: button 0 only; no touches.
    public static class Input
    {
        internal static bool _held;
        internal static int _downFrame = -1, _upFrame = -1;

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) { return button == 0 && _held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _downFrame == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _upFrame == Time.frameCount; }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
    }

    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Console.WriteLine("log: " + Text(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.WriteLine("warn: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("error: " + Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { LogError(exception); }
    }

    // Kept per product (Application.productName) in the file "prefs" in its persistentDataPath folder, as Unity keeps
    // them on Linux: read on the first use after a start (Engine.Reset) or a change of product, written on each Set.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        /// The product whose saved values _values holds; null: read them again on the next use.
        internal static string _product;

        /// The saved file's content: the values by type.
        sealed class Saved
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        internal const string FileName = "prefs";
        internal static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (_product == Application.productName) return _values;
                _product = Application.productName;
                _values.Clear();
                if (!File.Exists(FilePath)) return _values;
                Saved saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(FilePath));
                foreach (KeyValuePair<string, int> p in saved.Ints) _values[p.Key] = p.Value;
                foreach (KeyValuePair<string, float> p in saved.Floats) _values[p.Key] = p.Value;
                foreach (KeyValuePair<string, string> p in saved.Strings) _values[p.Key] = p.Value;
                return _values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void Save()
        {
            Saved saved = new Saved();
            foreach (KeyValuePair<string, object> p in Values)
            {
                if (p.Value is int i) saved.Ints[p.Key] = i;
                else if (p.Value is float f) saved.Floats[p.Key] = f;
                else saved.Strings[p.Key] = (string)p.Value;
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }
    }

    public static class Resources
    {
        // A path asks first for objects registered by scenes, then for a text file in a Resources folder.
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        static Object Load(string path, Type type)
        {
            if (Engine._resources.TryGetValue(path, out Object o) && type.IsInstanceOfType(o)) return o;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string file = FindFile(path);
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        static string[] _folders;

        static string FindFile(string path)
        {
            if (_folders == null) _folders = Directory.GetDirectories(StandInPaths.SrcRoot, "Resources", SearchOption.AllDirectories);
            foreach (string dir in _folders)
            {
                string full = Path.Combine(dir, path);
                string folder = Path.GetDirectoryName(full);
                if (!Directory.Exists(folder)) continue;
                foreach (string f in Directory.GetFiles(folder, Path.GetFileName(full) + ".*"))
                    if (!f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)) return f;
            }
            return null;
        }

        /// <summary>
        /// Nothing is unloaded in this stub, and the returned operation already reports isDone.
        /// Unity actually frees unused assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // No scene files exist: loading records the name and calls Engine.SceneLoadRequested.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadedScene = sceneName;
            if (Engine.SceneLoadRequested != null) Engine.SceneLoadRequested(sceneName);
        }

        /// <summary>
        /// The build index is used as the scene name in this stub. Unity looks the scene up by its
        /// index in the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex.ToString()); }
        /// <summary>
        /// The load happens at once and returns an operation that is already done. Unity's
        /// asynchronous load finishes over later frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.LoadedScene ?? "" }; }
    }
}
