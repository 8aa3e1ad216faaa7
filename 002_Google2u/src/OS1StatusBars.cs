/*
 * Drives a boss health bar: a material whose _Cutoff float is the fill amount and whose
 * _BottomColor is its tint, inside a holder that scales in and out and shakes on a spring.
 * SetBossFightBar either toggles the holder at once or runs an animated show or hide.
 * ChangeBossFightBarAmount eases the fill to a new value, with only one such change running at a
 * time. Loading a scene hides the bar without animation.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OS1StatusBars : MonoBehaviour
{
	public Transform statusBarsHolder;

	public GameObject bossFightBarHolder;

	public Renderer bossFightBarRenderer;

	public SuperTextMesh bossNameText;

	private Material _bossFightBarMat;

	private Vector3 _bossFightBarStartScale;

	/// <summary>
	/// Target of the change in flight, so a newer change can snap the bar to it first.
	/// </summary>
	private float _settingToNewAmount;

	public Color bossFightBarColor = Color.red;

	public Color bossFightBarColorOverdrive = Color.yellow;

	public string bossNamePrefix = "<w=wander><c=boss>";

	private Coroutine _changeBossFightBarAmountRoutine;

	/// <summary>
	/// Its target is the holder's starting local position; shakes displace its current position and
	/// Update lets it settle back.
	/// </summary>
	private SpringVector3 _bossFightPositionSpring = new SpringVector3(60f, 0.1f);

	private void Start()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
		_bossFightBarMat = bossFightBarRenderer.material;
		_bossFightBarStartScale = bossFightBarHolder.transform.localScale;
		_bossFightPositionSpring.CurrentPos = bossFightBarHolder.transform.localPosition;
		_bossFightPositionSpring.TargetValue = _bossFightPositionSpring.CurrentPos;
		SetBossFightBar(on: false, animate: false);
	}

	private void OnSceneLoaded(Scene scn, LoadSceneMode mode)
	{
		SetBossFightBar(on: false, animate: false);
	}

	public void SetBossName(string newBossName)
	{
		bossNameText.text = bossNamePrefix + newBossName;
		// The name is rebuilt only while the bar is showing; the animated show rebuilds it once
		// the holder has scaled in.
		if (bossFightBarHolder.activeInHierarchy)
		{
			bossNameText.Rebuild();
		}
	}

	public void SetBossFightBar(bool on, bool animate, bool overdrive = false)
	{
		if (animate)
		{
			// The holder is activated even when animating a hide, so the shrink is visible before
			// the routine deactivates it.
			bossFightBarHolder.SetActive(value: true);
			StartCoroutine(BossFightBarRoutine(on, overdrive));
		}
		else
		{
			bossFightBarHolder.SetActive(on);
		}
	}

	public void ChangeBossFightBarAmount(float newAmount, float delay = 0f, float barChangeTime = 1f)
	{
		if (_changeBossFightBarAmountRoutine != null)
		{
			// Snapping to the previous target first means the new ease starts from where the
			// interrupted one was heading, not from a midway value.
			SetBossFightBarAmount(_settingToNewAmount);
			StopCoroutine(_changeBossFightBarAmountRoutine);
		}
		_changeBossFightBarAmountRoutine = StartCoroutine(ChangeBossFightBarAmountRoutine(newAmount, delay, barChangeTime));
	}

	private IEnumerator ChangeBossFightBarAmountRoutine(float newAmount, float delay, float barChangeTime = 1f)
	{
		_settingToNewAmount = newAmount;
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		float currentAmount = _bossFightBarMat.GetFloat("_Cutoff");
		if (newAmount < currentAmount)
		{
			ShakeBossFightBar();
		}
		AudioController.Play("Hack Loop");
		float timer = 0f;
		float timerMax = barChangeTime;
		// timer advances after the yield, so the first frame sets t = 0. Going from 1 to 0.6 over
		// 1 s, the fill is 0.8 at the halfway point; the exact value is set after the loop.
		while (timer <= timerMax)
		{
			float t = timer / timerMax;
			SetBossFightBarAmount(TorvaBexEasing.Linear(currentAmount, newAmount, t));
			yield return 0;
			timer += 1f * Time.deltaTime;
		}
		AudioController.Stop("Hack Loop");
		SetBossFightBarAmount(newAmount);
		_changeBossFightBarAmountRoutine = null;
	}

	private void ShakeBossFightBar()
	{
		_bossFightPositionSpring.CurrentPos = _bossFightPositionSpring.TargetValue + UnityEngine.Random.onUnitSphere * 1.5f;
	}

	private IEnumerator BossFightBarRoutine(bool on, bool overdrive)
	{
		if (on)
		{
			bossNameText.gameObject.SetActive(value: false);
			SetBossFightBarColor((!overdrive) ? bossFightBarColor : bossFightBarColorOverdrive);
			SetBossFightBarAmount(0f);
			bool wait = true;
			// X and Z scale start at 0 and ease back to the stored start scale with an elastic
			// overshoot over 0.8 s; the fill then eases from 0 to 1 over 3 s.
			bossFightBarHolder.transform.localScale = new Vector3(0f, _bossFightBarStartScale.y, 0f);
			TorvaBexEasing.EaseLocalScaleTo(bossFightBarHolder.transform, _bossFightBarStartScale, 0.8f, TorvaBexEasing.EaseType.EaseOutElastic, delegate
			{
				wait = false;
			});
			while (wait)
			{
				yield return 0;
			}
			bossNameText.gameObject.SetActive(value: true);
			bossNameText.Rebuild();
			AudioObject loop = AudioController.Play("Hack Loop");
			float barTimer = 0f;
			float barTimeMax = 3f;
			while (barTimer < barTimeMax)
			{
				float t = barTimer / barTimeMax;
				SetBossFightBarAmount(TorvaBexEasing.EaseOutQuad(0f, 1f, t));
				yield return 0;
				barTimer += 1f * Time.deltaTime;
			}
			SetBossFightBarAmount(1f);
			if (loop != null)
			{
				loop.Stop();
			}
			yield break;
		}
		bool wait2 = true;
		TorvaBexEasing.EaseLocalScaleTo(bossFightBarHolder.transform, new Vector3(0f, _bossFightBarStartScale.y, 0f), 0.5f, TorvaBexEasing.EaseType.EaseOutExpo, delegate
		{
			wait2 = false;
		});
		while (wait2)
		{
			yield return 0;
		}
		bossFightBarHolder.SetActive(value: false);
	}

	private void Update()
	{
		if (bossFightBarHolder.activeInHierarchy)
		{
			_bossFightPositionSpring.Update();
			bossFightBarHolder.transform.localPosition = _bossFightPositionSpring.CurrentPos;
		}
	}

	private void SetBossFightBarAmount(float amount)
	{
		_bossFightBarMat.SetFloat("_Cutoff", amount);
	}

	private void SetBossFightBarColor(Color c)
	{
		_bossFightBarMat.SetColor("_BottomColor", c);
	}
}
