/*
 * Shows a tutorial plane above the hole once every unlocker has fallen below y -3, and hides it
 * for good on the first OnLaunch. Update eases the plane's scale toward full size or zero, and its
 * position toward RM.holePos raised by height.
 */
using UnityEngine;
using System.Collections;

public class LaunchTutorial : MonoBehaviour {
	
	public Transform tutPlane;
	
	public bool isShowing;
	Vector3 startScale;
	bool hasSuccessfullyLaunched;
	
	public Transform[] unlockers;
	
	public float height;
	
	public float scaleSpeed = 3.5f;
	
	public float moveSpeed = 5;
	
	Vector3 minScale = Vector3.zero;
	
	bool isWaiting;
	
	// Use this for initialization
	void Start () {
		startScale = tutPlane.localScale;
		
		RM.levelSettings.launchTutorial = true;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 destScale = minScale;
		if(isShowing) {
			destScale = startScale;
		}
		
		tutPlane.localScale = Vector3.Lerp(tutPlane.localScale, destScale, scaleSpeed * Time.deltaTime);
		
		tutPlane.position = Vector3.Lerp(tutPlane.position, RM.holePos + new Vector3(0, height, 0), moveSpeed * Time.deltaTime);
		
		// isWaiting stays true once Show starts, so the tutorial can appear at most once.
		if(!isWaiting && UnlockersReady() && !isShowing && !hasSuccessfullyLaunched) {
			Debug.Log ("Show hole tutorial");
			StartCoroutine(Show ());
		}
	}
	
	bool UnlockersReady() {
		bool b = true;
		for(int i = 0; i < unlockers.Length; i++)
			if(unlockers[i].position.y > -3) {
				b = false;
			}
		return b;
	}
	
	IEnumerator Show() {
		isWaiting = true;
		AudioController.Play ("Fox");
		yield return new WaitForSeconds(0.4f);
		isShowing = true;
		AudioController.Play ("Pop");
	}
	
	public void OnLaunch() {
		if(!hasSuccessfullyLaunched) {
			isShowing = false;
			hasSuccessfullyLaunched = true;
			AudioController.Play ("Fox Hole", 1, 0.85f, 0);
		}
	}
	
}
