/*
 * Attaches this object to a rigidbody at a grab point once the object has dropped below world
 * height zero. Update arms the grab, and TryGrab accepts one request and starts GrabRoutine.
 * GrabRoutine sets a one-second timer stun, then eases position and rotation onto the grab point
 * over 0.15 seconds. It then snaps exactly onto the point, joins the two bodies with a FixedJoint
 * and notifies the QuadcopterBigBoy in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaccoonCopGrabber : MonoBehaviour {
    bool canGrab;
    bool isGrabbing;
    FixedJoint _joint;

    public bool TryGrab(Rigidbody rigidbodyToGrab, Transform grabPoint) {
        // Both flags are cleared before the routine starts, so later calls return false while it
        // runs.
        if (!isGrabbing && canGrab) {
            isGrabbing = true;
            canGrab = false;
            StartCoroutine(GrabRoutine(rigidbodyToGrab, grabPoint));
            return true;
        }

        return false;
    }

    IEnumerator GrabRoutine(Rigidbody rigidbodyToGrab, Transform grabPoint) {
        GetComponent<Stunnable>()._type = Stunnable.Type.Timer;
        GetComponent<Stunnable>().stunTime = 1f;
        AudioController.Play("Frog Tongue");
        GetComponentInChildren<Animator>().Play("LookingInHole");
        float timer = 0f;
        float timeMax = 0.15f;
        transform.EasePositionTo(grabPoint.position, timeMax, TorvaBexEasing.EaseType.EaseOutBack);
        while (timer < timeMax) {
            timer += 1 * Time.deltaTime;
            transform.rotation =
                Quaternion.Slerp(transform.rotation, grabPoint.rotation, TorvaBexEasing.EaseOutExpo(0f, 1f, timer / timeMax)
            );
            yield return null;
        }

        // The final snap removes any offset left by the ease overshoot, or by a last frame that
        // ended short of timeMax, before the joint locks the pose.
        transform.position = grabPoint.position;
        transform.rotation = grabPoint.rotation;
        _joint = gameObject.AddComponent<FixedJoint>();
        _joint.connectedBody = rigidbodyToGrab;
        Debug.Log("Grabbed");
        FindObjectOfType<QuadcopterBigBoy>().OnCopGrabbed();
    }

    public bool CanGrab() {
        return canGrab;
    }

    void Update() {
        if (!canGrab && !isGrabbing) {
            if (transform.position.y < -0f) {
                canGrab = true;
            }
        }
    }
}
