/*
 * Enables or disables this object's colliders, and activates or deactivates its direct children,
 * from per-camera flag arrays indexed by camera number. Depending on waitForCameraMoveComplete, it
 * reacts at the start or at the end of a camera move. ForceSetAllCollision sets every instance at
 * once and can lock them. Camera updates are skipped while locked, and only a later forced call
 * with lockCollision false unlocks.
 */
using UnityEngine;

public class SetCollisionOnCameraMove : MonoBehaviour
{
    public bool debugDontHideInEditor;
    public bool waitForCameraMoveComplete;

    [HideInInspector]
    public bool includeChildColliders = true;
    public bool[] cameras;
    public bool[] camerasForSetActive;

    private bool _locked;

    void Start()
    {

        // Colliders start off, and the children follow camera 0's entry. Both arrays need an entry
        // for every camera index passed in.
        SetCollision(false, false);
        SetGameObjectActive(camerasForSetActive[0]);
    }

    void SetCollision(bool state, bool lockCollision)
    {
        _locked = lockCollision;

        Collider c = GetComponent<Collider>();
        if (c)
        {
            c.enabled = state;
        }

        if (includeChildColliders)
        {
            // GetComponentsInChildren also returns this object's own collider, so it is set again
            // here.
            Collider[] collider = GetComponentsInChildren<Collider>();
            for (int i = 0; i < collider.Length; i++)
            {
                collider[i].enabled = state;
            }
        }
    }

    void SetGameObjectActive(bool state)
    {
        // Only direct children are toggled, not deeper descendants.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(state);
        }
    }

    public void OnCameraMove(int cam)
    {
        if (waitForCameraMoveComplete && !_locked)
        {
            UpdateCollisionAndGameObjects(cam);
        }
    }

    public void OnCameraMoveStart(int cam)
    {
        if (!waitForCameraMoveComplete && !_locked)
        {
            UpdateCollisionAndGameObjects(cam);
        }
    }

    void UpdateCollisionAndGameObjects(int cam)
    {
        SetCollision(cameras[cam], false);
        SetGameObjectActive(camerasForSetActive[cam]);
    }

    public static void ForceSetAllCollision(bool state, bool lockCollision)
    {
        SetCollisionOnCameraMove[] setCCM = FindObjectsOfType<SetCollisionOnCameraMove>();
        for (int i = 0; i < setCCM.Length; ++i)
        {
            setCCM[i].SetCollision(state, lockCollision);
        }
    }
}
