/*
 * A spot in a room that can hold items, described by its type, orientation, ambient and flags.
 * Empty detaches and destroys each direct child carrying an Item, then marks the spot available.
 */
using UnityEngine;

namespace HouseScene
{
    public class PlaceHolder : MonoBehaviour
    {
        public enum Type { FLOOR, WALL, DOOR }
        public enum Orientation { NONE, NORTH, SOUTH, EAST, WEST }

        public Type type;
        public Orientation orientation;
        public Room.Ambient ambient;
        public Room room;
        public bool isAvailable = true;
        public bool isContainer;
        public bool isSafeBox;
        public string predefinedContent;
        public int tileHeightPixels;

        public void Empty()
        {
            // The loop walks backwards because detaching a child shifts the indices after it.
            // Detaching also takes the child out of the hierarchy at once, since Destroy takes
            // effect only later.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform child = transform.GetChild(i);
                if (child.GetComponent<Item>() != null)
                {
                    child.SetParent(null);
                    Destroy(child.gameObject);
                }
            }
            isAvailable = true;
        }
    }
}
