// Stand-in for Unity's Time, Input, Application, Screen, Debug, Resources, PlayerPrefs and LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime = PlayerLoop.FrameTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

        // Each frame is a fixed 1/30 s of simulated time, scaled by timeScale.
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = PlayerLoop.FrameTime;
            deltaTime = PlayerLoop.FrameTime * scale;
            time += deltaTime;
            realtimeSinceStartup += unscaledDeltaTime;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool simulateMouseWithTouches { get; set; }
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }

        internal static void Press(KeyCode key) { pressed.Add(key); }

        // Keys the host pressed hold for exactly the next frame.
        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static NetworkReachability internetReachability
        {
            get
            {
                return string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MADDAY_OFFLINE"))
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }

        public static void LoadLevel(string name) { PlayerLoop.QueueLoad(name, false); }
        public static void LoadLevelAdditive(string name) { PlayerLoop.QueueLoad(name, true); }
        public static void Quit() { PlayerLoop.QuitRequested = true; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine("log: " + message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Out.WriteLine("error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception)
        {
            string where = exception.StackTrace == null ? string.Empty : exception.StackTrace.Split('\n')[0].Trim();
            LogError(exception.GetType().Name + ": " + exception.Message + " " + where);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        internal TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".xml", ".txt", ".json" };

        // A text file under the Resources folder, else an asset the host registered, else missing art:
        // a blank placeholder GameObject of that name.
        public static Object Load(string path)
        {
            Object asset;
            if (loaded.TryGetValue(path, out asset)) return asset;
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(PlayerLoop.ResourcesPath, path + ext);
                if (File.Exists(file)) { asset = new TextAsset(Path.GetFileName(path), File.ReadAllText(file)); break; }
            }
            if (asset == null) asset = PlayerLoop.LoadAsset(path);
            if (asset == null) asset = PlayerLoop.BuildAsset(() => new GameObject(Path.GetFileName(path)));
            loaded[path] = asset;
            return asset;
        }

        // Missing art asked for as a sprite is a blank sprite of that name.
        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            if (typeof(T) == typeof(Sprite) && !(asset is Sprite)) asset = loaded[path] = new Sprite { name = Path.GetFileName(path) };
            return asset as T;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("MADDAY_PREFS");
                return string.IsNullOrEmpty(path) ? "playerprefs.xml" : path;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(FilePath);
                    foreach (XmlElement e in doc.DocumentElement.ChildNodes)
                        values[e.GetAttribute("key")] = e.InnerText;
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("PlayerPrefs");
            doc.AppendChild(root);
            foreach (KeyValuePair<string, string> kv in Values)
            {
                XmlElement e = doc.CreateElement("pref");
                e.SetAttribute("key", kv.Key);
                e.InnerText = kv.Value;
                root.AppendChild(e);
            }
            doc.Save(FilePath);
        }
    }

    public struct LayerMask
    {
        // The layers the game's code names, at fixed numbers.
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Ground", "Car", "Player", "Enemy", "Object", "Collectible", "OnlyWheezbangs", "Constructions", "Particles"
        };

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
