/*
 * Sets the playback speed of the named Animation clip to startSpeed in Start; SetSpeed can change
 * any named clip later.
 */
using UnityEngine;

[RequireComponent (typeof (Animation))]
public class AnimSetSpeed : MonoBehaviour {

	private Animation _anim;

    public float startSpeed = 1f;
    public string animName;

	void Start () {
		_anim = GetComponent<Animation> ();
        SetSpeed(animName, startSpeed);
	}
	public void SetSpeed(string n, float s){
		_anim [n].speed = s;
	}
}
