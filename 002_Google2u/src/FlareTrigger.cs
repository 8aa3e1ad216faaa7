/*
 * Builds up time while OnFlareHit is received each frame and calls OnFlared once the total reaches
 * triggerTime. LateUpdate lets the timer run down in any frame where no hit changed it since the
 * last frame.
 */
using UnityEngine;

public class FlareTrigger : MonoBehaviour {

	float triggerTimer;
	float lastTriggerTimer;
	public float triggerTime = 1;
	bool flared = false;
	
	void Start () {
	
	}
	
	void LateUpdate () {
		
		
			if (triggerTimer == lastTriggerTimer)
			{
			triggerTimer -= 1 * Time.deltaTime;
			}
			
			lastTriggerTimer = triggerTimer;
			
			triggerTimer = Mathf.Max(0, triggerTimer);
		
	
	}
	
	void OnFlared()
	{
		Debug.Log("Flared!");
		flared = true;
	}
	
	void OnFlareHit()
	{
		if (!flared)
		{
		triggerTimer += 1 * Time.deltaTime;
		
		if (triggerTimer >= triggerTime)
		{
			OnFlared();
		}
	}
	}
}
