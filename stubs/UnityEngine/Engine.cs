// Stand-in for Unity's UnityEngine (player loop, Time): the frame tick, life-cycle calls and the end-of-frame destroy queue.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;

        // host hook: set by Application.Quit
        public static bool QuitRequested;

        // host hook: every live GameObject, active or not, in creation order
        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject g in objects.ToArray())
                if (g.live) yield return g;
        }

        // host hook: runs frames for that many seconds of game time
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / Time.deltaTime - 1e-3); n > 0; n--) Frame();
        }

        // host hook: one frame
        public static void Frame()
        {
            Time.frames++;
            Input.BeginFrame();
            StartPending();
            Physics2D.Step();
            Input.SendMouseEvents();
            CallAll("Update");
            Coroutines.Step();
            CallAll("LateUpdate");
            foreach (var d in destroyQueue.FindAll(d => d.time <= Time.time + 1e-4f))
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            if (SceneManager.LoadPending()) StartPending(); // as in Unity, a loaded scene starts before the next input
            objects.RemoveAll(g => g.destroyed);
            Input.EndFrame();
        }

        static void StartPending()
        {
            while (pendingStart.Count > 0)
            {
                Behaviour[] starting = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Behaviour b in starting)
                    if (b.on && !b.started)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
            }
        }

        // host hook: destroys every live object and forgets time, input and pending work; scenes and assets stay registered
        public static void Reset()
        {
            foreach (GameObject g in AllObjects())
                if (g.transform.parent == null) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
            pendingStart.Clear();
            destroyQueue.Clear();
            Coroutines.Clear();
            Physics2D.Clear();
            Input.Clear();
            SceneManager.Clear();
            PlayerPrefs.Clear();
            EventSystem.PointerOverUI = false;
            Time.frames = 0;
            QuitRequested = false;
        }

        static void CallAll(string method)
        {
            var list = new List<Behaviour>();
            foreach (GameObject g in objects.ToArray())
                foreach (Component c in g.components)
                    if (c is Behaviour b && b.on && b.started && Method(b.GetType(), method) != null) list.Add(b);
            foreach (Behaviour b in list)
                if (b.on) Call(b, method);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == name && x.GetParameters().Length <= 1) { m = x; break; }
            return methods[(type, name)] = m;
        }

        internal static void Call(Component target, string name, object arg = null)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null) return;
            try { m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal static void Send(GameObject g, string name, object arg = null)
        {
            if (g.destroyed) return;
            foreach (Component c in g.components.ToArray())
                if (c is Behaviour && !c.destroyed) Call(c, name, arg);
        }

        internal static void Refresh(GameObject g)
        {
            if (building) return;
            foreach (Component c in g.components.ToArray()) Sync(c);
            foreach (Transform t in g.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void Sync(Component c)
        {
            if (building || !(c is Behaviour b) || b.destroyed) return;
            GameObject g = b.gameObject;
            bool alive = g.activeInHierarchy && g.live;
            if (alive && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                alive = g.activeInHierarchy && g.live && !b.destroyed;
            }
            bool on = alive && b.enabledSelf;
            if (on == b.on) return;
            b.on = on;
            if (on)
            {
                Call(b, "OnEnable");
                if (!b.started) pendingStart.Add(b);
            }
            else
            {
                Call(b, "OnDisable");
                if (!alive) Coroutines.StopAll(b);
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj) destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform is silently ignored here, while Unity refuses it with an
            // error.
            if (!obj || obj is Transform) return;
            if (obj is GameObject g)
            {
                Transform[] tree = g.GetComponentsInChildren<Transform>(true);
                foreach (Transform t in tree)
                    foreach (Component c in t.gameObject.components.ToArray()) Disable(c);
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.gameObject.components.ToArray()) End(c);
                    t.gameObject.destroyed = true;
                }
                g.transform.Attach(null);
            }
            else if (obj is Component c)
            {
                Disable(c);
                End(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Disable(Component c)
        {
            if (!(c is Behaviour b) || !b.on) return;
            b.on = false;
            Call(b, "OnDisable");
        }

        static void End(Component c)
        {
            Coroutines.StopAll(c);
            if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
            c.destroyed = true;
        }
    }

    public static class Time
    {
        internal static int frames;
        /// <summary>
        /// deltaTime is fixed at 1/30 second and time counts frames, starting at 0 on frames 0 and
        /// 1. For example, frame 31 reads 1 second, while Unity measures real elapsed time.
        /// </summary>
        public static float deltaTime => 1f / 30;
        public static float time => (float)(Math.Max(frames - 1, 0) / 30.0);
        /// <summary>
        /// This follows game frames here, while Unity's value counts real seconds since startup.
        /// </summary>
        public static float realtimeSinceStartup => time;
        public static int frameCount => frames;
    }
}
