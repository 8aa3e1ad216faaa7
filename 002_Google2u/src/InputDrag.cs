/*
 * Lets the player grab Draggable rigidbodies under the cursor and pull them across a helper plane.
 * On a press, Update raycasts, picks the body (or a surface's separate body), multiplies its drag
 * by five and places the plane at the grab point. While the press is held, it raycasts against
 * dragPlaneMask to move targetPos. On release it notifies the Draggable and calls Clear to restore
 * the drag. FixedUpdate steers the held body toward targetPos with a clamped velocity controller,
 * or sets its position directly if the body is kinematic.
 */
using UnityEngine;

public class InputDrag : MonoBehaviour
{
    public Camera cam;
    private Rigidbody currentObj;
    private Vector3 hitPosition;
    private float origDrag;
    private Vector3 targetPos;
    public Transform dragPlane;
    public LayerMask dragPlaneMask;
    public bool onSurface;
    private AudioObject dragSound;
    private Rigidbody dragSoundSource;

    public float toVel = 30.0f,
           maxVel = 50.0f,
           maxForce = 60.0f,
           gain = 5.0f;

    void Start()
    {
        GameObject obj = Utils.CreateObjectFromResources("DragPlane", "DragPlane", transform);
        dragPlane = obj.transform;
        ShowDragPlane(false);

        // currentObj is still null here, so Clear only resets the fields and stops no sound.
        Clear();
    }

    void Update()
    {
        if (RM.bindings.playerActions.Interact.WasPressed || RM.raycast.GetLastTouchType() == HolePositionRaycast.TouchType.Down)
        {
            Ray ray = cam.ScreenPointToRay(RM.raycast.GetCursorPosition());
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 1000))
            {
                Draggable dragObj = hit.collider.GetComponent<Draggable>();
                if (dragObj != null && dragObj.enabled)
                {
                    // A new grab starts only when nothing is held, so extra presses during a drag
                    // are ignored.
                    if (currentObj == null)
                    {
                        // If trying to drag a surface
                        if (dragObj.surface)
                        {
                            onSurface = true;
                            // For a surface, the body that moves is dragObj.surfaceObj. It is
                            // activated here and deactivated again on release.
                            currentObj = dragObj.surfaceObj;
                            currentObj.gameObject.SetActive(true);


                        }
                        else
                        {
                            currentObj = dragObj.GetComponent<Rigidbody>();
                        }

                        // When dragLoop is set, the loop's volume later follows the speed of
                        // dragSoundSource in DragSoundUpdate.
                        if (dragObj.dragLoop != string.Empty)
                        {
                            dragSound = AudioController.Play(dragObj.dragLoop);
                            dragSoundSource = dragObj.dragSoundSource;
                        }

                        dragObj.OnGrab();
                        
                        hitPosition = dragObj.transform.position;
                        // The target starts at the object's own position, so there is no pull
                        // until a held-frame ray hits the drag plane.
                        targetPos = hitPosition;
                        // The drag is saved before it is multiplied, so Clear can put the original
                        // value back.
                        origDrag = currentObj.drag;

                        currentObj.drag *= 5.0f;

                        if (onSurface)
                            SetDragPlane(hit.point, dragObj.transform.rotation);
                        else
                            SetDragPlane(currentObj.position, currentObj.rotation);
                    }
                }
            }
        }
        else if ((RM.bindings.playerActions.Interact.IsPressed || RM.raycast.GetLastTouchType() == HolePositionRaycast.TouchType.Hold) && currentObj != null)
        {
            Ray ray = cam.ScreenPointToRay(RM.raycast.GetCursorPosition());
            RaycastHit hit;

            // If the ray misses the plane, targetPos keeps its last value and the body keeps
            // heading there.
            if (Physics.Raycast(ray, out hit, 1000, dragPlaneMask))
            {
                targetPos = hit.point;
            }

            if (dragSound != null)
            {
                DragSoundUpdate();
            }
        }
        else
        {
            // This branch also runs on every idle frame, when currentObj is null and Clear only
            // resets the fields.
            if (currentObj != null)
            {
                Draggable d = currentObj.GetComponent<Draggable>();
                if(d)
                    d.OnRelease();
            }

            ShowDragPlane(false);

            // This is checked before Clear, because Clear resets onSurface.
            if (onSurface && currentObj)
            {
                currentObj.gameObject.SetActive(false);
            }

            dragSoundSource = null;
            
            Clear();
        }
    }

    void DragSoundUpdate()
    {
        // Sound
        float sqrVel = dragSoundSource.velocity.sqrMagnitude;

        // Squared speed 0 to 25 (speed 0 to 5) maps to 0 to 1, and the volume eases toward that
        // value at a rate of 2·dt. For example, speed 2.5 gives 6.25, which maps to 0.25.
        dragSound.volume = Mathf.Lerp(dragSound.volume, Mathf.InverseLerp(0, 25, sqrVel), Time.deltaTime * 2);
    }

    void FixedUpdate()
    {
        if (currentObj != null)
        {
            // Calculate the velocity needed
            if (!currentObj.isKinematic)
            {
                // Example: the body is 1 m from the target and at rest. The target velocity is
                // 30·1 = 30, which is under maxVel 50. The velocity gap is 30, and 5·30 = 150 is
                // clamped to a maxForce of 60.
                Vector3 vecDiff = targetPos - currentObj.position;
                Vector3 targetVel = Vector3.ClampMagnitude(toVel * vecDiff, maxVel);
                Vector3 velDiff = targetVel - currentObj.velocity;
                Vector3 drag = Vector3.ClampMagnitude(gain * velDiff, maxForce);

                currentObj.AddForce(drag);
            }
            else
            {
                // Kinematic bodies ignore forces, so they are moved to the target directly.
                currentObj.position = targetPos;
            }
        }
    }

    void Clear()
    {
        if (currentObj != null)
        {
            // The drag must be restored before currentObj is cleared below.
            currentObj.drag = origDrag;
        }

        if (dragSound != null)
        {
            dragSound.Stop();
            dragSound = null;
        }

        targetPos = Vector3.zero;
        currentObj = null;
        hitPosition = Vector3.zero;
        origDrag = 0.0f;
        onSurface = false;
    }

    void ShowDragPlane(bool state)
    {
        dragPlane.gameObject.SetActive(state);
    }

    void SetDragPlane(Vector3 pos, Quaternion rot)
    {
        ShowDragPlane(true);
        dragPlane.position = pos;
        dragPlane.rotation = rot;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(targetPos, 0.2f);
    }
}
