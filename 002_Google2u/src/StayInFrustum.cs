/*
 * At Start, computes the attached camera's frustum planes and places a large quad on each one,
 * skipping planes 2, 3 and 5.
 */
using UnityEngine;

public class StayInFrustum : MonoBehaviour
{
    Camera cam;
    Plane[] planes;

    void Start()
    {
        cam = GetComponent<Camera>();
        planes = GeometryUtility.CalculateFrustumPlanes(cam);

        for (int i = 0; i < planes.Length; i++)
        {
            if(i != 2 && i != 3 && i != 5)
            {
                GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Quad);
                obj.name = "Plane " + i;
                // A point on the plane satisfies dot(normal, p) + distance = 0, so -normal times
                // distance is the plane's point nearest the world origin.
                obj.transform.position = -planes[i].normal * planes[i].distance;
                obj.transform.rotation = transform.localRotation;
                // This replaces the rotation set just before it, turning the quad's -z side to
                // point along the plane normal.
                obj.transform.rotation = Quaternion.FromToRotation(-Vector3.forward, planes[i].normal);
                obj.transform.localScale = obj.transform.localScale * 50;
            }
        }
    }
}
