/*
 * Advances RM.cameraManager to the next camera once triggerObj has stayed in this trigger for
 * minTimeInTrigger seconds; disabling the collider makes this fire only once.
 */
using UnityEngine;

public class MoveCameraOnObjectEnterTrigger : MonoBehaviour {

	public GameObject triggerObj;
	float timer = 0f;

	public float minTimeInTrigger = 2f;

	void OnTriggerEnter (Collider other) {
		if (other.gameObject == triggerObj){
			Debug.Log("Got obj");
			timer = 0f;
		}
	}

	void OnTriggerStay (Collider other) {
		if (other.gameObject == triggerObj) {
			Debug.Log("stay: " + timer);
			// Leaving the trigger does not reset the timer; only re-entering does.
			timer += 1f * Time.deltaTime;
			if (timer >= minTimeInTrigger) {
				this.OnComplete();
			}
		}
	}

	void OnComplete () {
		this.GetComponent<Collider>().enabled = false;
		RM.cameraManager.NextCamera();
	}
}
