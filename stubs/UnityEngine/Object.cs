// Stand-in for Unity's UnityEngine (Object): null semantics of destroyed objects, Instantiate as a deep copy, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Keeps Unity's fake-null rules with a destroyed flag. Instantiate builds a new GameObject
    /// tree, then copies component fields into it, and references that point inside the copied tree
    /// are remapped to their copies.
    /// </summary>
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public int GetInstanceID() => id;

        /// <summary>
        /// Two distinct objects that are both destroyed compare unequal here, whereas Unity treats
        /// them as equal because both count as null.
        /// </summary>
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, b) || (ReferenceEquals(b, null) ? a.destroyed : ReferenceEquals(a, null) && b.destroyed);

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public override bool Equals(object o) => (o == null || o is Object) && this == (Object)o;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0) => Engine.QueueDestroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject g in Engine.AllObjects())
                if (g.activeInHierarchy && (type.IsInstanceOfType(g) ? g : (Object)g.GetComponent(type)) is Object o) return o;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Copy(original, parent);

        static Object Copy(Object original, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An asset such as a ScriptableObject is copied shallowly, so its arrays, lists
                // and nested objects stay shared with the original, whereas Unity's copy
                // duplicates serialized data.
                Object clone = (Object)original.MemberwiseClone();
                clone.id = ++lastId;
                clone.name = original.name + "(Clone)";
                return clone;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = Shell(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            if (parent == null) root.transform.localPosition = src.transform.position;
            foreach (var (a, b) in pairs) CopyFields(a, b, map);
            if (parent != null) root.transform.Attach(parent);
            Engine.Refresh(root);
            return (Object)map[original];
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name) { tag = src.tag, active = src.active };
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localScale = src.transform.localScale;
            if (parent != null) g.transform.Attach(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                g.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.transform.children) Shell(child.gameObject, g.transform, map, pairs);
            return g;
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void CopyFields(Component a, Component b, Dictionary<object, object> map)
        {
            if (a is Behaviour ba) ((Behaviour)b).enabledSelf = ba.enabledSelf;
            // Every declared field of a copyable type is copied, including private and
            // unserialized ones. A clone therefore keeps runtime state that Unity would reset to
            // the field initialisers, because Unity copies only serialized fields.
            for (Type t = a.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (Copyable(f.FieldType)) f.SetValue(b, CopyValue(f.GetValue(a), map));
        }

        static bool Copyable(Type t) =>
            !t.IsClass || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
            || t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)
            || t.IsDefined(typeof(CompilerGeneratedAttribute), false) || Serializable(t);

        static bool Serializable(Type t) =>
            t != null && !(t.Namespace ?? "").StartsWith("System") && (t.IsDefined(typeof(SerializableAttribute), false) || Serializable(t.BaseType));

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Object) return v;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate one in d.GetInvocationList())
                {
                    object target = CopyValue(one.Target, map);
                    result = Delegate.Combine(result, target == one.Target ? one : Delegate.CreateDelegate(one.GetType(), target, one.Method));
                }
                return result;
            }
            Type t = v.GetType();
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object e in list) copy.Add(CopyValue(e, map));
                return copy;
            }
            if (!Copyable(t)) return v;
            object obj = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = obj;
            for (; t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields)) f.SetValue(obj, CopyValue(f.GetValue(v), map));
            return obj;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName; }
}
