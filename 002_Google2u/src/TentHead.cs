/*
 * Pops a head out of a tent and pulls it back in. Each frame the head lerps its local position and
 * scale toward one of two goals. Outside, the goal is its authored position and scale; inside, it
 * is the origin and zero scale. HeadLookAt is enabled only while outside. The head comes out once
 * triggerObj falls below y = -1, or toggles with the V debug key. ReleaseCrows swaps the detail
 * crows for the real crows, which are placed one per second after a three second wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TentHead : MonoBehaviour {

	public Transform head;

	Vector3 inPosition, outPosition, goalPosition, goalScale;
	[HideInInspector]
	public bool outside = false;

	Vector3 startScale;

	public Transform triggerObj;

	public HeadLookAt lookAt;

	public List<GameObject> crows;
	public List<Transform> crowPos;

	public List<GameObject> detailCrows;

	// Use this for initialization
	void Start () {
		inPosition = Vector3.zero;
		outPosition = head.localPosition;
		startScale = head.localScale;
		lookAt.enabled = false;

		StartCoroutine(SetUpCrows());
	}

	IEnumerator SetUpCrows (){
		// Waits one frame before hiding the real crows and showing the detail crows.
		yield return 0;
		foreach(GameObject crow in crows){
			crow.SetActive(false);
		}

		for(int i = 0; i < detailCrows.Count; i++){
			detailCrows[i].SetActive(true);
		}
	}

	public void ReleaseCrows(){
		StartCoroutine(DoReleaseCrows());
	}

	IEnumerator DoReleaseCrows(){
		yield return new WaitForSeconds(3.0f);
		for(int i = 0; i < crows.Count; i++){
			crows[i].SetActive(true);	
			// Crows are matched to crowPos by index, so crowPos needs at least as many entries as
			// crows.
			crows[i].transform.position = crowPos[i].position;
			crows[i].transform.rotation = crowPos[i].rotation;

			yield return new WaitForSeconds(1);
		}

		for(int i = 0; i < detailCrows.Count; i++){
			detailCrows[i].SetActive(false);
		}
	}


	// Update is called once per frame
	void Update () {
		if( DebugControls.Key(KeyCode.V) )
			outside = !outside;

		//Trigger stuff
		if(triggerObj != null){
			if(triggerObj.position.y < -1){
				outside = true;
				triggerObj = null;
			}
		}

		
		if(outside){
			goalPosition = outPosition;
			goalScale = startScale;
		}
		else{
			// Reset runs only while lookAt is still enabled, meaning on the first frame after
			// going inside, because it is switched off just below.
			if(lookAt.enabled) lookAt.Reset();
			goalPosition = inPosition;
			goalScale = Vector3.zero;
		}

		
		lookAt.enabled = outside;
		// Example: at 60 frames per second the factor is 0.1, so each frame covers a tenth of the
		// remaining gap and the goal is approached but not reached exactly.
		head.localPosition = Vector3.Lerp(head.localPosition, goalPosition, Time.deltaTime * 6);
		head.localScale = Vector3.Lerp(head.localScale, goalScale, Time.deltaTime * 6);
	}
}
