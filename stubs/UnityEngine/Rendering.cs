// Stand-in for UnityEngine's sprites and renderers: sizes and bounds only, nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 24;

        public Bounds bounds => new Bounds(new Vector3(rect.width / 2 - pivot.x, rect.height / 2 - pivot.y) / pixelsPerUnit,
            new Vector3(rect.width, rect.height) / pixelsPerUnit);

        // host hook: a blank placeholder with its pivot at the bottom centre
        public static Sprite Blank(string name, float widthPx = 24, float heightPx = 24)
        {
            return new Sprite { name = name, rect = new Rect(0, 0, widthPx, heightPx), pivot = new Vector2(widthPx / 2, 0) };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder, sortingLayerID;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 s = transform.lossyScale;
                Bounds b = sprite.bounds;
                Vector3 c = Vector3.Scale(b.center, s), z = Vector3.Scale(b.size, s);
                if (flipX) c.x = -c.x;
                if (flipY) c.y = -c.y;
                return new Bounds(transform.position + c, new Vector3(System.Math.Abs(z.x), System.Math.Abs(z.y)));
            }
        }
    }

    // Gizmos draw only in an editor; here they do nothing.
    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
