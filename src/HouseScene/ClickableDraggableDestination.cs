/*
 * Turns clicks and drags on a map-sized collider into player movement and camera panning during a
 * heist. A press records where it started. A drag past 20 pixels pans the camera and marks the
 * gesture as a drag. A release that was not a drag asks the current map for a path to the clicked
 * tile and shows a short-lived click effect there. Input is ignored in every game state except
 * HEIST.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using System.Collections;
using System.Collections.Generic;

namespace HouseScene
{
    public class ClickableDraggableDestination : MonoBehaviour
    {
        /// <summary>
        /// Becomes true once the pointer has moved past the threshold since the press. OnMouseUp
        /// reads it to tell a click from a drag, then clears it.
        /// </summary>
        public bool dragging;

        private readonly int MINIMUM_DRAGGING_THRESHOLD_PX = 20;

        private Vector2 initialWorldPosition;
        private Vector2 finalWorldPosition;
        private Vector2 initialScreenPosition;
        private Vector2 screenOffset;
        private Camera camera;
        private PlayerCamera cameraScript;
        private Bounds bounds;

        // Clickable effect
        private GameObject clickEffectPrefab;

        void Start()
        {
            clickEffectPrefab = Resources.Load<GameObject>("Prefabs/Others/ClickableEffect");
            camera = Camera.main;
            cameraScript = camera.GetComponent<PlayerCamera>();

            // Adjust collider size according to the map
            Map map = transform.parent.GetComponent<Map>();
            if (map != null)
            {
                BoxCollider2D collider = GetComponent<BoxCollider2D>();
                // The offset is taken relative to the map's own position, so the collider covers
                // the map's bounds instead of keeping its authored size.
                collider.offset = map.bounds.center - map.transform.position;
                collider.size = map.bounds.size;
            }
        }

        void OnMouseDown()
        {
            if (Persistence.GameData.gameState == Persistence.State.HEIST)
            {
                initialScreenPosition = Input.mousePosition;
                initialWorldPosition = camera.ScreenToWorldPoint(initialScreenPosition);
                dragging = false;
            }
        }

        void OnMouseDrag()
        {
            if (Persistence.GameData.gameState == Persistence.State.HEIST)
            {
                // This is measured in screen pixels from the press. For example, a 12-pixel wobble
                // stays a click, while a 25-pixel move starts panning.
                screenOffset = ((Vector2)Input.mousePosition - initialScreenPosition);
                if (screenOffset.magnitude > MINIMUM_DRAGGING_THRESHOLD_PX)
                {
                    dragging = true;

                    finalWorldPosition = camera.ScreenToWorldPoint(Input.mousePosition);
                    // The camera shifts by the world-space gap between the press point and the
                    // current pointer. The current point is computed through the camera's present
                    // position.
                    Vector2 diff = initialWorldPosition - finalWorldPosition;
                    Vector3 pos = camera.transform.position + new Vector3(diff.x, diff.y, 0.0f);
                    cameraScript.MoveToPosition(pos);
                    cameraScript.StopPanning();
                }
            }
        }

        void OnMouseUp()
        {
            // Releases over the HUD canvas are skipped, so pressing a HUD button does not also
            // send the player walking.
            if (Persistence.GameData.gameState == Persistence.State.HEIST && !Utils.IsPointerOverUIObject(Hud.Instance.GetComponent<Canvas>()))
            {
                Vector2 screenDistance = (initialScreenPosition - (Vector2)Input.mousePosition);

                if (!dragging)
                {
                    Vector2 clickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                    // Snapping to the tile centre lines up the path target and the effect position
                    // with the grid.
                    Vector2 pos = Utils.WorldToTileCenter(clickPosition);

                    Vector2[] path = (House.Instance.currentMap.FindPath(Player.Instance.transform.position, pos));
                    // An empty path means the tile cannot be reached, so the player is stopped
                    // instead.
                    if (path.Length == 0)
                    {
                        Debug.Log("No path found");

                        Player.Instance.Stop();
                    }
                    else
                    {
                        Player.Instance.MoveTo(new List<Vector2>(path));
                    }
                    SoundManager.Instance.PlayFx("Click");
                    GameObject effect = Instantiate(clickEffectPrefab);
                    effect.transform.position = pos;

                    StartCoroutine(RemoveEffect(effect));
                }
            }
            // This is cleared even when the state check fails, so no drag flag outlives the
            // release.
            dragging = false;
        }

        /// <summary>
        /// Destroys the click effect half a second after it was spawned.
        /// </summary>
        IEnumerator RemoveEffect(GameObject click)
        {
            yield return new WaitForSeconds(0.5f);
            Destroy(click);
            yield return null;
        }
    }
}
