/*
 * In Start, begins an endless iTween animation that adds xAmt, yAmt and zAmt to the scale, then
 * ping-pongs back with sine easing.
 */
using UnityEngine;

public class AnimScaleLoop : MonoBehaviour {
	public float xAmt;	
	public float yAmt;	
	public float zAmt;
	public float time;
	public float delay;
	// Use this for initialization
	void Start () {
		StartAnim();
	}
	void StartAnim(){
		iTween.ScaleAdd(gameObject, iTween.Hash("speed", time, "y", yAmt, "x", xAmt, "z", zAmt, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine));
	}

}
