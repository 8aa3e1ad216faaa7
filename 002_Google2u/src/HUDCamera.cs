/*
 * Registers itself as RM.hudCameraManager when it starts; the last instance to start wins.
 */
using UnityEngine;

public class HUDCamera : MonoBehaviour {

	void Start () {
		RM.hudCameraManager = this;
	}
}
