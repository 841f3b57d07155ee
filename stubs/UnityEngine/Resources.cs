// Stand-in for Unity's UnityEngine (Resources, TextAsset, ScriptableObject): assets registered by the host, text and settings read from the data folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// A Sprite or AudioClip path that is not registered still loads, as a blank sprite or a new
    /// clip cached per type and path, whereas Unity returns null for a missing asset.
    /// </summary>
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class ResourceRequest
    {
        public bool isDone => true;
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly SortedDictionary<string, Object> registered = new SortedDictionary<string, Object>(StringComparer.Ordinal);
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // host hook: where text files and settings assets are read from
        public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        // host hook: a prefab GameObject, Sprite, AudioClip or RuntimeAnimatorController under a path
        public static void Register(string path, Object asset) => registered[path] = asset;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// The request is done at once and already holds the asset, whereas Unity's LoadAsync loads
        /// in the background.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };

        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object asset)) return Match(asset, type);
            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out asset)) return asset;
            string file = Path.Combine(DataFolder, path + ".json");
            if (!File.Exists(file)) file = File.Exists(Path.ChangeExtension(file, ".txt")) ? Path.ChangeExtension(file, ".txt") : null;
            if (type.IsAssignableFrom(typeof(TextAsset)) && file != null) asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && file != null && file.EndsWith(".json"))
            {
                asset = ScriptableObject.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            else if (type == typeof(Sprite)) asset = Sprite.Blank(Path.GetFileName(path));
            else if (type == typeof(AudioClip)) asset = new AudioClip(Path.GetFileName(path), 0.3f); // as short as a real sound effect
            else return null;
            return loaded[key] = asset;
        }

        static Object Match(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            return asset is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (var pair in registered)
                if ((pair.Key == path || pair.Key.StartsWith(path.TrimEnd('/') + "/") || path == "") && Match(pair.Value, typeof(T)) is T t) list.Add(t);
            return list.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (g.destroyed) continue;
                if (g is T x) list.Add(x);
                list.AddRange(g.GetComponents<T>());
            }
            foreach (Object o in registered.Values)
                if (o is T t && !(o is GameObject)) list.Add(t);
            return list.ToArray();
        }
    }
}
