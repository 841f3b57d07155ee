// Stand-in for UnityEngine.EventSystems (pointer over UI) and UnityEngine.Tilemaps (named in a using only).
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        static EventSystem instance;
        public static EventSystem current => instance ?? (instance = new EventSystem());

        // host hook: true while the host clicks a UI element
        public static bool PointerOverUI;

        public bool IsPointerOverGameObject() => PointerOverUI;
    }
}

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Component { }
}
