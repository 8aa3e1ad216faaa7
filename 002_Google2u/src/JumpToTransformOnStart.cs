/*
 * On Start, hides the target marker by removing its collider and disabling its renderer, then runs
 * a coroutine that moves this rigidbody from its start pose to the target's pose over jumpTime
 * seconds, keeping it kinematic during the move.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]

public class JumpToTransformOnStart : MonoBehaviour {
	
	public Transform jumpToTransform;

	public float jumpTime = 0.5f;
	
	Vector3 startPosition;
	Quaternion startRotation;
	
	bool wasKinematic;

	void Start () {
		startPosition = transform.position;
		startRotation = transform.rotation;
		
		wasKinematic = GetComponent<Rigidbody>().isKinematic;


		if(jumpToTransform.GetComponent<Collider>() != null) {
			Destroy (jumpToTransform.GetComponent<Collider>());
		}
		if(jumpToTransform.GetComponent<Renderer>() != null) {
			if(jumpToTransform.GetComponent<Renderer>().enabled) {
				jumpToTransform.GetComponent<Renderer>().enabled = false;
			}
		}


		StartCoroutine (JumpToTransform());
	}
	
	float timer;
	
	float pos;
	
	IEnumerator JumpToTransform()
	{
		GetComponent<Rigidbody>().isKinematic = true;

		timer = 0;

		while(timer < jumpTime)
		{
			// Fraction of jumpTime elapsed: with jumpTime 0.5, after 0.25 s pos is 0.5, halfway
			// along.
			pos = timer / jumpTime;

			transform.position = Vector3.Lerp(startPosition, jumpToTransform.position, pos);
			transform.rotation = Quaternion.Slerp(startRotation, jumpToTransform.rotation, pos);
			timer += 1 * Time.deltaTime;
			yield return null;
		}

		// Snaps to the exact pose because the loop exits before pos reaches 1.
		transform.position = jumpToTransform.position;
		transform.rotation = jumpToTransform.rotation;

		// Restores the kinematic flag read at Start rather than forcing it off.
		GetComponent<Rigidbody>().isKinematic = wasKinematic;

		yield return null;
	}

	void OnDrawGizmos () {
		
		if(jumpToTransform != null && Application.isPlaying == false)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawLine(transform.position, jumpToTransform.position);
		}

	}
}
