/*
 * Animates a HUD camera-swap button: SetState slides it up into view or back down, and Swap flips
 * it a half turn about y, toggling between the two orientations. Update eases the real rotation
 * and position toward the goal values every frame, so both methods only set goals.
 */
using UnityEngine;

public class HUDCameraSwapButton : MonoBehaviour {
    public GameObject button;
    public GameObject buttonBg;

    private Vector3 origRot;
    private Vector3 turnedRot;
    private Vector3 goalRot;
    private Vector3 origPos;
    private Vector3 startPos;
    private Vector3 goalPos;

    public bool available;
    public bool swapped;

    void Start () {
        RM.hudCameraSwap = this;

        origRot = button.transform.rotation.eulerAngles;
        turnedRot = origRot;
        // This adds 180 to y, so the turned angle is a half turn from the
        // starting y.
        turnedRot.y += 180;
        goalRot = origRot;

        origPos = button.transform.position;
        startPos = origPos;
        // The hidden position sits 3 units below the placed one, and the button starts there.
        startPos.y -= 3;
        goalPos = startPos;
        button.transform.position = startPos;

        SetState(available);
    }
	
	void Update () {
        button.transform.rotation = Quaternion.Slerp(button.transform.rotation, Quaternion.Euler(goalRot), 5 * Time.deltaTime);
        // A factor of 15 × delta time is 0.25 per frame at 60 fps.
        button.transform.position = Vector3.Lerp(button.transform.position, goalPos, 15 * Time.deltaTime);
    }

    public void Swap (Camera goalCam) {
        if (!swapped) {
            goalRot = turnedRot;
            AudioController.Play("Holy");
        }
        else {
            goalRot = origRot;
            // Turning back also sends the camera manager to its current camera index.
            RM.cameraManager.GoToCamera(RM.cameraManager.GetIndex());
        }

        swapped = !swapped;
    }

    public void SetState (bool state, Camera goalCam = null) {
        if (goalCam != null) {
            button.GetComponent<ButtonCameraSwap>().goalCam = goalCam;
        }

        buttonBg.SetActive(state);
        if (state) {
            // Snapping to the hidden spot first makes the button always rise from below, even if
            // it was mid-ease.
            button.transform.position = startPos;
            goalPos = origPos;
            AudioController.Play("Pop");
        } else {
            goalPos = startPos;
        }
    }
}
