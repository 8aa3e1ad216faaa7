/*
 * Turns a hole touching this volume into a camera move. When a collider tagged hole enters or
 * stays and every gate passes, it may swap in an override teleport hole, then runs buttonToCam and
 * raises triggerEnterEvent. The gates are: the last camera button must be listed in
 * triggerableFromCameras, the camera must be still, the hole's scale must be above 0.1, hole
 * movement must be enabled, and the hole must not be hidden. With onlyOnce, the first firing
 * latches and all later contacts are ignored.
 */
using UnityEngine.Events;
using UnityEngine;

public class HoleTriggerCamera : MonoBehaviour
{
    public ButtonToCam buttonToCam;
    /// <summary>
    /// These are compared by reference with the camera manager's last ButtonToCam; an empty array
    /// means the volume never fires.
    /// </summary>
    public ButtonToCam[] triggerableFromCameras;

    public TeleportHole overrideTeleportHole;
    
    public UnityEvent triggerEnterEvent;

    const string holeTag = "hole";

    public bool onlyOnce;
    bool used;

    void Start()
    {
        //hide this gameobject if there is a mesh renderer attached to it
        //lets us edit this object as we build the world
        MeshRenderer mr = GetComponent<MeshRenderer>();
        if (mr)
        {
            mr.enabled = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (onlyOnce && used)
        {
            return;
        }

        if (CheckTag(other) &&
            CheckCameras() &&
            !RM.cameraManager.GetMoving() &&
            RM.holeScale.GetScale() > 0.1f &&
            !RM.holeMovement.GetDisableMovement() &&
            !RM.holeScale.GetIsHidden())
        {
            if(overrideTeleportHole != null)
            {
                buttonToCam.SetTeleportHole(overrideTeleportHole);
            }
            buttonToCam.Do();
            triggerEnterEvent.Invoke();

            if (onlyOnce)
            {
                used = true;
            }
        }
    }
    /// <summary>
    /// Repeats the enter checks, so a hole that is already inside can still fire once the gates
    /// open. Without onlyOnce, it fires on every physics step while all gates hold.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (onlyOnce && used)
        {
            return;
        }

        if (CheckTag(other) &&
            CheckCameras() &&
            !RM.cameraManager.GetMoving() &&
            RM.holeScale.GetScale() > 0.1f &&
            !RM.holeMovement.GetDisableMovement() &&
            !RM.holeScale.GetIsHidden())
        {
            if (overrideTeleportHole != null)
            {
                buttonToCam.SetTeleportHole(overrideTeleportHole);
            }
            buttonToCam.Do();
            triggerEnterEvent.Invoke();

            if (onlyOnce)
            {
                used = true;
            }
        }
    }

    bool CheckTag(Collider other)
    {
        return other.CompareTag(holeTag);
    }
    bool CheckCameras()
    {
        for(int i = 0; i < triggerableFromCameras.Length; i++)
        {
            if (RM.cameraManager.GetLastBTC () == triggerableFromCameras[i])
            {
                return true;
            }
        }

        return false;
    }

    private void OnDrawGizmosSelected()
    {

    }
}
