/*
 * Draws a 1.5 x 0.8 x 3 local-space gizmo box, solid with _debugDraw and a faint wireframe
 * otherwise; the 0.4 lift, half its height, rests it on the pivot.
 */
using UnityEngine;

public class BossCementBlockTemplate : MonoBehaviour
{
    public bool _debugDraw;

    private void OnDrawGizmos()
    {

        if (_debugDraw)
        {
            Gizmos.matrix = this.transform.localToWorldMatrix;
            Gizmos.DrawCube(Vector3.up * 0.4f, new Vector3(1.5f, 0.8f, 3f));
        }
        else
        {
            Gizmos.color = new Color(0, 0, 0, 0.025f);
            Gizmos.matrix = this.transform.localToWorldMatrix;
            Gizmos.DrawWireCube(Vector3.up * 0.4f, new Vector3(1.5f, 0.8f, 3f));
        }
    }
}
