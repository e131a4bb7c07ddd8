using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MadDay.Tests
{
    /// <summary>
    /// One run of the game through the host, as `dotnet run --project stubs/Host` does, in a fresh load context so
    /// that every session starts from a clean process state. Commands are the host's (frames, click, key, show,
    /// load); Get/Set/Call reach static members of the game for checks and for a test's own calls.
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        readonly AssemblyLoadContext context;
        readonly object host;
        readonly MethodInfo execute;
        readonly Dictionary<string, string> savedEnv = new Dictionary<string, string>();
        public readonly string PrefsPath;
        readonly bool ownPrefs;

        public GameSession(string scene, string prefsPath = null, IDictionary<string, string> env = null)
        {
            ownPrefs = prefsPath == null;
            PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "madday-" + Guid.NewGuid().ToString("N") + ".xml");
            SetEnv("MADDAY_PREFS", PrefsPath);
            SetEnv("MADDAY_FACEBOOK", null);
            SetEnv("MADDAY_OFFLINE", null);
            if (env != null) foreach (KeyValuePair<string, string> kv in env) SetEnv(kv.Key, kv.Value);
            context = new HostContext(AppContext.BaseDirectory);
            Assembly hostAssembly = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            Type hostType = hostAssembly.GetType("MadDay.Host.GameHost");
            host = Activator.CreateInstance(hostType);
            execute = hostType.GetMethod("Execute");
            Capture(() => hostType.GetMethod("Start").Invoke(host, new object[] { scene }));
        }

        void SetEnv(string name, string value)
        {
            if (!savedEnv.ContainsKey(name)) savedEnv[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
        }

        /// <summary>Runs host commands; answers what they printed.</summary>
        public string Run(params string[] commands)
        {
            return Capture(() => { foreach (string c in commands) execute.Invoke(host, new object[] { c }); });
        }

        public string Show(string path = "") { return Run("show " + path); }

        public bool Shown(string path) { return !Show(path).StartsWith("not found"); }

        /// <summary>The text of the Text at path, as `show` prints it.</summary>
        public string Text(string path)
        {
            Match m = Regex.Match(Show(path), "^\\S+ \"(.*)\"");
            Assert.True(m.Success, "no text at " + path);
            return m.Groups[1].Value;
        }

        /// <summary>The GameObject at path, as the host's click and show find it.</summary>
        public object Find(string path) { return FindType("MadDay.Host.GameHost").GetMethod("Find").Invoke(null, new object[] { path }); }

        public object Component(string path, string type)
        {
            object go = Find(path);
            Assert.NotNull(go);
            return go.GetType().GetMethod("GetComponent", new[] { typeof(Type) }).Invoke(go, new object[] { FindType(type) });
        }

        /// <summary>A member path such as "transform.position.x" or "items[2]" from an object of the game (from a Type: its
        /// static members), found on the type or the nearest base type that declares it.</summary>
        public static object Member(object o, string path)
        {
            foreach (string part in path.Split('.'))
            {
                int open = part.IndexOf('[');
                string name = open < 0 ? part : part.Substring(0, open);
                Type type = o as Type ?? o.GetType();
                object instance = o is Type ? null : o;
                bool found = false;
                for (Type t = type; t != null && !found; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                    PropertyInfo p = f == null ? t.GetProperty(name, All | BindingFlags.DeclaredOnly) : null;
                    if (f != null) { o = f.GetValue(instance); found = true; }
                    else if (p != null) { o = p.GetValue(instance); found = true; }
                }
                if (!found) throw new MissingMemberException(type.Name, name);
                if (open >= 0) o = ((System.Collections.IList)o)[int.Parse(part.Substring(open + 1, part.Length - open - 2))];
            }
            return o;
        }

        /// <summary>Calls a method of an object of the game (the overload whose parameters take the arguments).</summary>
        public static object Invoke(object target, string method, params object[] args)
        {
            foreach (MethodInfo m in target.GetType().GetMethods(All))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name == method && ps.Length == args.Length && Array.TrueForAll(ps, p => args[p.Position] == null || p.ParameterType.IsInstanceOfType(args[p.Position])))
                    return m.Invoke(target, args);
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        /// <summary>Whether the host stopped (quit, or the game called Application.Quit).</summary>
        public bool Stopped { get { return (bool)host.GetType().GetProperty("Stopped").GetValue(host); } }

        /// <summary>A static member path such as "Progress.game.currency" or "UnityEngine.Time.timeScale".</summary>
        public object Get(string path)
        {
            object type;
            string[] members = Resolve(path, out type);
            return Member(type, string.Join(".", members));
        }

        public void Set(string path, object value)
        {
            int dot = path.LastIndexOf('.');
            object owner = Get(path.Substring(0, dot));
            string name = path.Substring(dot + 1);
            Type type = owner as Type ?? owner.GetType();
            object instance = owner is Type ? null : owner;
            FieldInfo f = type.GetField(name, All);
            if (f != null) { f.SetValue(instance, Convert(value, f.FieldType)); return; }
            PropertyInfo p = type.GetProperty(name, All);
            p.SetValue(instance, Convert(value, p.PropertyType));
        }

        /// <summary>Calls a static method, e.g. Call("Lorvizo.Ads.AdsManager", "CacheRewardedVideo").</summary>
        public object Call(string typeName, string method, params object[] args)
        {
            Type type = FindType(typeName);
            foreach (MethodInfo m in type.GetMethods(All))
                if (m.Name == method && m.GetParameters().Length == args.Length)
                {
                    object instance = m.IsStatic ? null : type.GetProperty("instance", BindingFlags.Public | BindingFlags.Static).GetValue(null);
                    return Capture(() => m.Invoke(instance, args));
                }
            throw new MissingMethodException(typeName, method);
        }

        public Type FindType(string name)
        {
            foreach (Assembly a in context.Assemblies)
            {
                Type t = a.GetType(name);
                if (t != null) return t;
            }
            return null;
        }

        string[] Resolve(string path, out object target)
        {
            string[] parts = path.Split('.');
            for (int i = parts.Length - 1; i > 0; i--)
            {
                Type t = FindType(string.Join(".", parts, 0, i)) ?? FindType(string.Join("+", string.Join(".", parts, 0, i).Split('.')));
                if (t == null) continue;
                target = t;
                string[] rest = new string[parts.Length - i];
                Array.Copy(parts, i, rest, 0, rest.Length);
                return rest;
            }
            throw new ArgumentException("no type in " + path);
        }

        static object Convert(object value, Type to)
        {
            return value == null || to.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, to);
        }

        static string Capture(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { Console.SetOut(old); }
            return writer.ToString();
        }

        public void Dispose()
        {
            try { if (!Stopped) Run("quit"); }
            finally
            {
                foreach (KeyValuePair<string, string> kv in savedEnv) Environment.SetEnvironmentVariable(kv.Key, kv.Value);
                if (ownPrefs && File.Exists(PrefsPath)) File.Delete(PrefsPath);
            }
        }

        sealed class HostContext : AssemblyLoadContext
        {
            readonly string dir;
            public HostContext(string dir) : base("host-" + Guid.NewGuid().ToString("N")) { this.dir = dir; }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(dir, name.Name + ".dll");
                if (name.Name == "Host" || name.Name == "MadDay" || name.Name == "UnityEngine") return LoadFromAssemblyPath(path);
                return null;
            }
        }
    }
}
