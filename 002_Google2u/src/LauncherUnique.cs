/*
 * A Launcher with one preset object and a launch mode chosen in the inspector. LaunchUnique sends
 * it either to the velocity launch or to the landing-spot launch using the matching range. The two
 * bool getters feed Odin's ShowIf, so only the fields for the chosen mode appear. The gizmo draws
 * an arrow to the landing spot in position mode.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class LauncherUnique : Launcher
{
    [Header("Unique")]
    public GameObject objectToLaunch;
    public LaunchType type;
    
    [ShowIf("GetLaunchToPosition", true)]
    [Header("Position")]
    public Transform landingPosition;

    [ShowIf("GetLaunchVelocity", true)]
    [Header("Velocity")]
    public Vector2 launchForceRange = new Vector2(1.0f, 2.0f);
    
    [ShowIf("GetLaunchToPosition", true)]
    public Vector2 launchToPositionAirtime = new Vector2(2.0f, 3.0f);
    
    public enum LaunchType
    {
        LaunchByVelocity, LaunchToPosition
    }
    
    public void LaunchUnique()
    {
        if (type == LaunchType.LaunchByVelocity)
        {
            // x is the minimum and y the maximum; a y of zero or less turns off randomness.
            Launch(objectToLaunch, launchForceRange.x, launchForceRange.y);
        } 
        else if (type == LaunchType.LaunchToPosition)
        {
            // Airtime is picked between x and y, with the same rule on a y of zero or less.
            LaunchToPosition(objectToLaunch, landingPosition.position, launchToPositionAirtime.x, launchToPositionAirtime.y);
        }
    }

    bool GetLaunchVelocity()
    {
        return type == LaunchType.LaunchByVelocity;
    }
    bool GetLaunchToPosition()
    {
        return type == LaunchType.LaunchToPosition;
    }

    void OnDrawGizmos()
    {
        if (type == LaunchType.LaunchToPosition)
        {
            if (launchPoint && landingPosition)
            {
                // Drawn only when both transforms are assigned.
                Utils.DrawArrowLine(launchPoint.position, landingPosition.position, 0.25f, 20.0f);
            }
        }
    }
}
