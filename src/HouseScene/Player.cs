/*
 * Moves the player along a list of waypoints, drives the Walking and Interacting animator flags
 * and keeps the house's current room up to date. MoveTo asks the current map for a route to the
 * walkable tile nearest the target. Update then steps toward the first waypoint each frame, drops
 * it on arrival, and calls House.Instance.UpdateCurrentRoom whenever the tile under the player
 * changes. PlaceAt teleports the player and resets that same tile tracking.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HouseScene
{
    public class Player : MonoBehaviour
    {
        public enum SpeedType { NORMAL, SLOW }

        private static Player _instance;
        public static Player Instance => _instance;

        public GameObject targetObject;
        public ProgressBar progressBar;

        public SpeedType Speed { get; set; }

        List<Vector2> path = new List<Vector2>();
        Vector2 currentTile;
        Animator animator;
        OrientedSprite orientedSprite;

        /// <summary>
        /// SLOW uses the fixed sneak speed, while NORMAL scales the base speed by the saved
        /// multiplier. For example, a base of 3 with a multiplier of 1.5 gives 4.5 units per
        /// second.
        /// </summary>
        float WalkingSpeed => Speed == SpeedType.SLOW
            ? GameRules.PLAYER_SPEED_SNEAK
            : GameRules.PLAYER_SPEED_BASE * Persistence.GameData.speedMultiplier;

        void Awake()
        {
            // The last Player to wake becomes Instance.
            _instance = this;
            animator = GetComponent<Animator>();
            orientedSprite = GetComponent<OrientedSprite>();
        }

        void Update()
        {
            if (path.Count == 0)
            {
                return;
            }

            Vector2 next = path[0];
            Vector2 direction = next - (Vector2)transform.position;
            // A zero direction keeps the current facing.
            if (direction != Vector2.zero)
            {
                orientedSprite.SetOrientation(direction);
            }

            // MoveTowards never overshoots, so on arrival position equals next exactly and the
            // equality test below holds.
            Vector2 position = Vector2.MoveTowards(transform.position, next, WalkingSpeed * Time.deltaTime);
            transform.position = new Vector3(position.x, position.y, transform.position.z);
            if (position == next)
            {
                path.RemoveAt(0);
                if (path.Count == 0)
                {
                    animator.SetBool("Walking", false);
                }
            }

            // Comparing tile centres means UpdateCurrentRoom runs only when a tile boundary is
            // crossed, not every frame.
            Vector2 tile = Utils.WorldToTileCenter(position);
            if (tile != currentTile)
            {
                currentTile = tile;
                House.Instance.UpdateCurrentRoom();
            }
        }

        public void MoveTo(Vector2 point)
        {
            Map map = House.Instance.currentMap;
            // When the target resolves to the player's own tile, FindPath returns nothing, so
            // Walking is set false.
            MoveTo(new List<Vector2>(map.FindPath(transform.position, map.pathFinder.ClosestWalkable(point))));
        }

        public void MoveTo(List<Vector2> path)
        {
            targetObject = null;
            // Copying the list keeps the caller's list separate from the one Update consumes.
            this.path = new List<Vector2>(path);
            animator.SetBool("Walking", this.path.Count > 0);
        }

        public void Stop()
        {
            path.Clear();
            animator.SetBool("Walking", false);
        }

        public void StartInteractionAnimation(Vector2 target)
        {
            Vector2 direction = target - (Vector2)transform.position;
            if (direction != Vector2.zero)
            {
                orientedSprite.SetOrientation(direction);
            }
            animator.SetBool("Interacting", true);
        }

        public void StopInteractionAnimation()
        {
            animator.SetBool("Interacting", false);
        }

        public void MovePlayerToStart()
        {
            GameObject start = GameObject.FindGameObjectWithTag("Start");
            // This needs an object tagged Start; the player lands at the centre of its tile.
            PlaceAt((Vector2)start.transform.position + BaseGame.TILE_CENTER_OFFSET);
        }

        public void TeleportBetweenFloors(Vector3 exit)
        {
            PlaceAt(exit);
            Camera.main.GetComponent<PlayerCamera>().MoveToPosition(exit);
        }

        void PlaceAt(Vector2 position)
        {
            Stop();
            transform.position = new Vector3(position.x, position.y, transform.position.z);
            // Resetting the tracked tile here stops the next Update from seeing a change and
            // updating the room a second time.
            currentTile = Utils.WorldToTileCenter(position);
            House.Instance.UpdateCurrentRoom();
        }
    }
}
