/*
 * Makes a cloud bob on a sine wave, capture falling objects that enter its trigger, and tint
 * toward a saturated color as it fills. Once contentsBeforeRain objects are held, or on a debug
 * key or a camera cue, Strike shakes the cloud, plays rain, thunder and lightning, and drops one
 * puddle per captured object onto the ground below. Update decays the shake, and rain and
 * lightning last until the amplitude settles back.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;


public class Raincloud : MonoBehaviour
{
	public float amplitudeY = 0.25f;
	public float omegaY = 1;

	public bool playMusicOnStrike;
	private float shakeOmega = 70;
	private float shakeAmplitude = 0.5f;
	public int contentsBeforeRain = 2;

	float index, originalY;
	Transform cloudTransform;
	float currentOmega, currentAmplitude;

	public ParticleSystem waterParticles;
	public Transform lightning;
	bool raining;

	public WaterBlast waterBlast;
	List<GameObject> contents;

	public LayerMask groundMask;
	public GameObject puddle;
    float offset = 3;

	public Color saturatedColor;
	Color startColor;

	public int goAwayOnCamera;
	bool goneAway;

	void Awake()
	{
		contents = new List<GameObject>();
		cloudTransform = this.transform.GetChild(0);
		startColor = cloudTransform.GetComponent<Renderer>().sharedMaterial.color;
		originalY = transform.position.y;
		currentOmega = omegaY;
		currentAmplitude = amplitudeY;

		lightning.gameObject.SetActive(false);
	}

	void Update ()
	{
		if(DebugControls.Key(KeyCode.S))
		{
			Strike();
		}

		// Fill fraction drives the tint: with contentsBeforeRain 2, one captured object gives a
		// color halfway between start and saturated.
		cloudTransform.GetComponent<Renderer>().material.color = Color.Lerp(startColor, saturatedColor, (float)contents.Count / (float)contentsBeforeRain);

		index += Time.deltaTime;

		float yOff = currentAmplitude*Mathf.Sin(currentOmega*index);

		if(!goneAway)
		{
			Vector3 pos = this.transform.position;
			pos.y = originalY + yOff; 
			transform.position = pos;
		}
		else
		{
			this.transform.Translate(Vector3.up * 5 * Time.deltaTime);
		}


		// After a strike, omega falls 100 per second from 70, so the fast shake fades in well
		// under a second.
		if(currentOmega > omegaY)
		{
			currentOmega -= 100 * Time.deltaTime;
		}


		// Amplitude falls 1 per second, so going from 0.5 to 0.25 takes a quarter second; once it
		// is back, raining ends and the lightning renderers are hidden.
		if(currentAmplitude > amplitudeY)
		{
			currentAmplitude -= 1 * Time.deltaTime;
		}
		else
		{
			raining = false;
		}

		if(raining)
		{
			lightning.gameObject.SetActive(true);

			Quaternion rot = lightning.localRotation;

			rot.y = Random.rotation.y;
			rot.w = Random.rotation.w;
			lightning.localRotation = rot;

			Renderer[] rend = lightning.GetComponentsInChildren<Renderer>();
			foreach(Renderer r in rend)
			{
				if(Random.Range(0, 2) > 0)
				{
					r.enabled = false;
				}
				else
				{
					r.enabled = true;
				}
			}
		}
		else
		{
			Renderer[] rend = lightning.GetComponentsInChildren<Renderer>();
			foreach(Renderer r in rend)
			{
				r.enabled = false;
			}
		}


		if(contents.Count >= contentsBeforeRain)
		{
			Strike();
		}

		// A goAwayOnCamera of 0 turns this off; otherwise, once the camera manager rests on that
		// index, the cloud strikes one last time and drifts up with its collider disabled.
		if(!goneAway && goAwayOnCamera > 0 && goAwayOnCamera == RM.cameraManager.GetIndex() && !RM.cameraManager.GetMoving())
		{
			Debug.Log("YOOO");
			goneAway = true;
			Strike();
			GetComponent<Collider>().enabled = false;
		}

	}

	void OnTriggerEnter(Collider c)
	{
		Debug.Log("DUDE!: " + c.name);
		if(c.GetComponent<FallState>() != null)
		{
			c.GetComponent<Rigidbody>().velocity = Vector3.zero;
			c.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

			contents.Add(c.gameObject);
			c.gameObject.SetActive(false);
		}
	}

	public void Strike()
	{
		RM.musicManager.StartMusic();
		waterParticles.Play();
		currentOmega = shakeOmega;
		currentAmplitude = shakeAmplitude;

		raining = true;

		AudioController.Play("Thunder");
		AudioController.Play("Water Blast");

		CreatePuddle();

		// The list is replaced only after CreatePuddle has read it, so each captured object maps
		// to one puddle; if the ground ray misses, those objects are not kept.
		contents = new List<GameObject>();
	}

	void CreatePuddle()
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.position, -Vector3.up, out hit, 50, groundMask))
		{
			Debug.Log("hit ground!");
			foreach(GameObject g in contents)
			{
				Vector3 spawnPos = hit.point;
				spawnPos.x += Random.Range(-offset, offset);
				spawnPos.z += Random.Range(-offset, offset);
				GameObject p = Instantiate(puddle, spawnPos, Quaternion.identity);
				p.GetComponentInChildren<WaterVolume>().itemToSpawn = g;
			}
		}
	}
}
