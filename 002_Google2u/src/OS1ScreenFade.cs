/*
 * Fades a full-screen renderer's material through its _Fade float, with 0 clear and 1 covered, and
 * can follow a fade-out with a text card. Only one fade coroutine runs at a time: StartFade stops
 * the previous one, and fadeIEnum stays non-null until the routine finishes, which GetIsFading
 * reports. The text card shows for up to four seconds, offers a skip button after two, then waits
 * for OnTextUndraw before the fade's onComplete runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class OS1ScreenFade : MonoBehaviour
{
	public Renderer _renderer;

	private Material _mat;

	private float _currentFade;

	public GameObject textTransitionHolder;

	public SuperTextMesh textTransitionText;

	public GameObject textTransitionButton;

	public string textTransitionPrefix = "<w=wander>";

	private const float TEXT_TRANSITION_LENGTH = 4f;

	private const float TEXT_TRANSITION_MINIMUM_SKIP_LENGTH = 2f;

	private IEnumerator fadeIEnum;

	private bool _skipText;

	private bool _undrawing;

	private void Awake()
	{
		RM.screenFade = this;
		_renderer.gameObject.SetActive(value: true);
		_mat = _renderer.material;
		textTransitionHolder.SetActive(value: false);
		_currentFade = 0f;
	}

	public bool GetIsFading()
	{
		return fadeIEnum != null;
	}

	/// <summary>
	/// Sets the fade directly, outside any coroutine; at 0.0001 or less the renderer is disabled so
	/// nothing is drawn.
	/// </summary>
	public void UpdateFade(float t)
	{
		_currentFade = t;
		_mat.SetFloat("_Fade", _currentFade);
		if (_currentFade <= 0.0001f)
		{
			_renderer.enabled = false;
		}
		else
		{
			_renderer.enabled = true;
		}
	}

	public void StartFade(bool isFadeIn, float time, Action onComplete = null)
	{
		if (fadeIEnum != null)
		{
			StopCoroutine(fadeIEnum);
		}
		fadeIEnum = FadeRoutine(isFadeIn, time, onComplete);
		StartCoroutine(fadeIEnum);
	}

	public void StartFade(string textContent, float time, Action onComplete)
	{
		if (fadeIEnum != null)
		{
			StopCoroutine(fadeIEnum);
		}
		fadeIEnum = FadeRoutine(isFadeIn: false, time, onComplete, textTransition: true, textContent);
		StartCoroutine(fadeIEnum);
	}

	/// <summary>
	/// Fade-in always restarts from fully covered, while fade-out starts from the current value. t
	/// is 1 - timer/time, so with time 2 and 0.5 s elapsed the fade is a quarter done. Overshoot
	/// past 1 is clamped by Mathf.Lerp, and the exact target is set after the loop.
	/// </summary>
	private IEnumerator FadeRoutine(bool isFadeIn, float time, Action onComplete, bool textTransition = false, string textContent = "")
	{
		_renderer.enabled = true;
		float targetFade = 1f;
		if (isFadeIn)
		{
			targetFade = 0f;
			_currentFade = 1f;
		}
		float timer = time;
		float lastFade = _currentFade;
		while (timer > 0f)
		{
			timer -= 1f * Time.deltaTime;
			_currentFade = Mathf.Lerp(lastFade, targetFade, 1f - timer / time);
			_mat.SetFloat("_Fade", _currentFade);
			yield return 0;
		}
		_currentFade = targetFade;
		_mat.SetFloat("_Fade", _currentFade);
		if (_currentFade <= 0.0001f)
		{
			_renderer.enabled = false;
		}
		if (textTransition)
		{
			bool _doingTextTransition = true;
			StartCoroutine(TextTransitionRoutine(textContent, delegate
			{
				_doingTextTransition = false;
			}));
			while (_doingTextTransition)
			{
				yield return 0;
			}
		}
		if (onComplete != null)
		{
			onComplete();
		}
		fadeIEnum = null;
	}

	private IEnumerator TextTransitionRoutine(string textContent, Action onComplete)
	{
		RM.musicManager.StopMusic();
		RM.musicManager.StopAmbience();
		float timer = 0f;
		// The text routine runs as its own coroutine, so stopping the fade does not stop it;
		// fadeIEnum is cleared here only if no newer fade has replaced the one that started it.
		IEnumerator ownerFade = fadeIEnum;
		_skipText = false;
		textTransitionHolder.SetActive(value: true);
		textTransitionButton.gameObject.SetActive(value: false);
		textTransitionText.text = textTransitionPrefix + textContent;
		textTransitionText.Rebuild();
		while (timer <= TEXT_TRANSITION_LENGTH && !_skipText)
		{
			timer += 1f * Time.deltaTime;
			if (timer > TEXT_TRANSITION_MINIMUM_SKIP_LENGTH)
			{
				textTransitionButton.gameObject.SetActive(value: true);
			}
			yield return 0;
		}
		textTransitionButton.gameObject.SetActive(value: false);
		_undrawing = true;
		// _undrawing stays true until OnTextUndraw is called, so the card is hidden only after
		// that callback.
		textTransitionText.Undraw();
		while (_undrawing)
		{
			yield return 0;
		}
		textTransitionHolder.SetActive(value: false);
		if (onComplete != null)
		{
			onComplete();
		}
		if (fadeIEnum == ownerFade)
		{
			fadeIEnum = null;
		}
	}

	public void OnPressTextTransitionButton()
	{
		_skipText = true;
	}

	public void OnTextUndraw()
	{
		_undrawing = false;
	}
}
