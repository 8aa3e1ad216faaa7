// Stand-in for the SuperSplines asset's SplineNode (not the asset's code): a control point of a Spline.
using UnityEngine;

public class SplineNode : MonoBehaviour
{
    public float customValue;

    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Quaternion Rotation
    {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }
}
