// Stands in for Unity's engine API: the player loop (life cycle, coroutines, end-of-frame destroy) that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static event Action<float> onFrame;
        public static string dataPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static bool quitRequested;
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static int frame;
        internal static double now;
        internal static bool eofDone = true;
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>
        /// Each step runs only Start, Update, coroutines and end-of-frame destruction, and Unity's
        /// FixedUpdate, LateUpdate and rendering callbacks are never called.
        /// </summary>
        public static void Step(float deltaTime)
        {
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            eofDone = false;
            Component[] all = comps.ToArray();
            foreach (Component c in all)
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m == null || m.started || !m.on) continue;
                m.started = true;
                IEnumerator r = Call(m, "Start", null) as IEnumerator;
                if (r != null) m.StartCoroutine(r);
            }
            foreach (Component c in all)
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null && m.started && m.on) Call(m, "Update", null);
            }
            foreach (Coroutine r in routines.ToArray()) if (r.Ready(false)) r.Run();
            if (onFrame != null) onFrame(deltaTime);
            foreach (Coroutine r in routines.ToArray()) if (r.Ready(true)) r.Run();
            eofDone = true;
            while (doomed.Count > 0)
            {
                Object[] d = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in d) Kill(o);
            }
            comps.RemoveAll(c => c.destroyed);
            routines.RemoveAll(r => r.done);
            Input.EndFrame();
        }

        public static void Reset()
        {
            foreach (Component c in comps) { c.destroyed = true; c.go.destroyed = true; }
            comps.Clear();
            roots.Clear();
            routines.Clear();
            doomed.Clear();
            exceptions.Clear();
            frame = 0;
            now = 0;
            Time.deltaTime = 0;
            quitRequested = false;
            Input.Clear();
            PlayerPrefs.data = null;
            Screen.width = 1920;
            Screen.height = 1080;
            Screen.fullScreen = true;
            Cursor.visible = true;
            QualitySettings.vSyncCount = 1;
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argc) { found = mi; break; }
            methods[key] = found;
            return found;
        }

        internal static object Call(Component c, string name, object arg)
        {
            MethodInfo mi = arg != null ? Find(c.GetType(), name, 1) : null;
            object[] args = mi != null ? new[] { arg } : null;
            if (mi == null) mi = Find(c.GetType(), name, 0);
            if (mi == null) return null;
            try { return mi.Invoke(c, args); }
            catch (Exception e) { Report(e); return null; }
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken) { m.awoken = true; Call(m, "Awake", null); }
            if (m.enabled && !m.on && m.go.activeInHierarchy) SetOn(m, true);
        }

        internal static void SetOn(MonoBehaviour m, bool on)
        {
            m.on = on;
            Call(m, on ? "OnEnable" : "OnDisable", null);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.comps.ToArray())
            {
                if (!go.activeInHierarchy) return;
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null && !m.destroyed) Wake(m);
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (go.activeInHierarchy && t.gameObject.activeSelf) Activate(t.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.comps.ToArray()) if (c is MonoBehaviour) Stop((MonoBehaviour)c);
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf) Deactivate(t.gameObject);
        }

        static void Stop(MonoBehaviour m)
        {
            m.StopAllCoroutines();
            if (m.on) SetOn(m, false);
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            Component c = o as Component;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Component k in go.comps.ToArray()) Kill(k);
                foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
                go.transform.Link(null);
                roots.Remove(go);
                go.transform.destroyed = true;
            }
            else if (c is MonoBehaviour)
            {
                Stop((MonoBehaviour)c);
                if (((MonoBehaviour)c).awoken) Call(c, "OnDestroy", null);
            }
            if (c is Transform) return;
            if (c != null) c.go.comps.Remove(c);
            o.destroyed = true;
        }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.now; } }
        /// <summary>
        /// Set straight from the value passed to Step, with no cap like Unity's
        /// Time.maximumDeltaTime.
        /// </summary>
        public static float deltaTime { get; internal set; }
    }
}
