/*
 * Switches the hole's contents and animates cement in and out. SetSubstance clears the current
 * substance first. For cement it then starts a coroutine that raises the cement holder into place
 * and ramps the material's _Solidity from 0 to 1. Clearing cement plays a break effect and drops
 * the holder out of view. Each start stops the previous cement coroutine, so only one runs at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class HoleSubstanceManager : MonoBehaviour {
	public enum Substance { None, Water, Cement }

	Substance _currentSubstance;

	[TabGroup("Cement")]
	public GameObject cementHolder;

	[TabGroup("Cement")]
	public GameObject cementSurface;

	[TabGroup("Cement")]
	public ParticleSystem cementBreakParticles;

	[TabGroup("Cement")]
	public GameObject cementCollision;

	Material _cementMat;
	int _cementID;

	const float TIME_SUBSTANCE_IN = 1f;
	const float TIME_SUBSTANCE_OUT = 1f;
	const float POS_SUBSTANCE_END = -10f;

	const string SFX_CEMENT_BREAK = "Rock Break";
	const string SFX_SUBSTANCE_MOVE = "Water Drain";

	Coroutine _cementRoutine;

	[DisableInEditorMode]
	[Button(ButtonSizes.Small)]
	public void DebugSetSubstanceNone()
	{
		SetSubstance(Substance.None);
	}
	
	[DisableInEditorMode]
	[Button(ButtonSizes.Small)]
	public void DebugSetSubstanceCement()
	{
		SetSubstance(Substance.Cement);
	}

	void Start()
	{
		_cementID = Shader.PropertyToID("_Solidity");
		_cementMat = cementSurface.GetComponent<Renderer>().material;
		RM.substanceManager = this;
		// Hides the cement at once, with no sound or animation. _currentSubstance is still its
		// default None, so the following SetSubstance clears nothing.
		ClearAllSubstances(true);
		SetSubstance(Substance.None);
	}

	public Substance GetSubstance()
	{
		return _currentSubstance;
	}

	public void SetSubstance(Substance newSubstance)
	{
		ClearSubstance(_currentSubstance, false);

		if( newSubstance == Substance.Cement )
		{
			this.StopCoroutineSafe(_cementRoutine);
			_cementRoutine = StartCoroutine(SetCement(true));
		}

		_currentSubstance = newSubstance;
	}

	void ClearSubstance(Substance s, bool immediate)
	{
		if( s == Substance.Cement )
		{
			if( immediate )
			{
				SetCementImmediate(false);
			}
			else
			{
				this.StopCoroutineSafe(_cementRoutine);
				// The removal's first steps run at once, up to its wait. A cement request made
				// right after stops it and starts the fill instead.
				_cementRoutine = StartCoroutine(SetCement(false));
			}
		}
	}

	void ClearAllSubstances(bool immediate)
	{
		foreach( Substance s in System.Enum.GetValues(typeof(Substance)) )
		{
			ClearSubstance(s, immediate);
		}
	}

	IEnumerator SetCement(bool on)
	{
		SetCementSolidity(on ? 0f: 1f);

		cementHolder.SetActive(true);
		cementSurface.SetActive(true);
		cementCollision.SetActive(true);

		Vector3 goalPos = on ? Vector3.zero : Vector3.up * POS_SUBSTANCE_END;
		float timer = on ? TIME_SUBSTANCE_IN : TIME_SUBSTANCE_OUT;

		if( on )
		{
			AudioController.Play(SFX_SUBSTANCE_MOVE);
			yield return TorvaBexEasing.EaseLocalPositionTo(cementHolder.transform, goalPos, timer, TorvaBexEasing.EaseType.EaseOutExpo);
		}
		else
		{
			AudioController.Play(SFX_CEMENT_BREAK);
			cementSurface.SetActive(false);
			cementBreakParticles.Play();
			cementCollision.SetActive(false);
			// The holder stays in place while the break particles play, and is then moved to −10
			// and deactivated.
			yield return new WaitForSeconds(TIME_SUBSTANCE_OUT);
			cementHolder.transform.localPosition = goalPos;
		}
		
		cementHolder.SetActive(on);

		if( on )
		{
			float solidityTimer = 0f;
			float solidityMaxTime = 2.3f;
			while( solidityTimer <= solidityMaxTime )
			{
				SetCementSolidity(TorvaBexEasing.EaseOutQuad(0f, 1f, solidityTimer / solidityMaxTime));
				solidityTimer += 1f * Time.deltaTime;
				yield return 0;
			}
			// Solidity follows EaseOutQuad over 2.3 s and is set to exactly 1 at the end, because
			// the loop's last sample can fall short of 1.
			SetCementSolidity(1f);
		}
	}

	void SetCementImmediate(bool on)
	{
		SetCementSolidity(on ? 0f : 1f);
		cementSurface.SetActive(true);
		cementCollision.SetActive(true);
		cementHolder.SetActive(on);
		Vector3 goalPos = on ? Vector3.zero : Vector3.up * POS_SUBSTANCE_END;
		cementHolder.transform.localPosition = goalPos;
	}

	void SetCementSolidity(float t)
	{
		_cementMat.SetFloat(_cementID, t);
	}
}
