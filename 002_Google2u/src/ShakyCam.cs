/*
 * Sways the object's local position around its starting point with two sine waves. x uses
 * frequency _speed times speed and amplitude dist times intensity, while y uses twice that
 * frequency at half the amplitude. Random phase offsets and a random time shift chosen in Start
 * keep separate instances out of step.
 */
using UnityEngine;

public class ShakyCam : MonoBehaviour {
	
	private float xOffset;
	private	float yOffset;
	private	float dist = 0.08f;
	private	float _speed = 0.35f;
	private	float randomTime;
	
	private	 Vector3 origPos = new Vector3();
	public float intensity = 1.0f;
	public float speed = 1.0f;
	public bool useUnscaledTime = false;
	
	// Use this for initialization
	void Start () {
		origPos = transform.localPosition;
		xOffset = Random.value * (3.1415926f / 2f);
		yOffset = Random.value * (3.1415926f / 2f);
		randomTime = Random.Range(0f, 999f);
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = transform.localPosition;
		pos.x = origPos.x + (( Mathf.Sin(((GetTime() + randomTime) * (_speed * speed)) + xOffset)) * (dist * intensity));
		transform.localPosition = pos;
		
		Vector3 pos2 = transform.localPosition;
		pos2.y = origPos.y  + (( Mathf.Sin((((GetTime() + randomTime)  * (_speed * speed)) * 2f) +yOffset)) * (dist * intensity)) / 2f;
		transform.localPosition = pos2;
	}
	
	float GetTime()
	{
		// Unscaled time keeps the sway moving while timeScale is 0.
		if (useUnscaledTime)
		{
			return Time.unscaledTime;
		}
		else
		{
			return Time.time;
		}
	}
}
