/*
 * Drop test driven by clicks. A plain click lifts the body dropHeight above its current spot and
 * gives it a random rotation. A Left Shift click returns it to the pose stored in Start, with its
 * velocities zeroed. OnMouseDown fires only when the object has a collider.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(RigidbodyImpactHandler))]
public class RigidbodyImpactTester : MonoBehaviour {

	private Vector3 startPosition;
	private Quaternion startRotation;

	private Rigidbody _r;

	public float dropHeight = 3f;

	void Start () {
		startPosition = transform.position;
		startRotation = transform.rotation;

		_r = GetComponent<Rigidbody> ();
	}
	
	void Update () {
		
	}

	void Drop(){
		_r.isKinematic = true;
		transform.position = transform.position + Vector3.up * dropHeight;
		transform.rotation = Random.rotation;
		_r.isKinematic = false;
	}

	void ResetPosition(){
		transform.position = startPosition;
		transform.rotation = startRotation;
		_r.velocity = Vector3.zero;
		_r.angularVelocity = Vector3.zero;
	}

	void OnMouseDown(){
		if (Input.GetKey (KeyCode.LeftShift)) {
			ResetPosition ();
		} else {
			Drop ();
		}
		
	}
}
