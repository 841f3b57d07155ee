// Stand-in for Unity's UnityEngine (GameObject): a named, tagged holder of components in a transform tree.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, prefab, keep;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { go = this });
            Engine.objects.Add(this);
        }

        // host hook: an asset GameObject; it and what is parented under it never come to life, Instantiate gives live copies
        public static GameObject CreatePrefab(string name) => new GameObject(name) { prefab = true };

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool live => !destroyed && !transform.root.gameObject.prefab;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws; only objects
        /// active in the hierarchy are found, as in Unity.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string t)
        {
            foreach (GameObject g in Engine.AllObjects())
                if (g.tag == t && g.activeInHierarchy) return g;
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            foreach (Component c in g.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in g.transform.children)
                if (includeInactive || child.gameObject.active) Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components)
                    if (c is T x) list.Add(x);
            return list.ToArray();
        }
    }
}
