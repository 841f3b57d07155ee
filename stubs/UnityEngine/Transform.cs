// Stand-in for Unity's UnityEngine (Transform): position and scale in a parent tree, no rotation.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set => localPosition = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale);
        }

        static Vector3 Divide(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only a direct child with exactly that name matches; Unity's Find also follows
        /// slash-separated paths.
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.name == n);
        /// <summary>
        /// A root always reports index 0 here, where Unity gives its place among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            for (Transform t = p; t != null; t = t.parentTransform)
                if (t == this) return;
            Vector3 pos = position, scale = lossyScale;
            if (p == null && root.gameObject.keep) gameObject.keep = true;
            Attach(p);
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Divide(scale, p.lossyScale);
            }
            Engine.Refresh(gameObject);
        }

        internal void Attach(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }
    }
}
