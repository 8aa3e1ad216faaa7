/*
 * Makes a one-time physics change once the camera index reaches activateOnCam. It wakes the
 * Rigidbody, flips kinematic flags and reassigns a layer across a hierarchy. After activationDelay
 * it destroys the listed joints. It can also toggle the colliders of two hierarchies that were set
 * at start to ignore each other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetPhysicsOnCameraMove : MonoBehaviour
{
    public int activateOnCam;
    public Joint[] destroyJoints;
    public Rigidbody[] makeKinematic, makeNotKinematic;

    public GameObject setLayer;
    public int setLayerIndex;

    public GameObject[] ignoreCollisionsOnStart;
    public bool respectCollisionsOnCam;
    public float activationDelay;

    private bool activated;


    // Start is called before the first frame update
    void Start()
    {
        // At least two entries are needed, and only the first two are used.
        if (ignoreCollisionsOnStart != null && ignoreCollisionsOnStart.Length >= 2)
        {
            IgnoreCollisions();
        }
    }

    void IgnoreCollisions()
    {
        Transform ignoreColliderOne = ignoreCollisionsOnStart[0].transform;
        Transform ignoreColliderTwo = ignoreCollisionsOnStart[1].transform;

        Collider[] colliders = ignoreColliderOne.GetComponentsInChildren<Collider>();
        Collider[] colliders2 = ignoreColliderTwo.GetComponentsInChildren<Collider>();

        foreach (Collider c in colliders)
        {
            foreach (Collider c2 in colliders2)
            {
                // Every pair across the two hierarchies is ignored. For example, 3 and 4 colliders
                // give 12 pairs.
                Physics.IgnoreCollision(c, c2);
            }
        }
    }

    IEnumerator ResetCollisions()
    {
        // The delay matches DestroyJoints, so the collider toggle happens at the same moment the
        // joints go.
        yield return new WaitForSeconds(activationDelay);

        Transform ignoreColliderOne = ignoreCollisionsOnStart[0].transform;
        Transform ignoreColliderTwo = ignoreCollisionsOnStart[1].transform;

        Collider[] colliders = ignoreColliderOne.GetComponentsInChildren<Collider>();
        Collider[] colliders2 = ignoreColliderTwo.GetComponentsInChildren<Collider>();

        foreach (Collider c in colliders)
        {
            c.enabled = false;
        }
        foreach (Collider c in colliders2)
        {
            c.enabled = false;
        }

        // The colliders stay off for 0.05 s before they are all enabled again.
        yield return new WaitForSeconds(0.05f);

        foreach (Collider c in colliders)
        {
            c.enabled = true;
        }
        foreach (Collider c in colliders2)
        {
            c.enabled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // >= means it still fires if the camera skips past activateOnCam. The activated flag keeps
        // it to one run.
        if (!activated && RM.cameraManager.GetIndex() >= activateOnCam)
        {
            GetComponent<Rigidbody>().WakeUp();
            StartCoroutine(DestroyJoints());

            // The kinematic flags change at once, while the joints only go after activationDelay,
            // so for that span both are in effect.
            SetKinematic();
            if (setLayer != null)
            {
                setLayer.layer = setLayerIndex;

                // The result includes setLayer itself but skips inactive descendants, which keep
                // their old layer.
                foreach (Transform t in setLayer.transform.GetComponentsInChildren<Transform>())
                {
                    t.gameObject.layer = setLayerIndex;
                }
            }

            if (respectCollisionsOnCam)
            {
                StartCoroutine(ResetCollisions());
            }

            activated = true;
        }
    }

    IEnumerator DestroyJoints()
    {
        yield return new WaitForSeconds(activationDelay);

        foreach (var c in destroyJoints)
        {
            Debug.Log("Destroying: " + c.name);
            // This removes only the Joint component, not its GameObject.
            Destroy(c);
        }
    }

    void SetKinematic()
    {
        foreach (var c in makeKinematic)
        {
            c.isKinematic = true;
        }

        foreach (var c in makeNotKinematic)
        {
            c.isKinematic = false;
        }
    }
}
