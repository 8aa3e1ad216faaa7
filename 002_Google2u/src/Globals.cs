/*
 * Holds game-wide settings as mutable static fields that any script can read or change at run
 * time. Wander reads its speed, jump and turn values from here.
 */
using UnityEngine;

public class Globals
{
    public static string version = "1.0.1";

    public static bool festivalMode;
    public static bool shipping = true;
    public static bool debugMode;

    public static bool recordMode;
    public static bool disableCursor;
    public static bool disableGameUI;
    public static bool disableBoundsCamTracking;

    /// <summary>
    /// The value is only stored here; its unit depends on whatever code reads it.
    /// </summary>
    public static float idleTimeBeforeReset = 120;

    public static bool showFallstateMarkers;

    //alien local npc stuff
    public static float wanderSpeed = 1.2f;
    public static float chaseSpeed = 1.8f;
    /// <summary>
    /// Wander divides this by 1.5 and by its mod, then applies the result as an upward force.
    /// </summary>
    public static float jumpHeight = 110;
    public static float chaseDist = 8f;
    /// <summary>
    /// Seconds between Wander's direction changes, used as its InvokeRepeating interval.
    /// </summary>
    public static float turnFrequency = 2f;
    /// <summary>
    /// The Fall layer (10): creatures on it are falling or dead, and no longer chase or wander.
    /// </summary>
    public static int deadLayer = 10;

    /// <summary>
    /// These are only stored here; their meaning depends on the code that reads them.
    /// </summary>
    public static float holeScaleFactor = 0.5f;
    public static float holeScaleTime = 0.5f;

    public static int holeUILayer = 23;

    public static int debugCamIndex;
    public static bool debugShowCameraCollision;

    public static bool debugShowCollision;
    public static bool debugShowTriggers;

    public static bool useDepthOfField = true;
    public static bool enableShadows = true;
}
