/*
 * Reacts to a frog attaching: it plays an optional clip when the attach starts, and on unfreeze it
 * breaks the object's joint once with sound and particles, shakes the camera, fires
 * onFrogAttachEvent and can untag the object.
 */
using UnityEngine;
using UnityEngine.Events;

public class FrogTarget : MonoBehaviour {
    private Joint _joint;

    public ParticleSystem jointBreakParticles;

    public UnityEvent onFrogAttachEvent;

    public bool breakJointOnFrogAttach = true;

    public bool onlyAttachOnce = true;

    public string attachClip = string.Empty;
    public string jointBreakClip = string.Empty;

    private void Start() {
        _joint = GetComponent<Joint>();
    }

    private void Update() {
    }

    public void OnFrogStartAttach(Transform frog) {
        if (attachClip != string.Empty) {
            AudioController.Play(attachClip);
        }
    }

    public void OnFrogUnfreezeAttach(Transform frog) {
        if (breakJointOnFrogAttach) {
            if (_joint != null) {
                if (jointBreakClip != string.Empty) {
                    AudioController.Play(jointBreakClip);
                }
                if (jointBreakParticles != null) {
                    jointBreakParticles.Play();
                }
                Destroy(_joint);
                _joint = null;
                // Cleared so the joint-breaking branch runs at most once, even if the frog
                // attaches again.
                breakJointOnFrogAttach = false;
            }
        }

        RM.cameraManager.Shake();

        onFrogAttachEvent.Invoke();

        if (onlyAttachOnce) {
            // Dropping the tag means the object no longer matches tag-based lookups.
            gameObject.tag = "Untagged";
        }
    }
}
