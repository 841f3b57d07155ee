/*
 * Indexes one floor of a house by tile. On first use it scans each child room's objects tagged
 * Floor, maps every tile coordinate to its room and grows bounds around them; the result is
 * cached, so tiles added later are never seen. AsignEntrancesToRooms links each entrance to the
 * rooms on both sides, moves its triggers, gives placeholders their room, and builds the
 * PathFinder that FindPath needs, with closed doors as obstacles. UpdateRoomsVisibility shows the
 * current room and any room beyond an open or broken entrance, and hides the rest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HouseScene
{
    public class Map : MonoBehaviour
    {
        /// <summary>
        /// Only objects with this tag under a room count as floor tiles.
        /// </summary>
        static readonly string FLOOR_TAG = "Floor";

        public int floor;
        public Room currentRoom;
        public PathFinder pathFinder;

        /// <summary>
        /// Maps a tile coordinate to its room. It stays null until ScanFloorTiles, and a tile
        /// claimed by two rooms keeps the room scanned last.
        /// </summary>
        Dictionary<(int, int), Room> tiles;
        /// <summary>
        /// These bounds are relative to the map's transform.
        /// </summary>
        Bounds localBounds;

        public Bounds bounds
        {
            get
            {
                ScanFloorTiles();
                // The world box is the local box shifted by the map's current position, so moving
                // the map after the scan still gives the right bounds.
                return new Bounds(localBounds.center + transform.position, localBounds.size);
            }
        }

        public Vector2[] FindPath(Vector2 from, Vector2 to)
        {
            return pathFinder.FindPath(from, to);
        }

        public bool Contains(Vector2 position)
        {
            return Utils.Contains2D(bounds, position);
        }

        public Room GetRoomAtPosition(Vector2 position)
        {
            ScanFloorTiles();
            // TryGetValue leaves room null for a tile no room claims, such as one outside the
            // house.
            tiles.TryGetValue(PathFinder.TileAt(position - (Vector2)transform.position), out Room room);
            return room;
        }

        public void UpdateCurrentRoom()
        {
            Room room = GetRoomAtPosition(Player.Instance.transform.position);
            // A position off the map keeps the previous room instead of clearing it.
            if (room != null)
            {
                currentRoom = room;
            }
        }

        public void Show()
        {
            UpdateRoomsVisibility();
        }

        public void Hide()
        {
            foreach (Room room in GetComponentsInChildren<Room>(true))
            {
                room.Hide();
            }
        }

        public void UpdateRoomsVisibility()
        {
            List<Room> visibleRooms = new List<Room> { currentRoom };
            foreach (Entrance entrance in GetComponentsInChildren<Entrance>(true))
            {
                // Only open or broken entrances reveal the room behind them. For example, with the
                // player in the living room and the study door open, the study shows as well.
                if (entrance.State == Entrance.eState.OPEN || entrance.State == Entrance.eState.BROKEN)
                {
                    if (entrance.topRoom == currentRoom)
                    {
                        visibleRooms.Add(entrance.bottomRoom);
                    }
                    else if (entrance.bottomRoom == currentRoom)
                    {
                        visibleRooms.Add(entrance.topRoom);
                    }
                }
            }

            // Includes inactive rooms, so a hidden room can be shown again.
            Room[] rooms = GetComponentsInChildren<Room>(true);
            foreach (Room room in rooms.Where(r => !visibleRooms.Contains(r)))
            {
                room.Hide();
            }
            foreach (Room room in rooms.Where(r => visibleRooms.Contains(r)))
            {
                room.Show();
            }
        }

        /// <summary>
        /// This overload only shows rooms; it never hides any.
        /// </summary>
        public void UpdateRoomsVisibility(Room top, Room bottom)
        {
            if (top != null)
            {
                top.Show();
            }
            if (bottom != null)
            {
                bottom.Show();
            }
        }

        public void AsignEntrancesToRooms()
        {
            ScanFloorTiles();
            foreach (Entrance entrance in GetComponentsInChildren<Entrance>(true))
            {
                Vector2 center = (Vector2)entrance.transform.position + BaseGame.TILE_CENTER_OFFSET;
                // A positive x scale puts the neighbouring rooms one step along UP and against it
                // from the entrance's tile centre; a flipped scale uses RIGHT instead.
                Vector2 across = entrance.transform.localScale.x > 0 ? Utils.UP : Utils.RIGHT;
                entrance.topRoom = GetRoomAtPosition(center + across);
                entrance.bottomRoom = GetRoomAtPosition(center - across);
                // Each trigger moves onto the centre of its side's tile but keeps its own z.
                PlaceTrigger(entrance.triggerTop, center + across);
                PlaceTrigger(entrance.triggerBottom, center - across);
            }

            foreach (PlaceHolder ph in GetComponentsInChildren<PlaceHolder>(true))
            {
                // A placeholder takes the nearest Room among its ancestors, or null if it sits
                // under none.
                ph.room = ph.GetComponentInParent<Room>();
            }

            // The path finder is built from the scanned tiles. Any door neither open nor broken
            // blocks its tile.
            pathFinder = new PathFinder(transform, tiles.Keys);
            foreach (Door door in GetComponentsInChildren<Door>(true))
            {
                if (door.State != Entrance.eState.OPEN && door.State != Entrance.eState.BROKEN)
                {
                    pathFinder.AddObstacle(door.transform.position);
                }
            }
        }

        public List<GameObject> GetAllFloorTilesInside()
        {
            // Only interior rooms count here, so exterior areas such as a yard are left out.
            return GetComponentsInChildren<Room>(true)
                .Where(room => room.ambient == Room.Ambient.INTERIOR)
                .SelectMany(room => FloorTiles(room))
                .ToList();
        }

        public void DisableAllWindows()
        {
            foreach (Window window in GetComponentsInChildren<Window>(true))
            {
                // Reaches every window, inactive ones included.
                window.State = Entrance.eState.NON_INTERACTIVE;
            }
        }

        public Stairs GetStairsObject(Stairs.Direction direction)
        {
            // Returns null when no stairs face that direction.
            return GetComponentsInChildren<Stairs>(true).FirstOrDefault(s => s.direction == direction);
        }

        void ScanFloorTiles()
        {
            // Once built, the index is never rebuilt.
            if (tiles != null)
            {
                return;
            }

            tiles = new Dictionary<(int, int), Room>();
            // The first tile seeds the box at its own origin with zero size, so the default box
            // centred at zero is never part of the bounds.
            bool empty = true;
            foreach (Room room in GetComponentsInChildren<Room>(true))
            {
                foreach (GameObject tile in FloorTiles(room))
                {
                    Vector2 origin = tile.transform.position - transform.position;
                    tiles[PathFinder.TileAt(origin)] = room;
                    if (empty)
                    {
                        localBounds = new Bounds(origin, Vector3.zero);
                        empty = false;
                    }
                    // A tile spans origin to origin plus RIGHT plus UP, so the box grows by those
                    // far corners.
                    localBounds.Encapsulate(origin + Utils.RIGHT);
                    localBounds.Encapsulate(origin + Utils.UP);
                    localBounds.Encapsulate(origin + Utils.RIGHT + Utils.UP);
                }
            }
        }

        static void PlaceTrigger(GameObject trigger, Vector2 position)
        {
            // A missing trigger is skipped.
            if (trigger != null)
            {
                trigger.transform.position = new Vector3(position.x, position.y, trigger.transform.position.z);
            }
        }

        static IEnumerable<GameObject> FloorTiles(Room room)
        {
            // Searches the room itself and its children at any depth, inactive ones included.
            return room.GetComponentsInChildren<Transform>(true)
                .Where(t => t.gameObject.CompareTag(FLOOR_TAG))
                .Select(t => t.gameObject);
        }
    }
}
