/*
 * Launches copies of the item prefab, one per call to Do, until capacity runs out. Each launch
 * spawns the item at launchPosition with a random rotation and throws it along launchPosition.up.
 * The item's collider stays off for half a second. If button and parent are set, the button gets a
 * punch-scale animation and the parent gets a backward impulse. Once remaining reaches zero, each
 * further call flattens the button to half its height.
 */
using UnityEngine;
using System.Collections;


public class ButtonLauncher : Button {

	public GameObject item;
	public int capacity;
	int remaining;
	public Transform launchPosition;
	public Vector3 forceDir;
	public float forceMult;

	public GameObject button;
	float origYScale;
	public Transform parent;

	void Awake(){
		remaining = capacity;

		origYScale = button.transform.localScale.y;
	}

	void OnDrawGizmosSelected(){
		Gizmos.color = Color.red;

		Vector3 force = launchPosition.up;

		Gizmos.DrawRay(launchPosition.position, force);
	}

	public override void Do(){
		if(remaining > 0){
			if(button != null){
				PressButton();
			}

			if(parent != null){
				parent.GetComponent<Rigidbody>().AddForce(parent.forward * -3.25f, ForceMode.Impulse);
			}

			GameObject g = Instantiate(item, launchPosition.position, Random.rotation);
			// VelocityChange ignores the item's mass, so every item leaves at forceMult units per
			// second.
			g.GetComponent<Rigidbody>().AddForce(launchPosition.up * forceMult, ForceMode.VelocityChange);
			g.GetComponent<Collider>().enabled = false;
			StartCoroutine(EnableCollider(g));
			remaining--;
		}else{
			CloseButton();
		}
	}

	IEnumerator EnableCollider(GameObject item){
		yield return new WaitForSeconds(0.5f);
		item.GetComponent<Collider>().enabled = true;
	}

	void PressButton(){
		iTween.Stop(button);
		Vector3 scale = button.transform.localScale;
		scale.y = origYScale;
		button.transform.localScale = scale;

		// The punch starts in a separate call, after the scale has been reset to its original
		// height.
		Invoke("ScaleButton", 0.001f);
	}

	void ScaleButton(){
		iTween.PunchScale(button, iTween.Hash("time", origYScale * 0.75f, "y", origYScale * -0.75f, "name", "button"));
	}

	void CloseButton(){
		iTween.Stop(button);
		Vector3 scale = button.transform.localScale;
		scale.y = origYScale * 0.5f;
		button.transform.localScale = scale;
	}
}
