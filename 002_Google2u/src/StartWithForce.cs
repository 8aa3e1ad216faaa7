/*
 * Gives the body a one-off push of forceDir times forceMult times 100 in Awake. The gizmo draws
 * the same direction in red, without the factor of 100.
 */
using UnityEngine;

public class StartWithForce : MonoBehaviour
{
    public Vector3 forceDir;
    public float forceMult;
    private void Awake()
    {
        GetComponent<Rigidbody>().AddForce(forceDir * forceMult * 100);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Vector3 endPoint = forceDir * forceMult;
        Gizmos.DrawRay(transform.position, endPoint);
    }
}
