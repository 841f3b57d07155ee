// Stand-in for Unity's UnityEngine (SceneManagement): scenes are builder functions the host registers, loaded at the end of a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active = "", pending;

        // host hook: LoadScene(name) runs build at the end of the frame
        public static void RegisterScene(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName)
        {
            // An unregistered name only prints to standard error, keeping any earlier pending
            // load; Unity also refuses such a load but reports it in its console.
            if (builders.ContainsKey(sceneName)) pending = sceneName;
            else Console.Error.WriteLine("Scene " + sceneName + " is not built yet");
        }

        internal static bool LoadPending()
        {
            if (pending == null) return false;
            string name = pending;
            pending = null;
            foreach (GameObject g in Engine.AllObjects())
                if (g.transform.parent == null && !g.keep) Engine.DestroyNow(g);
            active = name;
            Engine.building = true;
            try { builders[name](); }
            finally { Engine.building = false; }
            foreach (GameObject g in Engine.AllObjects())
                foreach (Component c in g.components.ToArray()) Engine.Sync(c);
            return true;
        }

        internal static void Clear()
        {
            active = "";
            pending = null;
        }
    }
}
