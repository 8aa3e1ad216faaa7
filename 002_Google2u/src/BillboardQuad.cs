/*
 * Turns this object toward the main camera each time it renders, in edit mode too, then adds a
 * fixed local rotation offset.
 */
using UnityEngine;
[ExecuteInEditMode]
public class BillboardQuad : MonoBehaviour
{
    public enum Type { Free, LockX }

    public Type billboardType = Type.Free;
    public Vector3 offsetRotation;


    void Start()
    {
    }

    void OnRenderObject()
    {
        if(RM.mainCamera != null)
        UpdateLookAt(RM.mainCamera.transform.position);
    }

    void UpdateLookAt(Vector3 targetPosition)
    {
        if (billboardType == Type.Free)
        {
            transform.LookAt(targetPosition);
            transform.Rotate(offsetRotation);
        }
        else if(billboardType == Type.LockX)
        {
            // Moving the target to this object's own height keeps LookAt from tilting, so the quad
            // turns only about the vertical axis.
            targetPosition.y = transform.position.y;
            transform.LookAt(targetPosition);
            transform.Rotate(offsetRotation);
        }
    }
}
