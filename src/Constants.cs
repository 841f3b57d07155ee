/*
 * Holds shared game settings as mutable static fields; UNITS_PER_PIXEL is computed from
 * PIXELS_PER_UNIT once, when the type initializes.
 */
using UnityEngine;

public class Constants
{

    // Indica si estamos en modo Debug
    public static bool DEBUG = true;

    public static int PIXELS_PER_UNIT = 24;
    public static float UNITS_PER_PIXEL = 1.0f / PIXELS_PER_UNIT;

    public static float CAMERA_SIZE_DEFAULT = 5.0f;
    public static float CAMERA_SIZE_ZOOMED = 2.5f;

    public static int FPS_LIMIT = 30;

    public static string PLAYER_TAG = "Player";

}
