// Stand-in for the Unity player: registers the scene builders and assets, loads the first scene and carries
// out the typed commands (frames, click, key, show, load, quit).
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace MadDay.Host
{
    /// <summary>Marks a static method that builds the scene of that name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SceneAttribute : Attribute
    {
        public readonly string Name;
        public SceneAttribute(string name) { Name = name; }
    }

    /// <summary>Marks a static method `Object Build(string name)` that builds the named assets (prefabs).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AssetAttribute : Attribute
    {
        public readonly string[] Names;
        public AssetAttribute(params string[] names) { Names = names; }
    }

    public sealed class GameHost
    {
        bool stopped;

        public bool Stopped { get { return stopped || PlayerLoop.QuitRequested; } }

        public GameHost()
        {
            foreach (Type type in typeof(GameHost).Assembly.GetTypes())
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    SceneAttribute scene = m.GetCustomAttribute<SceneAttribute>();
                    if (scene != null) PlayerLoop.RegisterScene(scene.Name, (Action)Delegate.CreateDelegate(typeof(Action), m));
                    AssetAttribute asset = m.GetCustomAttribute<AssetAttribute>();
                    if (asset == null) continue;
                    foreach (string name in asset.Names)
                        PlayerLoop.RegisterAsset(name, () => (UnityEngine.Object)m.Invoke(null, new object[] { name }));
                }
        }

        public void Start(string scene) { PlayerLoop.LoadScene(scene); }

        /// <summary>Carries out one command line; answers false once the host has stopped.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || Stopped) return !Stopped;
            int space = line.IndexOf(' ');
            string cmd = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            switch (cmd)
            {
                case "frames":
                    int n;
                    PlayerLoop.RunFrames(int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 1);
                    break;
                case "click":
                    Click(arg);
                    break;
                case "key":
                    KeyCode key;
                    if (Enum.TryParse(arg, true, out key)) PlayerLoop.PressKey(key);
                    else Console.Out.WriteLine("unknown key: " + arg);
                    PlayerLoop.RunFrame();
                    break;
                case "show":
                    Show(arg);
                    break;
                case "load":
                    PlayerLoop.LoadScene(arg);
                    break;
                case "quit":
                    Stop();
                    break;
                default:
                    Console.Out.WriteLine("unknown command: " + cmd);
                    break;
            }
            if (PlayerLoop.QuitRequested) Stop();
            return !Stopped;
        }

        /// <summary>OnApplicationQuit, then the host stops.</summary>
        public void Stop()
        {
            if (stopped) return;
            stopped = true;
            PlayerLoop.ApplicationQuit();
        }

        void Click(string path)
        {
            GameObject go = Find(path);
            Button button = go != null ? go.GetComponent<Button>() : null;
            if (button == null || !button.enabled || !button.interactable)
            {
                Console.Out.WriteLine("not clickable: " + path);
                return;
            }
            button.onClick.Invoke();
            PlayerLoop.RunFrame();
        }

        /// <summary>The first active object whose name is the path, or whose names from some root end with its parts.</summary>
        public static GameObject Find(string path)
        {
            foreach (GameObject root in PlayerLoop.Roots())
            {
                GameObject found = Find(root.transform, path, string.Empty);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject Find(Transform t, string path, string prefix)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf) return null;
            string full = prefix + go.name;
            if (go.name == path || full == path || full.EndsWith("/" + path, StringComparison.Ordinal)) return go;
            foreach (Transform child in t)
            {
                GameObject found = Find(child, path, full + "/");
                if (found != null) return found;
            }
            return null;
        }

        public void Show(string path)
        {
            if (path.Length == 0)
            {
                foreach (GameObject root in PlayerLoop.Roots()) Print(root.transform, 0);
                return;
            }
            GameObject go = Find(path);
            if (go == null) Console.Out.WriteLine("not found: " + path);
            else Print(go.transform, 0);
        }

        static void Print(Transform t, int depth)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf) return;
            string line = new string(' ', depth * 2) + go.name;
            Text text = go.GetComponent<Text>();
            if (text != null) line += " \"" + text.text.Replace("\n", "\\n") + "\"";
            Button button = go.GetComponent<Button>();
            if (button != null) line += button.enabled && button.interactable ? " [button]" : " [off]";
            Console.Out.WriteLine(line);
            foreach (Transform child in t) Print(child, depth + 1);
        }
    }
}
