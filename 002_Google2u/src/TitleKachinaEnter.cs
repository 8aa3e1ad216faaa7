/*
 * Slides the object along x to moveX with iTween after timeBeforeSlideIn, slides it back to its
 * starting x timeBeforeReset later, then repeats after waiting ten times timeBeforeReset.
 */
using UnityEngine;

public class TitleKachinaEnter : MonoBehaviour {
	
	float startX;
	
	public float moveX = 6;
	public float time = 4;
	public float timeBeforeSlideIn = 8;
	public float timeBeforeReset = 4;

	void Awake()
	{
		startX = transform.position.x;
	}
	
	// Use this for initialization
	void Start () {
		Invoke ("SlideIn", timeBeforeSlideIn);
	}
	
	void SlideIn()
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("time", time, "easetype", iTween.EaseType.easeOutCubic, "x", moveX));
		Invoke ("SlideOut", timeBeforeReset);
	}
	
	void SlideOut()
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("time", time, "easetype", "easeOutCubic", "x", startX));
		Invoke ("SlideIn", timeBeforeReset * 10);
	}
}
