/*
 * Shrinks and removes this object once a bigger hole covers it. While a collider on the
 * "HoleTrigger" layer stays inside, the hole's scale exceeds this object's x scale, and the camera
 * is not moving, a critically damped spring eases toward 1. Its value shrinks the x and z scale
 * every frame. At an x scale of 0.2 or below, the object pops, deactivates and grows the hole by
 * 0.25.
 */
using UnityEngine;

public class SceneHole : MonoBehaviour {

	SpringFloat shrinkSpring = new SpringFloat();
	const float SHRINK_THRESHOLD = 0.2f;

	float shrinkSpeed = 4;
	float holeScaleAmount = 0.25f;

	// Use this for initialization
	void Start () {
		shrinkSpring.AngularFrequency = 7.5f;
		shrinkSpring.DampingRatio = 1;
		shrinkSpring.TargetValue = 0;
		shrinkSpring.CurrentValue = 0;

	}
	
	// Update is called once per frame
	void Update () {
		shrinkSpring.Update();
		Vector3 scale = transform.localScale;

		// Example: with the spring at 1, dt of 1/60 and shrinkSpeed 4, the scale is multiplied by
		// about 0.933 each frame. Height is then forced back to 1, so only x and z shrink.
		scale *= 1 - (shrinkSpring.CurrentValue * Time.deltaTime * shrinkSpeed);

		scale.y = 1;

		transform.localScale = scale;

		if(transform.localScale.x <= SHRINK_THRESHOLD) 
			OnCompleteShrink();
	}

	void OnCompleteShrink(){
		AudioController.Play("Pop");
		
		// Deactivating stops Update, so the pop and the hole growth happen once.
		gameObject.SetActive(false);

		RM.holeScale.ChangeScale(HoleScale.ScaleAction.up, holeScaleAmount);
	}
	void OnTriggerEnter( Collider other )
	{ 
		if (other.gameObject.layer == LayerMask.NameToLayer("HoleTrigger")) {
			Debug.Log("Hit HOle");
		}
	}

	void OnTriggerExit( Collider other )
	{ 
		if (other.gameObject.layer == LayerMask.NameToLayer("HoleTrigger")) {
			shrinkSpring.TargetValue = 0;
			Debug.Log("Hole Exit");
		}
	}

	void OnTriggerStay( Collider other )
	{ 
		if (other.gameObject.layer == LayerMask.NameToLayer("HoleTrigger")) {
			if(RM.holeScale.GetScale() > transform.localScale.x && !RM.cameraManager.GetMoving()){
				shrinkSpring.TargetValue = 1;
				Debug.Log("Hole is bigger!!");
			}else {
				shrinkSpring.TargetValue = 0;
			}
		}
	}
}
