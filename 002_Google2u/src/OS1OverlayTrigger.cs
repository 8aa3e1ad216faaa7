/*
 * Lets a scene object turn one overlay fully on or off through RM.os1OverlayManager, fading with
 * an EaseOutExpo coroutine run on this component when the time is positive, otherwise setting it
 * instantly.
 */
using UnityEngine;

public class OS1OverlayTrigger : MonoBehaviour {

	public OS1OverlayManager.OverlayType overlayType;
	public float setTime;
	public float clearTime;

	public bool setOnStart;

	void Start() {
		if (setOnStart) {
			SetOverlay();
		}
	}

	public void SetOverlay() {
		if (setTime > 0) {
			StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(overlayType, 1, setTime, TorvaBexEasing.EaseType.EaseOutExpo));
		} else {
			RM.os1OverlayManager.SetOverlayProperty(overlayType, 1);
		}
	}

	public void ClearOverlay() {
		if (clearTime > 0) {
			StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(overlayType, 0, clearTime, TorvaBexEasing.EaseType.EaseOutExpo));
		} else {
			RM.os1OverlayManager.SetOverlayProperty(overlayType, 0);
		}
	}
}
