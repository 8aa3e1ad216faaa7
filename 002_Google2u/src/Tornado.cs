/*
 * Runs the tornado stage. Collecting rotors builds up the effect, and once numRotorsRequired are
 * in, a coroutine activates the tornado, which grows, spins and follows the hole while the force
 * generators act. The sequence waits in two stages for counted destructables to be destroyed, with
 * failsafes that force destruction. It then deactivates, swaps in the post-tornado objects and
 * ambience, and fires onCompleteEvent. Other scripts report destruction through
 * OnTornadoDestructableDestroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.Events;

public class Tornado : MonoBehaviour
{
	public float rotSpeed = 5;
	public float maxTornadoTime = 18;

	[TabGroup("Rotors")]
	public int numRotorsRequired = 4;
	[TabGroup("Rotors"), ShowInInspector, ReadOnly]
	int _numRotors = 0;

	public TornadoCameraController camController;
	public Transform mesh;

	Vector3 targetScale;

	Vector3 maxScale, minScale;

	public GameObject force;
	public ForceGenerator[] forceGens;
	public ForceMask[] forceMasks;

	bool activated;

	float timer;

	public ParticleSystem dirtParticles;


	[TabGroup("Flow")]
	public UnityEvent onCompleteEvent;
	[TabGroup("Flow")]
	public int gotoCam = 1;

	bool _hasActivated = false;

	public string musicName = "mus_rapideyemovement";
	public GameObject preTornadoObject, duringTornadoObject;

	enum TornadoMode {
		Pre, During, Post
	}

	[TabGroup("Destructables"), ShowInInspector, ReadOnly]
	int _numDestructablesRequired = 0;
	[TabGroup("Destructables"), ShowInInspector, ReadOnly]
	int _numDestructables = 0;
	TornadoDestructable[] _destructables;
	public TornadoEffect tornadoEffect;
	public AmbientTrack ambientTrackAfterTornado;
	public TornadoDestructable[] destructableStageOne;
	public TornadoDestructable[] destructableStageTwo;

	void Start()
	{
		// The minimum scale keeps the mesh height but has zero width, so the inactive tornado is
		// flat; Update lerps between this and maxScale.
		minScale = new Vector3(0,mesh.localScale.y,0);
		maxScale = mesh.localScale;
		targetScale = minScale;
		mesh.localScale = minScale;

		RM.tornado = this;

		dirtParticles.Stop();

		if(RM.forceManager == null)
		{
			Debug.LogWarning("No Force Manager!");
		}

		// Only destructables flagged countTowardTotalDestructables add to the required count,
		// which is gathered once at start from the whole scene.
		_destructables = FindObjectsOfType<TornadoDestructable>();
		for(int i = 0; i < _destructables.Length; i++)
		{
			if(_destructables[i].countTowardTotalDestructables)
			{
				_numDestructablesRequired++;
			}
		}

	}

	/// <summary>
	/// Awake runs before Start, so RM.forceManager is set here and the warning in Start only fires
	/// if no ForceManager sits on this object.
	/// </summary>
	void Awake()
	{
		RM.forceManager = GetComponent<ForceManager>();

		foreach(ForceGenerator g in forceGens)
		{
			RM.forceManager.AddForceGenerator(g, force.transform);
		}
		foreach(ForceMask g in forceMasks)
		{
			RM.forceManager.AddForceMask(g, force.transform);
		}


		StartCoroutine(Setup());
	}

	IEnumerator Setup()
	{
		yield return 0;
		SetObjects(TornadoMode.Pre);
	}

	void SetObjects(TornadoMode mode)
	{
		if(mode == TornadoMode.Pre)
		{
			preTornadoObject.SetActive(true);
			duringTornadoObject.SetActive(false);
		}
		else if(mode == TornadoMode.During)
		{
			preTornadoObject.SetActive(false);
			duringTornadoObject.SetActive(true);
		}
		else if(mode == TornadoMode.Post)
		{
			preTornadoObject.SetActive(false);
			duringTornadoObject.SetActive(false);
		}
	}

	public bool GetActivated()
	{
		return activated;
	}

	void Update()
	{

		if(activated)
		{
			targetScale = maxScale;
			FollowHole();
			Rotate();

			timer += 1 * Time.deltaTime;
			// After maxTornadoTime seconds, 18 by default, the sequence is completed by force,
			// which ends both wait loops of TornadoSequenceRoutine.
			if(timer > maxTornadoTime)
			{
				Debug.Log("Tornado ran out of time");
				ForceCompleteTornadoSequence();
			}

		}
		else
		{
			targetScale = minScale;
		}

		float s = RM.holeScale.GetScale();

		// Width follows the hole each frame: a hole scale of 2 gives a maximum width of 1.5.
		maxScale.x = s*0.75f;
		maxScale.z = s*0.75f;


		UpdateScale();


	}

	public void SetActivated(bool state)
	{
		activated = state;

		if(state)
		{
			_hasActivated = true;
			if(musicName != string.Empty && !AudioController.IsPlaying(musicName))
			{
				AudioController.PlayMusic(musicName);
			}


			transform.position = RM.holePos;
			SetObjects(TornadoMode.During);

			foreach(ForceGenerator g in forceGens)
			{
				g.enabled = true;
			}

			tornadoEffect.SetTrail(true);
			tornadoEffect.SetAmount(1);

			timer = 0;

			dirtParticles.Play();
		}
		else
		{
			foreach(ForceGenerator g in forceGens)
			{
				g.enabled = false;
			}

			if(musicName != string.Empty)
			{
				AudioController.StopMusic();
			}

			SetObjects(TornadoMode.Post);

			tornadoEffect.SetTrail(false);

			RM.musicManager.StopAmbience();
			RM.musicManager.SetAmbient(ambientTrackAfterTornado);

			CameraFade.StartAlphaFade( Color.white, true, 4f ); 
			dirtParticles.Stop();
			RM.holeScale.Hide();

			OS1Achievements.UpdateAchievement("WIN_BOSS_FIGHT");
		}


	}


    [DisableInEditorMode]
    [Button]
	public void StartTornadoSequence()
	{
		// _hasActivated is set on the first activation, so the sequence starts at most once.
		if (!_hasActivated)
		{
			StartCoroutine(TornadoSequenceRoutine());
		}
	}

	IEnumerator TornadoSequenceRoutine()
	{
		float failsafeTime = 60;
		float failsafeTimer = 0;
		StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.ActionLines, 1, 1.5f, TorvaBexEasing.EaseType.EaseOutQuad));
 
		RM.lightManager.SetFog(LightManager.FogType.TornadoAction, false, 0);

		RM.cameraManager.GoToCamera(gotoCam);

		SetActivated(true);
		RM.os1RumbleManager.RumbleStartPriority(0.4f);

		failsafeTimer = 0;
		// Stage one waits until all but one counted destructable are gone; after 60 seconds it
		// calls TryForceDestruct on destructableStageOne every frame until the count is reached.
		while(_numDestructables < _numDestructablesRequired - 1)
		{
			if(failsafeTimer > failsafeTime)
			{
				for(int i = 0; i < destructableStageOne.Length; i++)
				{
					destructableStageOne[i].TryForceDestruct();
				}
			}
			failsafeTimer += 1 * Time.deltaTime;
			yield return 0;
		}

		// The camera then switches through backBTC, and stage two waits for the last destructable
		// with a 30-second failsafe on destructableStageTwo.
		camController.backBTC.Do();
		failsafeTime = 30;
		failsafeTimer = 0;

		while(_numDestructables < _numDestructablesRequired)
		{
			if(failsafeTimer > failsafeTime)
			{
				for(int i = 0; i < destructableStageTwo.Length; i++)
				{
					destructableStageTwo[i].TryForceDestruct();
				}
			}
			failsafeTimer += 1 * Time.deltaTime;
			yield return 0;
		}
		RM.os1RumbleManager.RumbleStopPriority();

		AudioController.Play("sfx_earthquake_tremor");

		SetActivated(false);
		onCompleteEvent.Invoke();
		StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.ActionLines, 0, 1, TorvaBexEasing.EaseType.EaseOutQuad));

	}

	[DisableInEditorMode]
	[ShowIf("RotorCollectVisibility", true)]
	[Button]
	public void OnCollectRotor()
	{
		if(_numRotors <= 0)
		{
			tornadoEffect.SetTrail(true);

		}
		_numRotors++;
		// Trail strength follows an ease-out on the collected fraction, capped at 0.85 so it stays
		// below the full amount of 1 set on activation.
		tornadoEffect.SetAmount(Mathf.Min(0.85f, TorvaBexEasing.EaseOutExpo(0, 1, (float)_numRotors / (float)numRotorsRequired)));

		if(_numRotors >= numRotorsRequired)
		{
			StartTornadoSequence();
		}
	}

	bool RotorCollectVisibility()
	{
		return !activated;
	}

	public void OnTornadoDestructableDestroyed()
	{
		_numDestructables++;
	}

	[DisableInEditorMode]
	[ShowIf("activated", true)]
	[Button]
	public void ForceCompleteTornadoSequence()
	{
		// Raising the count to the required total satisfies the exit condition of both loops on
		// their next check.
		_numDestructables = _numDestructablesRequired;
	}


	void UpdateScale()
	{
		// A lerp factor of deltaTime*8 closes a share of the remaining gap each frame, so both
		// growth and shrinking ease out.
		mesh.localScale = Vector3.Lerp(mesh.localScale, targetScale, Time.deltaTime*8);
	}

	void Rotate()
	{
		// Turns by rotSpeed degrees each frame, not scaled by time.
		mesh.Rotate(0, -rotSpeed, 0, Space.Self);
	}

	void FollowHole()
	{
		transform.position = Vector3.Lerp(transform.position, RM.holePos, Time.deltaTime*20);
	}


}
