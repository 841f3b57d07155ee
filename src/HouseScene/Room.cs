/*
 * Controls how a room looks as the player's view moves around the map. Rooms are linked through
 * the map's entrances, each of which joins a top room and a bottom room. Show and Hide switch a
 * room between full and dimmed. Items inside simply follow the flag, entrances are dimmed only
 * when both of their rooms are hidden, and the room's own sprites fade over ROOM_FADE_TIME seconds
 * in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HouseScene
{
    public class Room : MonoBehaviour
    {
        public enum Ambient { INTERIOR, EXTERIOR }

        public static float ROOM_FADE_TIME = 0.5f;
        static readonly float HIDDEN_ALPHA = 0.25f;

        public Ambient ambient;
        public int depth;

        bool visible = true;

        public List<Room> GetAdjacentRooms()
        {
            List<Room> rooms = new List<Room>();
            foreach (Entrance entrance in GetEntrances())
            {
                // The other room is whichever end of the entrance is not this one. A missing end
                // or one that leads back here is skipped, and several entrances to the same room
                // add it once.
                Room other = entrance.topRoom == this ? entrance.bottomRoom : entrance.topRoom;
                if (other != null && other != this && !rooms.Contains(other))
                {
                    rooms.Add(other);
                }
            }
            return rooms;
        }

        public void Show()
        {
            SetVisible(true);
        }

        public void Hide()
        {
            SetVisible(false);
        }

        void SetVisible(bool show)
        {
            if (visible == show)
            {
                return;
            }
            visible = show;

            foreach (Item item in GetComponentsInChildren<Item>(true))
            {
                if (item.GetComponent<Entrance>() == null)
                {
                    item.Visible = show;
                }
            }

            foreach (Entrance entrance in GetEntrances())
            {
                Room other = entrance.topRoom == this ? entrance.bottomRoom : entrance.topRoom;
                // Showing lights every entrance. Hiding dims an entrance only when the room on its
                // other side is already hidden or absent, so a door into a visible room stays lit.
                if (show || other == null || !other.visible)
                {
                    entrance.TransitionAlpha(show ? 1 : HIDDEN_ALPHA);
                }
            }

            List<SpriteRenderer> renderers = GetComponentsInChildren<SpriteRenderer>(true)
                .Where(r => r.GetComponentInParent<Item>() == null && r.GetComponentInParent<Entrance>() == null)
                .ToList();
            // The previous fade is stopped first so that two coroutines never pull alpha in
            // opposite directions. Coroutines cannot run on an inactive object, so an inactive
            // room skips the fade and its sprites keep their alpha.
            StopAllCoroutines();
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(FadeCoroutine(renderers, show ? 1 : HIDDEN_ALPHA));
            }
        }

        IEnumerator FadeCoroutine(List<SpriteRenderer> renderers, float alpha)
        {
            bool fading = true;
            while (fading)
            {
                fading = false;
                foreach (SpriteRenderer renderer in renderers.Where(r => r != null))
                {
                    Color color = renderer.color;
                    // Alpha moves at 1 / ROOM_FADE_TIME per second: going from 1 to 0.25 with 0.5
                    // seconds takes 0.375 seconds.
                    color.a = Mathf.MoveTowards(color.a, alpha, Time.deltaTime / ROOM_FADE_TIME);
                    renderer.color = color;
                    fading |= color.a != alpha;
                }
                yield return null;
            }
        }

        IEnumerable<Entrance> GetEntrances()
        {
            return GetComponentInParent<Map>().GetComponentsInChildren<Entrance>(true)
                .Where(e => e.topRoom == this || e.bottomRoom == this);
        }
    }
}
