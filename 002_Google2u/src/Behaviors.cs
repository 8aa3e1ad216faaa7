using UnityEngine;

/// <summary>
/// Shared creature checks: ground contact, line of sight and the closest tagged target.
/// </summary>
public static class Behaviors
{
    /// <summary>
    /// Something lies straight below, within 0.1 past the bottom of the object's collider.
    /// </summary>
    public static bool IsGrounded(Transform t)
    {
        return Physics.Raycast(t.position, Vector3.down, Extents(t).y + 0.1f);
    }

    /// <summary>
    /// Like IsGrounded with a sphere of half the collider's smallest extent, so edges and gaps
    /// under the centre still count as ground.
    /// </summary>
    public static bool IsGroundedSphereCast(Transform t)
    {
        Vector3 e = Extents(t);
        float radius = 0.5f * Mathf.Min(e.x, Mathf.Min(e.y, e.z));
        RaycastHit hit;
        return Physics.SphereCast(t.position, radius, Vector3.down, out hit, e.y - radius + 0.1f);
    }

    /// <summary>
    /// True when nothing on the mask's layers, triggers aside, stands between from and to. An
    /// empty mask tests nothing, so it always sees.
    /// </summary>
    public static bool TestLineOfSight(Transform from, Transform to, LayerMask mask)
    {
        Vector3 diff = to.position - from.position;
        RaycastHit hit;
        if (!Physics.Raycast(from.position, diff, out hit, diff.magnitude, mask, QueryTriggerInteraction.Ignore))
        {
            return true;
        }
        return hit.collider.transform.IsChildOf(to);
    }

    /// <summary>
    /// Closest active object with the tag, leaving out the source and its children; null if none.
    /// </summary>
    public static Transform FindClosestTarget(Transform source, string tag)
    {
        return Utils.FindClosestTransformWithTag(source, tag, true);
    }

    static Vector3 Extents(Transform t)
    {
        Collider c = t.GetComponent<Collider>();
        return c != null ? c.bounds.extents : Vector3.zero;
    }
}
