/*
 * Opens a hatch and raises a character while the hole is farther than distFromHole from the
 * trailer. It closes both when the hole comes near, or for good after OnCatchFire. One spring
 * value from 0 to 1 drives both the hatch angle and the character's position between its bottom
 * and top points.
 */
using UnityEngine;

public class Trailer : MonoBehaviour {
    public Transform hatch;
    public float hatchOpenRot = 30;
    public SpringFloat rotSpring;
    public Transform character;
    public Transform characterBottomPos;
    public Transform characterTopPos;
    /// <summary>
    /// Starts true, so no squeak plays on the first frame if the trailer opens right away.
    /// </summary>
    bool _lastOpen = true;
    public float distFromHole = 2;
    bool _forceStayClosed;

    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        rotSpring.Update();
        var rot = Mathf.Lerp(0f, hatchOpenRot, rotSpring.CurrentValue);
        hatch.localRotation = Quaternion.Euler(new Vector3(rot, 0, 0));
        character.position = Vector3.Lerp(characterBottomPos.position, characterTopPos.position, rotSpring.CurrentValue);
        if (Vector3.Distance(RM.holePos, transform.position) > distFromHole && !_forceStayClosed) {
            SetOpen(true);
        }
        else {
            SetOpen(false);
        }
    }

    void SetOpen(bool isOpen) {
        if (isOpen) {
            rotSpring.TargetValue = 1f;
        }
        else {
            rotSpring.TargetValue = 0f;
        }

        // The squeak plays only when the open state flips, not on every frame that SetOpen is
        // called.
        if (_lastOpen != isOpen) {
            AudioController.Play("Squeek");
        }
        _lastOpen = isOpen;
    }

    public void OnCatchFire() {
        _forceStayClosed = true;
    }
}
