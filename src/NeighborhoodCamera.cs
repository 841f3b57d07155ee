/*
 * Moves an orthographic camera by smoothed pans, instant moves and smoothed zooms, and can clamp
 * it inside a rectangle. PanToPosition, ZoomIn and ZoomOut only record an origin, a target and a
 * reset timer; each Update does the interpolation. Update advances any pan, then any zoom
 * (refreshing the cached view size), then clamps, then recenters cameraBounds. Start must run
 * first, since it caches the Camera component and the screen aspect.
 */
using UnityEngine;

public class NeighborhoodCamera : MonoBehaviour {

    Vector2 panDestination;
    Vector3 panOrigin;
    /// <summary>
    /// Full displacement from panOrigin to panDestination; at fraction i the camera sits at origin
    /// plus this vector scaled by SmoothStep(i).
    /// </summary>
    Vector2 panningVector;
    float panTimer = 0.0f;
    float zoomTimer = 0.0f;
    float zoomOrigin;
    float zoomFinal;
    /// <summary>
    /// Read once in Start, so later screen resizes are not reflected in the view size.
    /// </summary>
    float screenAspect;

    /// <summary>
    /// World-space rectangle the view covers; its size comes from UpdateCameraBounds and its center
    /// is set each Update.
    /// </summary>
    Bounds cameraBounds;
    public Bounds outerBounds;
    public bool limitOuterBounds;

    public float zPosition = -10f; 

    public float panTime = 1.0f;
    public float zoomTime = 1.0f;
    protected bool pan = true;

    private Camera cam;

    public void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(outerBounds.center, outerBounds.size);
    }

    public void SetOuterBounds(Bounds bounds) {
        outerBounds = bounds;
    }

    void Start() {
        transform.position = new Vector3(transform.position.x, transform.position.y, zPosition);
        screenAspect = (float)Screen.width / (float)Screen.height;
        cameraBounds = new Bounds();
        UpdateCameraBounds();
        cam = GetComponent<Camera>();
        zoomFinal = Constants.CAMERA_SIZE_DEFAULT;
    }

    private void UpdateCameraBounds() {
        // Orthographic size is half the view height, so size 5 at aspect 16/9 gives a view of
        // about 17.78 by 10 units.
        float height = Camera.main.orthographicSize;
        float width = screenAspect * height;
        cameraBounds.size = new Vector2(width * 2, height * 2);
    }

    // Update is called once per frame
    void Update() {

        if(pan) {
            // Past panTime i exceeds 1, but SmoothStep clamps, so the camera holds at the
            // destination.
            float i = panTimer / panTime;
            transform.position = panOrigin + (Vector3)panningVector * Mathf.SmoothStep(0.0f, 1.0f, i);
            panTimer += Time.deltaTime;
            // Pan ends once the x,y distance to the destination is within one pixel's worth of
            // world units.
            if((panDestination - (Vector2)transform.position).magnitude <= Constants.UNITS_PER_PIXEL * 1) {
                pan = false;
            }
        }
        // SmoothStep clamps its fraction, so once zoomTimer reaches zoomTime the size equals
        // zoomFinal and this block stops.
        if(cam.orthographicSize != zoomFinal) {
            cam.orthographicSize = Mathf.SmoothStep(zoomOrigin, zoomFinal, zoomTimer / zoomTime);
            zoomTimer += Time.deltaTime;
            UpdateCameraBounds();
        }

        // Runs after pan and zoom so the clamp overrides both.
        if(limitOuterBounds) {
            transform.position = LimitCameraInsideOuterBounds(transform.position, outerBounds, cameraBounds);
        }
        cameraBounds.center = transform.position;
    }

    public void PanToPosition(Vector2 destination) {
        pan = true;
        panTimer = 0;
        panOrigin = transform.position;
        panDestination = destination;
        panningVector = panDestination - (Vector2)panOrigin;
    }

    public void StopPanning() {
        pan = false;
    }

    /// <summary>
    /// Stopping the pan keeps Update from overwriting this position next frame.
    /// </summary>
    public void MoveToPosition(Vector2 newPosition) {
        StopPanning();
        transform.position = new Vector3(newPosition.x, newPosition.y, zPosition);
    }

    /// <summary>
    /// Axes are clamped independently, and on each axis the min edge is checked first. Example:
    /// min.x 0, max.x 10, extents.x 4, pos.x 1 gives 1 - 4 &lt; 0, so pos.x becomes 4.
    /// </summary>
    private Vector3 LimitCameraInsideOuterBounds(Vector3 pos, Bounds targetBounds, Bounds cameraBounds) {
        // Left X bound
        if(pos.x - cameraBounds.extents.x < targetBounds.min.x) {
            pos = new Vector3(targetBounds.min.x + cameraBounds.extents.x, pos.y, pos.z);
        } else
        // Right X bound
        if(pos.x + cameraBounds.extents.x > targetBounds.max.x) {
            pos = new Vector3(targetBounds.max.x - cameraBounds.extents.x, pos.y, pos.z);
        }

        // Bottom Y bound
        if(pos.y - cameraBounds.extents.y < targetBounds.min.y) {
            pos = new Vector3(pos.x, targetBounds.min.y + cameraBounds.extents.y, pos.z);
        } else
        // Top Y bound
        if(pos.y + cameraBounds.extents.y > targetBounds.max.y) {
            pos = new Vector3(pos.x, targetBounds.max.y - cameraBounds.extents.y, pos.z);
        }
        return pos;
    }

    /// <summary>
    /// Starting from the current size lets an interrupted zoom continue without a jump.
    /// </summary>
    public void ZoomIn() {
        zoomTimer = 0.0f;
        zoomOrigin = cam.orthographicSize;
        zoomFinal = Constants.CAMERA_SIZE_ZOOMED;
    }

    public void ZoomOut() {
        zoomTimer = 0.0f;
        zoomOrigin = cam.orthographicSize;
        zoomFinal = Constants.CAMERA_SIZE_DEFAULT;
    }
}
