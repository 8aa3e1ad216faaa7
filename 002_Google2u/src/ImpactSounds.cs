/*
 * Plays impact sounds for a rigidbody from two triggers: collisions, and a sudden drop in spin
 * seen in FixedUpdate. Each trigger has its own cooldown, counted down in Update. Both call Fire,
 * which turns a squared speed into a volume, picks a ground-specific sound and pans it by screen
 * position.
 */
using UnityEngine;

public class ImpactSounds : MonoBehaviour
{
    const float SMALL = 27f;
    const float MEDIUM = 40f;
    const float LARGE = 95f;
    const float HUGE = 150f;

    public enum GroundType
    {
        Grass,
        Dirt,
        Cement,
        Generic
    }
	public bool ignoreNormalImpactSounds;
    float lastAngVel = 0f;
    float coolTimer = 1f;
    float coolMax = 0.35f;

    /// <summary>
    /// Both timers start at 1, so nothing plays during the first second; after each sound, its
    /// trigger waits 0.35 s.
    /// </summary>
    float collisionTimer = 1f;
    float collisionMax = 0.35f;

    int lastLayer;
	public string customSound = string.Empty;

    float threshold = 2.5f;
    
    void Update()
    {
        UpdateTimers();
    }

    void FixedUpdate()
    {
        float angVel = GetComponent<Rigidbody>().angularVelocity.sqrMagnitude;
        // Fires when the squared angular speed drops by more than 2.5 in one step, e.g. from 4 to
        // 1. It reuses the last collision's layer and passes 4 × 8 = 32 as the speed.
        if (CanFire() && (angVel < lastAngVel) && ((lastAngVel - angVel) > threshold))
        {
            Fire(lastLayer, lastAngVel * 8f);
            ResetTimer();
        }
        lastAngVel = angVel;
    }

    void OnCollisionEnter(Collision collision)
    {
        float velocity = collision.relativeVelocity.sqrMagnitude;

        if (CanFireCollision() && (velocity > 0f))
        {
            int layer = collision.collider.gameObject.layer;
            Fire(layer, velocity);
            lastLayer = layer;
            ResetTimerCollision();                    
        }
    }

    void Fire(int layer, float velocity = 255f)
    {
		AudioObject ao = null;
        float vol = 1.0f;
        // Squared speeds up to 27 scale the volume linearly, e.g. 13.5 gives 0.5; below world y 0,
        // each unit of depth subtracts 0.2.
        if (velocity <= SMALL)
        {
            vol = velocity / SMALL;
        }
        if (transform.position.y < 0)
        {
            vol += (transform.position.y * 0.2f);
        }

		if(!ignoreNormalImpactSounds){
	        string soundName = "Impact Generic";

			if(RM.game != null){
				// Colliders on layers 8 or 9 use the level's ground sound; other layers, or no
				// game present, keep the generic sound.
				if (layer == 8 || layer == 9)
		        {
		        	if (RM.levelSettings.groundSounds == GroundType.Dirt)
		            {
		                soundName = "Impact Dirt";
		            }
		            else if (RM.levelSettings.groundSounds == GroundType.Grass)
		            {
		                soundName = "Impact Grass";
		            }
		            else if (RM.levelSettings.groundSounds == GroundType.Cement)
		            {
		                soundName = "Impact Generic";
		            }
				}
			}
			ao = AudioController.Play(soundName, vol);
		}

		if(customSound != string.Empty)
			AudioController.Play(customSound, vol);

		if(ao != null){
		    //calculate direction
		    Vector3 screenPos = RM.mainCamera.WorldToScreenPoint(transform.position);
			float screenPosX = screenPos.x / Screen.width;
		    // Screen x from 0 to 1 maps to pan -1 to 1, so the centre is 0; only the normal sound
		    // is panned, not customSound.
		    ao.pan = ((screenPosX - 0.5f) * 2f);
	    }

    }

    void UpdateTimers()
    {
        if (coolTimer > 0)
        {
            coolTimer -= 1 * Time.deltaTime;
        }
        if(collisionTimer > 0)
        {
            collisionTimer -= 1 * Time.deltaTime;
        }
    }
    bool CanFire()
    {
        if (coolTimer <= 0)
        {
            return true;
        }
        return false;
    }
    bool CanFireCollision()
    {
        if (collisionTimer <= 0)
        {
            return true;
        }
        return false;
    }
    void ResetTimer()
    {
        coolTimer = coolMax;
    }
    void ResetTimerCollision()
    {
        collisionTimer = collisionMax;
    }
}
