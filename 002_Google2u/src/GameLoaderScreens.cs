/*
 * Shows a sequence of title cards behind a black overlay while the AudioController prefab loads in
 * parallel, then loads the title screen. Start hides every card and the loading object and
 * launches both coroutines. The loader sets _loadedAudioController, which TitlesRoutine polls.
 * FadeForeground fades the overlay, and the music volume while _fadeAudio is set. OnFinish runs
 * once loading is done and _debugWaitLoad is off.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class GameLoaderScreens : MonoBehaviour
{
	public TitleCard[] titleObjects;
	int index;
	public float timePerTitle;
	float timer;
	Color fadeColor;
	public Renderer foregroundRenderer;
	Material _foregroundMat;
	public AudioSource _audioSource;
	public GameObject loadingObject;
	bool _loadedAudioController;
	bool _fadeAudio;
	public float fadeTime = 1f;
	Color clear = new Color(1f, 1f, 1f, 0f);

	public bool debugDontChangeLevel = true;

	public float delay = 2f;

	public bool _debugWaitLoad = true;

	void Start()
	{
		_foregroundMat = foregroundRenderer.material;
		SetForeground(1f);

		loadingObject.SetActive(false);

		for (int i = 0; i < titleObjects.Length; i++)
		{
			titleObjects[i].obj.SetActive(false);
		}
		_audioSource.volume = 0.75f;
		Cursor.visible = false;

		StartCoroutine(TitlesRoutine());
		StartCoroutine(LoadAudioControllerAsync());
	}

	IEnumerator LoadAudioControllerAsync()
	{
		yield return 0;
		yield return 0;
		yield return 0;
		Debug.Log("Started loading AudioController");
		ResourceRequest r = Resources.LoadAsync("AudioController");

		while (!r.isDone)
		{
			yield return 0;
		}
		_loadedAudioController = true;
		// DontDestroyOnLoad keeps this instance alive when OnFinish changes scene.
		GameObject newObj = Instantiate(r.asset as GameObject);
		DontDestroyOnLoad(newObj);
		Debug.Log("Finished loading Audiocontroller");
	}
	IEnumerator TitlesRoutine()
	{
		yield return 0;

		//loop through all titlecards
		for (int i = 0; i < titleObjects.Length; i++)
		{
			if (!titleObjects[i].skipThisTitle)
			{
				//play audio
				_fadeAudio = false;
				_audioSource.volume = 0.75f;
				StartCoroutine(FadeForeground(fadeTime, true));

				//play audio after screen has faded black (so that it doesn't skip the buffer)
				yield return new WaitForEndOfFrame();

				// index advances with i on every pass, skipped cards included, so it always names
				// the same card as i.
				titleObjects[index].obj.SetActive(true);

				_audioSource.clip = titleObjects[index].soundClip;
				_audioSource.Play();

				//wait until time, or key is pressed

				if (titleObjects[index].requiresInput)
				{
					//wait until button press
					while (!Input.anyKey)
					{
						Debug.Log("Waiting for key press");
						yield return new WaitForEndOfFrame();
					}
				}
				else
				{
					float timer = 0f;
					while (timer < timePerTitle)
					{
						// A pad button or a left-mouse release sets timer to timePerTitle, so the
						// loop exits on its next check.
						if (InControl.InputManager.ActiveDevice.AnyButtonWasPressed || Input.GetMouseButtonUp(0))
						{
							timer = timePerTitle;
						}
						timer += 1f * Time.deltaTime;
						yield return 0;
					}
				}
				// _fadeAudio is reset at the start of each card, so the music fades out with this
				// card only if loading has finished and _debugWaitLoad is off.
				if(_loadedAudioController && !_debugWaitLoad)
				{
					_fadeAudio = true;
				}
				//fade screen
				StartCoroutine(FadeForeground(fadeTime, false));
				yield return new WaitForSeconds(fadeTime);

				titleObjects[index].obj.SetActive(false);
			}

			//increment index
			index++;
		}




		//load new screen
		if (_loadedAudioController && !_debugWaitLoad)
		{
			OnFinish();
		}
		else
		{
			// Otherwise the loading object is shown and the overlay fades over 35% of fadeTime,
			// while this loop polls each frame for the load.
			loadingObject.SetActive(true);
			StartCoroutine(FadeForeground(fadeTime * 0.35f, true));
			while (!_loadedAudioController || _debugWaitLoad)
			{

				yield return 0;
			}
			StopCoroutine("FadeForeground");
			_fadeAudio = true;
			yield return FadeForeground(fadeTime * 0.35f, false);
			OnFinish();
		}

	}

	IEnumerator FadeForeground(float time, bool fadeIn)
	{
		float timer = 0f;
		while (timer <= time)
		{
			// t runs from 0 to 1 over time seconds, and fadeIn inverts it. Volume is 0.75 at t 0
			// and 0 at t 1, so with time 1 and 0.5 s elapsed on a fade-out, t is 0.5 and the
			// volume is 0.375.
			float t = timer / time;
			if (fadeIn)
			{
				t = 1f - t;
			}
			SetForeground(t);
			if (_fadeAudio)
			{
				_audioSource.volume = Mathf.Lerp(0f, 0.75f, 1f - t);
			}

			timer += 1f * Time.deltaTime;
			yield return 0;
		}
		if (fadeIn)
		{
			SetForeground(0f);
		}
		else
		{
			SetForeground(1f);
		}
	}
	void SetForeground(float t)
	{
		_foregroundMat.SetColor("_Color", Color.Lerp(Utils.MakeColorClear(Color.black), Color.black, t));
	}

	void OnFinish()
	{
		// In the editor with debugDontChangeLevel set, the title screen is never loaded.
		if (Application.isEditor && debugDontChangeLevel)
		{
			return;
		}
		Time.timeScale = 1f;
		SceneManager.LoadSceneStatic("titlescreen");
	}
}
