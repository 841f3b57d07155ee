// Stand-in for Unity's UnityEngine (Input, KeyCode, OnMouse* events): keys and one mouse button driven by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        static Vector2 mouseWorld, pendingWorld;
        static bool down, wasDown, pendingDown;
        static Collider2D pressed;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static Vector3 mousePosition
        {
            get
            {
                Camera cam = Camera.main;
                return cam != null ? cam.WorldToScreenPoint(mouseWorld) : Camera.ToScreen(mouseWorld, Vector3.zero, 5);
            }
        }

        // host hook: the key is down during the next frame
        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        // host hook: the pointer is at this world point, pressed or not, from the next frame on
        public static void SetMouse(Vector2 world, bool isDown)
        {
            pendingWorld = world;
            pendingDown = isDown;
        }

        // host hook: press and release at a world point (two frames)
        public static void Click(Vector2 world)
        {
            SetMouse(world, true);
            Engine.Frame();
            SetMouse(world, false);
            Engine.Frame();
        }

        // host hook: press at from, move to to over twenty frames, release there
        public static void Drag(Vector2 from, Vector2 to)
        {
            SetMouse(from, true);
            Engine.Frame();
            for (int i = 1; i <= 20; i++)
            {
                SetMouse(Vector2.Lerp(from, to, i / 20f), true);
                Engine.Frame();
            }
            SetMouse(to, false);
            Engine.Frame();
        }

        internal static void BeginFrame()
        {
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
            wasDown = down;
            mouseWorld = pendingWorld;
            down = pendingDown;
        }

        internal static void SendMouseEvents()
        {
            if (down && !wasDown)
            {
                pressed = Physics2D.FrontColliderAt(mouseWorld);
                if (pressed != null) Engine.Send(pressed.gameObject, "OnMouseDown");
            }
            else if (down && pressed != null) Engine.Send(pressed.gameObject, "OnMouseDrag");
            else if (!down && wasDown && pressed != null)
            {
                Collider2D c = pressed;
                pressed = null;
                bool over = Physics2D.FrontColliderAt(mouseWorld) == c;
                Engine.Send(c.gameObject, "OnMouseUp");
                if (over) Engine.Send(c.gameObject, "OnMouseUpAsButton");
            }
        }

        internal static void EndFrame() => keys.Clear();

        internal static void Clear()
        {
            pendingKeys.Clear();
            keys.Clear();
            down = wasDown = pendingDown = false;
            mouseWorld = pendingWorld = Vector2.zero;
            pressed = null;
        }
    }
}
