// Stand-in for UnityEngine.UI.Extensions' HorizontalScrollSnap: a list of pages (its children) with a current page.

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        int page;

        public int CurrentPage => page = Mathf.Clamp(page, 0, Mathf.Max(transform.childCount - 1, 0));

        /// <summary>
        /// Jumps to the clamped page at once, while the real control scrolls there over time.
        /// </summary>
        public void GoToScreen(int index) { page = index; page = CurrentPage; }

        public void AddChild(GameObject child)
        {
            child.transform.SetParent(transform, false);
        }

        public void RemoveChild(int index, out GameObject child)
        {
            child = null;
            if (index < 0 || index >= transform.childCount) return;
            child = transform.GetChild(index).gameObject;
            child.transform.SetParent(null);
            if (index < page) page--;
            page = CurrentPage;
        }

        public void RemoveAllChildren(out GameObject[] children)
        {
            children = new GameObject[transform.childCount];
            for (int i = 0; i < children.Length; i++) children[i] = transform.GetChild(i).gameObject;
            foreach (GameObject c in children) c.transform.SetParent(null);
            page = 0;
        }
    }
}
