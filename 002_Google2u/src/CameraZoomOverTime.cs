using UnityEngine;

public class CameraZoomOverTime : MonoBehaviour {

	public float time		= 5f;
	public float delay		= 1.5f;
	public float distance 	= 5f;

	// Use this for initialization
	void Start () {
		// Moves local z by distance over time seconds after delay, linearly, once at start.
		iTween.MoveAdd(this.gameObject, iTween.Hash("time",time, "islocal", true, "z", distance, "delay", delay, "easetype", iTween.EaseType.linear));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
