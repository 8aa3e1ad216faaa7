using UnityEngine;

public class HoleSilhouette : MonoBehaviour {

	// Update is called once per frame
  void Update () {
		// The camera's height is replaced with this object's own, so the object only turns about
		// its vertical axis to face the camera.
		Vector3 cam = RM.camera.position;
		cam.y = transform.position.y;
        transform.LookAt(cam);
  }
}
