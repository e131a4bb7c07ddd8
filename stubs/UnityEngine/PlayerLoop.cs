// Stand-in for the Unity player's loop: the live objects, the lifecycle messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit), frames of simulated time, scenes and
// assets. The host (stubs/Host) and the tests drive it; the game's code never calls it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> enabledBehaviours = new List<Behaviour>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> assetFactories = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly List<GameObject> held = new List<GameObject>();
        static int holdCount;
        static int assetMode;
        static bool inFrame;

        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Animation> animations = new List<Animation>();

        /// <summary>Set by Application.Quit; the host stops when it sees it.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Folder of the text assets that Resources.Load reads (name.xml, name.txt, name.json).</summary>
        public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        #region Scenes and assets

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>An asset Resources.Load gives by name, built on first use outside the scene.</summary>
        public static void RegisterAsset(string name, Func<Object> build) { assetFactories[name] = build; }

        /// <summary>Builds a prefab: its objects are assets, not in the scene, and get no messages.</summary>
        public static T BuildAsset<T>(Func<T> build) where T : Object
        {
            assetMode++;
            try { return build(); }
            finally { assetMode--; }
        }

        internal static Object LoadAsset(string name)
        {
            Object asset;
            if (assets.TryGetValue(name, out asset)) return asset;
            Func<Object> build;
            if (!assetFactories.TryGetValue(name, out build)) return null;
            asset = BuildAsset(build);
            assets[name] = asset;
            return asset;
        }

        /// <summary>Loads a scene now: Application.LoadLevel(name) and its processing.</summary>
        public static void LoadScene(string name)
        {
            Application.LoadLevel(name);
            ProcessLoads();
        }

        internal static void QueueLoad(string name, bool additive)
        {
            pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
            if (!inFrame) ProcessLoads();
        }

        static void ProcessLoads()
        {
            while (pendingLoads.Count > 0)
            {
                KeyValuePair<string, bool> load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                Action build;
                if (!scenes.TryGetValue(load.Key, out build))
                {
                    Debug.LogError("Scene '" + load.Key + "' couldn't be loaded because it has not been added to the build settings.");
                    continue;
                }
                if (!load.Value)
                    foreach (GameObject go in objects.ToArray())
                        if (go.live && go.transform.m_Parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
                Hold(build);
            }
        }

        /// <summary>Runs build with Awake/OnEnable held back until it has wired every object, then runs them in order.</summary>
        public static void Hold(Action build)
        {
            holdCount++;
            try { build(); }
            finally
            {
                holdCount--;
                if (holdCount == 0) Flush();
            }
        }

        static void Flush()
        {
            while (held.Count > 0)
            {
                GameObject[] batch = held.ToArray();
                held.Clear();
                foreach (GameObject go in batch)
                    foreach (Component c in go.components.ToArray()) Refresh(c);
            }
        }

        #endregion

        #region Objects

        internal static void Register(GameObject go)
        {
            if (assetMode > 0) { go.isAsset = true; return; }
            go.live = true;
            objects.Add(go);
            if (holdCount > 0) held.Add(go);
        }

        internal static void Track(Component c)
        {
            if (c is Collider2D) colliders.Add((Collider2D)c);
            else if (c is Rigidbody2D) bodies.Add((Rigidbody2D)c);
            else if (c is Animation) animations.Add((Animation)c);
        }

        /// <summary>The live root objects in the order they were made.</summary>
        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in objects)
                if (go.live && !go.destroyed && go.transform.m_Parent == null) roots.Add(go);
            return roots;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.live && !go.destroyed) yield return go;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        #endregion

        #region Lifecycle

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        // Brings one component's messages in line with its object's state: Awake once when the object is first
        // active, OnEnable / OnDisable as it turns on and off; coroutines stop when the object goes inactive.
        internal static void Refresh(Component c)
        {
            Behaviour b = c as Behaviour;
            GameObject go = c.gameObject;
            if (b == null || go == null || !go.live || c.destroyed) return;
            if (holdCount > 0) { if (!held.Contains(go)) held.Add(go); return; }
            bool active = go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Messages.Call(b, "Awake");
                if (c.destroyed || !go.live) return;
            }
            bool on = active && b.m_Enabled && b.awoken;
            if (on && !b.enabledState)
            {
                b.enabledState = true;
                enabledBehaviours.Add(b);
                if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b);
                Messages.Call(b, "OnEnable");
            }
            else if (!on && b.enabledState)
            {
                b.enabledState = false;
                enabledBehaviours.Remove(b);
                Messages.Call(b, "OnDisable");
            }
            if (!active && b is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)b);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
                go.destroyed = true;
                go.live = false;
                objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null && !(comp is Transform))
            {
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (b.enabledState)
                {
                    b.enabledState = false;
                    enabledBehaviours.Remove(b);
                    Messages.Call(b, "OnDisable");
                }
                pendingStart.Remove(b);
                if (b is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)b);
                if (b.awoken) Messages.Call(b, "OnDestroy");
            }
            c.destroyed = true;
            if (c is Collider2D) colliders.Remove((Collider2D)c);
            else if (c is Rigidbody2D) bodies.Remove((Rigidbody2D)c);
            else if (c is Animation) animations.Remove((Animation)c);
        }

        static void CallStarts()
        {
            for (int guard = 0; guard < 10 && pendingStart.Count > 0; guard++)
            {
                Behaviour[] batch = pendingStart.ToArray();
                foreach (Behaviour b in batch)
                {
                    if (!b.enabledState || b.destroyed) continue;
                    pendingStart.Remove(b);
                    b.started = true;
                    MethodInfo start = Messages.Find(b.GetType(), "Start");
                    if (start == null) continue;
                    object result = Messages.Invoke(b, start, null);
                    if (result is System.Collections.IEnumerator) ((MonoBehaviour)b).StartCoroutine((System.Collections.IEnumerator)result);
                    else if (result is System.Collections.IEnumerable) ((MonoBehaviour)b).StartCoroutine(((System.Collections.IEnumerable)result).GetEnumerator());
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (Behaviour b in enabledBehaviours.ToArray())
            {
                if (!b.enabledState || !b.started || b.destroyed) continue;
                MethodInfo m = Messages.Find(b.GetType(), message);
                if (m != null && m.GetParameters().Length == 0) Messages.Invoke(b, m, null);
            }
        }

        #endregion

        #region Frames

        /// <summary>Runs one frame: Start, physics, Update, coroutines, animations, LateUpdate, end of frame, destroys, loads.</summary>
        public static void RunFrame()
        {
            inFrame = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                CallStarts();
                Physics2D.Step(Time.deltaTime);
                CallAll("Update");
                Coroutines.Resume(false);
                foreach (Animation a in animations.ToArray()) a.Advance(Time.deltaTime);
                CallAll("LateUpdate");
                Coroutines.Resume(true);
                foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
                {
                    if (d.Value > Time.time) continue;
                    destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            finally { inFrame = false; }
            ProcessLoads();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) RunFrame();
        }

        /// <summary>KeyCode pressed for the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        public static void ApplicationQuit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, object arg)
        {
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && ((Behaviour)c).awoken) Messages.Call(c, message, arg);
        }

        #endregion
    }
}
