/*
 * Turns mouse input on the neighborhood's 2D collider into camera drags and building clicks. A
 * press off the HUD during the neighborhood state records start positions; dragging moves the
 * camera through NeighborhoodCamera so the pressed point stays under the cursor. A release within
 * 25 screen pixels of the press counts as a click on the building under the press point. Houses
 * and buildings are looked up from child components on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace NeighborhoodScene {
public class Neighborhood : MonoBehaviour {
    public bool mouseDown = false;
    private Vector2 initialWorldPosition;
    private Vector2 finalWorldPosition;
    private Vector2 initialScreenPosition;
    private Camera camera;
    private NeighborhoodCamera cameraScript;
    private Bounds bounds;

    /// <summary>
    /// Screen-pixel distance separating a click from a drag, independent of zoom.
    /// </summary>
    private readonly int MINIMUM_DRAGGING_THRESHOLD_PX = 25;

    public House[] Houses {
        get { return GetComponentsInChildren<House>(); }
    }

    void Start() {
        camera = Camera.main;
        cameraScript = (camera.GetComponent<NeighborhoodCamera>());
        bounds = GetComponent<BoxCollider2D>().bounds;
    }

    void OnMouseDown() {
        if((!Utils.IsPointerOverUIObject(Hud.Instance.GetComponent<Canvas>()) &&
           Persistence.GameData.gameState == Persistence.State.NEIGHBORHOOD))
        {
            initialScreenPosition = Input.mousePosition;
            initialWorldPosition = camera.ScreenToWorldPoint(initialScreenPosition);
            mouseDown = true;
        }
    }

    void OnMouseDrag() {
        if(mouseDown) {
            finalWorldPosition = camera.ScreenToWorldPoint(Input.mousePosition);
            // ScreenToWorldPoint uses the camera's current position, so moving by this difference
            // keeps the grabbed point under the cursor: pressed at world (2,0), cursor now at
            // (1,0), camera moves +1 in x.
            Vector2 diff = initialWorldPosition - finalWorldPosition;
            Vector2 newCamPosition = (Vector2)camera.transform.position + diff;
            cameraScript.MoveToPosition(newCamPosition);            
        }
    }

    void OnMouseUp() {
        if(mouseDown && !EventSystem.current.IsPointerOverGameObject() && 
           Persistence.GameData.gameState == Persistence.State.NEIGHBORHOOD) 
        {
            if((initialScreenPosition - (Vector2)Input.mousePosition).magnitude < MINIMUM_DRAGGING_THRESHOLD_PX) {
                // Uses the press position, not the release position.
                IBuilding building = GetBuildingInPosition(initialWorldPosition);
                if(building != null) {
                    SoundManager.Instance.PlayFx("click");
                    building.Click();
                }
            }
        }
        // Cleared on every release so a later drag without a valid press does nothing.
        mouseDown = false;
    }

    public IBuilding GetBuildingInPosition(Vector2 pos) {
        // Returns the first child whose bounds contain the point in x and y, or null if none.
        IBuilding[] buildings = GetComponentsInChildren<IBuilding>();
        foreach(IBuilding b in buildings) {
            if(Utils.Contains2D(b.GetBounds(), pos)) {
                return b;
            }
        }
        return null;
    }

    public List<House> GetAvailableHouses() {
        return new List<House>(Houses).FindAll(h => h.available);
    }

}
}
