/*
 * Finds four-way paths on a grid whose axes are Utils.RIGHT and UP. Positions are converted to
 * tile coordinates relative to the origin transform, searched breadth-first over tiles that are in
 * the set and not obstacles, and returned as world tile centres. The tile set is fixed at
 * construction; obstacles can be added and removed later.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HouseScene
{
    public class PathFinder
    {
        static readonly float EPSILON = 0.001f;
        static readonly (int, int)[] NEIGHBOURS = { (1, 0), (-1, 0), (0, 1), (0, -1) };

        readonly Transform origin;
        readonly HashSet<(int, int)> tiles;
        readonly HashSet<(int, int)> obstacles = new HashSet<(int, int)>();

        public PathFinder(Transform origin, IEnumerable<(int, int)> tiles)
        {
            this.origin = origin;
            this.tiles = new HashSet<(int, int)>(tiles);
        }

        public static (int, int) TileAt(Vector2 localPoint)
        {
            Vector2 right = Utils.RIGHT, up = Utils.UP;
            // This solves localPoint = a * RIGHT + b * UP by Cramer's rule, which needs RIGHT and
            // UP not to be parallel so det is non-zero. For example, the point 1.5 * RIGHT + 2.25
            // * UP floors to tile (1, 2).
            float det = right.x * up.y - right.y * up.x;
            float alongRight = (localPoint.x * up.y - localPoint.y * up.x) / det;
            float alongUp = (right.x * localPoint.y - right.y * localPoint.x) / det;
            // EPSILON lifts a value such as 2.9995, left by rounding on a tile edge, up to 3, so
            // the point lands in the tile beginning there.
            return (Mathf.FloorToInt(alongRight + EPSILON), Mathf.FloorToInt(alongUp + EPSILON));
        }

        public static Vector2 CenterOf((int, int) tile)
        {
            // The inverse of TileAt in local coordinates: the tile's corner plus the centre
            // offset. Center adds the origin to give a world point.
            return tile.Item1 * Utils.RIGHT + tile.Item2 * Utils.UP + BaseGame.TILE_CENTER_OFFSET;
        }

        public void AddObstacle(Vector2 position)
        {
            obstacles.Add(Tile(position));
        }

        public void RemoveObstacle(Vector2 position)
        {
            obstacles.Remove(Tile(position));
        }

        /// <summary>
        /// Returns the goal tile's centre if that tile is walkable. Otherwise it returns the centre
        /// of the walkable tile nearest to it, and if no tile is walkable, the point itself.
        /// </summary>
        public Vector2 ClosestWalkable(Vector2 point)
        {
            (int, int) goal = Tile(point);
            if (IsWalkable(goal))
            {
                return Center(goal);
            }

            Vector2 closest = point;
            float minDistance = float.MaxValue;
            foreach ((int, int) tile in tiles)
            {
                float distance = (CenterOf(tile) - CenterOf(goal)).sqrMagnitude;
                if (IsWalkable(tile) && distance < minDistance)
                {
                    minDistance = distance;
                    closest = Center(tile);
                }
            }
            return closest;
        }

        public Vector2[] FindPath(Vector2 from, Vector2 to)
        {
            (int, int) start = Tile(from), goal = Tile(to);
            List<Vector2> path = new List<Vector2>();
            // An unwalkable goal, or a goal on the start tile, gives an empty path. The start tile
            // itself need not be walkable.
            if (!IsWalkable(goal) || start == goal)
            {
                return path.ToArray();
            }

            // cameFrom doubles as the visited set, and the start maps to itself to end the walk
            // back.
            Dictionary<(int, int), (int, int)> cameFrom = new Dictionary<(int, int), (int, int)> { [start] = start };
            Queue<(int, int)> open = new Queue<(int, int)>();
            open.Enqueue(start);
            // The search stops once the goal is reached; breadth-first order gives a route with
            // the fewest steps.
            while (open.Count > 0 && !cameFrom.ContainsKey(goal))
            {
                (int, int) tile = open.Dequeue();
                foreach ((int, int) step in NEIGHBOURS)
                {
                    (int, int) next = (tile.Item1 + step.Item1, tile.Item2 + step.Item2);
                    if (IsWalkable(next) && !cameFrom.ContainsKey(next))
                    {
                        cameFrom[next] = tile;
                        open.Enqueue(next);
                    }
                }
            }

            if (cameFrom.ContainsKey(goal))
            {
                // The walk runs back from the goal, inserting each tile at the front. The start is
                // left out and the goal kept, so the route (0,0), (0,1), (0,2) gives the centres
                // of (0,1) and (0,2).
                for ((int, int) tile = goal; tile != start; tile = cameFrom[tile])
                {
                    path.Insert(0, Center(tile));
                }
            }
            // An unreachable goal returns an empty array.
            return path.ToArray();
        }

        bool IsWalkable((int, int) tile)
        {
            return tiles.Contains(tile) && !obstacles.Contains(tile);
        }

        (int, int) Tile(Vector2 position)
        {
            return TileAt(position - (Vector2)origin.position);
        }

        Vector2 Center((int, int) tile)
        {
            return (Vector2)origin.position + CenterOf(tile);
        }
    }
}
