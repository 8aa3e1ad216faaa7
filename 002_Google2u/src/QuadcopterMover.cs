/*
 * Moves a QuadcopterBehavior on demand. Move invokes onMoveStart, optionally teleports to
 * goalTransform first, then runs Travel with the chosen type, path, rotation and timings, waiting
 * on each step as a nested coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Sirenix.OdinInspector;

public class QuadcopterMover : MonoBehaviour
{
    public QuadcopterBehavior quadcopter;
    public QuadcopterBehavior.TravelType travelType;
    public Transform goalTransform;

    public bool teleportToDestinationOnStart;

    public bool useRotation;

    /// <summary>
    /// ShowIf refers to TypeIsAnimate by name, so path and the animation times appear only for
    /// Animate.
    /// </summary>
    [ShowIf("TypeIsAnimate", true)]

    public Spline path;

    public UnityEvent onMoveStart;

    [ShowIf("TypeIsAnimate", true)]
    public float animMoveTime = 0.66f;
    [ShowIf("TypeIsAnimate", true)]
    public float animRotateTime = 0.3f;

    public void Move()
    {
        StartCoroutine(MoveRoutine());
    }

    IEnumerator MoveRoutine()
    {
        onMoveStart.Invoke();
        if (teleportToDestinationOnStart)
        {
            // Releases after the teleport, so the following travel starts unfrozen.
            yield return quadcopter.Travel(QuadcopterBehavior.TravelType.Teleport, goalTransform, null, true);
        }
        yield return quadcopter.Travel(travelType, goalTransform, path, true, useRotation, animMoveTime, animRotateTime);
    }

    public bool TypeIsPath()
    {
        return travelType == QuadcopterBehavior.TravelType.Animate && path != null;
    }
    public bool TypeIsAnimate()
    {
        return travelType == QuadcopterBehavior.TravelType.Animate;
    }
    public bool TypeIsFly()
    {
        return travelType == QuadcopterBehavior.TravelType.Fly;
    }
    public bool TypeIsTeleport()
    {
        return travelType == QuadcopterBehavior.TravelType.Teleport;
    }
}
