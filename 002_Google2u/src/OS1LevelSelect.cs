/*
 * Runs the level-select window. It slides the window in and out alongside a material transition,
 * swaps in level-select music while it is open, and cycles through the DataManager level-select
 * deliveries with arrow presses or held arrows. For each delivery it shows a character model, a
 * thumbnail and the progress display position. SetLevelSelectWindow is the single entry for
 * opening and closing, and _isShowing and _isTransitioning decide what Update drives. The play
 * button stores the chosen delivery and loads its scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;

public class OS1LevelSelect : MonoBehaviour
{
	
	public Transform levelSelectHolder;

	public SuperTextMesh titleText;

	public Transform titleHolder;
	Vector3 _titleHolderStartPos;

	public SuperTextMesh levelText;

	public OS1MaterialTransition materialTransition;

	public OS1HudStateButton navButtonBack;

	public Transform navHolder;
	Vector3 _navHolderStartPos;

	public ButtonDeluxe playButton;
	Vector3 _playButtonStatPos;

	public Renderer bgRenderer;
	Material _bgMat;

	public Renderer bgColorRenderer;
	Material _bgColorMat;

	public OS1LevelSelectProgressDisplay progressDisplay;

	public Renderer levelThumbRenderer;
	public Renderer levelThumbRendererBG;

	Material _levelThumbMat;
	Material _levelThumbMatBG;

	public OS1LocalizedText levelNameText;

	/// <summary>
	/// Maps each delivery to its character object. Deliveries without a falling prefab all share
	/// the missingCharacter object, so one GameObject can appear under several keys.
	/// </summary>
	Dictionary<OS1Delivery, GameObject> _characterDict = new Dictionary<OS1Delivery, GameObject>();

	public Transform characterHolder;
	Vector3 _characterHolderStartScale;

	public GameObject missingCharacter;

	int _currentDeliveryIndex = 0;

	/// <summary>
	/// Hold-to-repeat timing in unscaled seconds: 0.1 s before repeating begins, then one step
	/// every 0.15 s.
	/// </summary>
	float _arrowHoldInitialDelay = 0.1f;
	float _arrowHoldMoveSpeed = 0.15f;
	float _arrowHoldNavTimer = 0f;
	bool _arrowHoldPastInitialDelay = false;

    const string LEVELSELECT_TEXT = "LEVEL SELECT";

    Coroutine _materialTransitionRoutine;

	const float TRANSITION_TIME = 0.33f;
	const float TRANSITION_EFFECT_TIME = 2f;

	bool _isShowing = true;

	Coroutine _characterAnimationRoutine;
	const float CHARACTER_ANIM_TIME = 0.4f;

	SpringVector3 _playButtonSpring = new SpringVector3(70f, 0.3f);
	const float PLAYBUTTON_SHAKE_DIST = 0.5f;

	MusicTrack _currentMusic;

    /// <summary>
    /// Registers itself on RM and hides the window whenever a scene loads. It ends by closing the
    /// window without animation, so it starts hidden whatever the scene layout was.
    /// </summary>
    void Start ()
    {
		RM.os1LevelSelect = this;
		SceneManager.sceneLoaded += OnSceneLoaded;

		SetupCharacterDict();

		_characterHolderStartScale = characterHolder.localScale;

		_levelThumbMat = levelThumbRenderer.material;
		_levelThumbMatBG = levelThumbRendererBG.material;

        _playButtonStatPos = playButton.transform.localPosition;
        _playButtonSpring.TargetValue = _playButtonStatPos;
        _playButtonSpring.CurrentPos = _playButtonStatPos;

		materialTransition.Initialize();

        SetLevelSelectWindow(false, false);
	}

	void SetupCharacterDict ()
	{
		List<OS1Delivery> deliveries = DataManager.GetDeliveryListLevelSelect();
		for (int i = 0; i < deliveries.Count; i++)
		{
			GameObject cust = null;
			if (deliveries[i].customerFallingPrefab != null)
			{
				cust = (GameObject)Instantiate (deliveries[i].customerFallingPrefab, characterHolder);
			}
			else
			{
				cust = missingCharacter;
			}
			if (cust != null)
			{
				// Resets each character to the holder's origin at unit scale and passes layer 15
				// to SetLayer.
				cust.transform.Zero();
				cust.transform.localScale = Vector3.one;

				cust.SetLayer(15, true);
			}
			_characterDict.Add(deliveries[i], cust);
		}
	}
	
	void OnSceneLoaded (Scene scn, LoadSceneMode mode)
	{
		if (_isShowing)
			SetLevelSelectWindow(false, true);
	}

	void Update()
	{
		// The progress display and play-button spring keep updating during the hide animation, not
		// only while the window is shown.
		if (_isShowing || _isTransitioning)
		{
			progressDisplay.ManualUpdate();

			_playButtonSpring.Update();
			playButton.transform.localPosition = _playButtonSpring.CurrentPos;
		}
		if (_isShowing)
		{
			// A fresh press steps once and restarts the hold timer. For example, holding Right for
			// 0.5 s steps at the press, waits past 0.1 s, then steps again near 0.25 s and 0.40 s,
			// for 3 steps. If both arrows are held, the repeat goes left.
			if (RM.bindings.playerActions.ArrowLeft.WasPressed)
			{
				OnPressButtonNavigate(-1);
				_arrowHoldNavTimer = 0;
				_arrowHoldPastInitialDelay = false;
			}
			else if (RM.bindings.playerActions.ArrowRight.WasPressed)
			{
				OnPressButtonNavigate(1);
				_arrowHoldNavTimer = 0;
				_arrowHoldPastInitialDelay = false;
			}
			// Cancel closes the window only when no popup is open and the game is not paused, so
			// those can handle Cancel themselves.
			if (RM.bindings.playerActions.Cancel.WasPressed && !RM.os1popup.GetIsShowing() && !RM.pauseMenu.GetIsPaused())
			{
				OnPressButtonBack();
			}

			if (RM.bindings.playerActions.ArrowLeft.IsPressed || RM.bindings.playerActions.ArrowRight.IsPressed)
			{
				_arrowHoldNavTimer += 1f * Time.unscaledDeltaTime;

				if (!_arrowHoldPastInitialDelay)
				{
					if (_arrowHoldNavTimer > _arrowHoldInitialDelay)
					{	
						_arrowHoldPastInitialDelay = true;
						_arrowHoldNavTimer = 0f;
					}
				}
				else if (_arrowHoldNavTimer > _arrowHoldMoveSpeed)
				{
					_arrowHoldNavTimer = 0f;
					if (RM.bindings.playerActions.ArrowLeft.IsPressed)
					{
						OnPressButtonNavigate(-1);
					}
					else
					{
						OnPressButtonNavigate(1);
					}
				}
			}
		}
	}

	Coroutine _setLevelSelectWindowRoutine;

	[Button()]
	public void DebugShowLevelSelect ()
	{
		SetLevelSelectWindow(true, true);
	}

	/// <summary>
	/// Showing activates the holder before anything animates. An animated hide leaves the holder
	/// active until SetLevelSelectWindowRoutine deactivates it, while an instant hide turns it off
	/// at once. Running transition coroutines are stopped first so a reversed request does not
	/// fight an older one. _isShowing is updated last, for every path.
	/// </summary>
	public void SetLevelSelectWindow (bool show, bool animate)
	{
        if (show)
        {
			levelSelectHolder.gameObject.SetActive(show);
			progressDisplay.Setup();
			playButton.SetButtonActive(true, animate);
        }

		levelText.gameObject.SetActive(true);

		if (animate)
		{
			this.StopCoroutineSafe(_materialTransitionRoutine);
			this.StopCoroutineSafe(_setLevelSelectWindowRoutine);
			
			if (show) // Show from Hide
			{
				AudioController.Play("sfx_ui_appintro_complete");
				_materialTransitionRoutine = StartCoroutine(materialTransition.SetFloat(1f, TRANSITION_EFFECT_TIME, TorvaBexEasing.EaseType.EaseOutExpo));
				SetLevel(_currentDeliveryIndex, 0);
				_setLevelSelectWindowRoutine = StartCoroutine(SetLevelSelectWindowRoutine(true));
				navButtonBack.SetState(OS1HudStateButton.State.Unread, false);
				levelText.Rebuild();

				//save previous music track and set new
				_currentMusic = RM.musicManager.GetCurrentMusic();
				RM.musicManager.SetMusic(MusicTrack.levelselect);
				RM.musicManager.StartMusic();
				RM.musicManager.PauseAmbience();
			}
			else // Hide from Show
			{
				_setLevelSelectWindowRoutine = StartCoroutine(SetLevelSelectWindowRoutine(false));
				_materialTransitionRoutine = StartCoroutine(materialTransition.SetFloat(0f, TRANSITION_EFFECT_TIME, TorvaBexEasing.EaseType.EaseOutExpo));
				navButtonBack.SetState(OS1HudStateButton.State.Hidden, false);
				levelText.UnDraw();

				//set music back to its previous track
				if (_currentMusic != MusicTrack.None)
				{
					RM.musicManager.SetMusic(_currentMusic);
					RM.musicManager.StartMusic();
					RM.musicManager.UnpauseAmbience();
				}

			}
		}
		else
		{
			if (show)
			{
				materialTransition.SetFloat(1f);
				navButtonBack.SetState(OS1HudStateButton.State.Unread, true);
				levelText.Rebuild();
			}
			else
			{
				materialTransition.SetFloat(0f);
				navButtonBack.SetState(OS1HudStateButton.State.Hidden, true);
				levelSelectHolder.gameObject.SetActive(false);
				
				levelText.gameObject.SetActive(false);
			}
		}
		_isShowing = show;
	}

	bool _isTransitioning = false;

	/// <summary>
	/// The eased value goes from 1 to 0 when showing and from 0 to 1 when hiding, so the holder
	/// slides up from 15 units below into place, or down out of view. The final lines snap to the
	/// exact end position and set visibility, because the loop can stop short of t = 1.
	/// </summary>
	public IEnumerator SetLevelSelectWindowRoutine (bool show)
	{
		_isTransitioning = true;
		levelSelectHolder.gameObject.SetActive(true);
		float timer = 0f;
		Vector3 startPos = Vector3.zero;
		Vector3 endPos = Vector3.up * -15f;
		while (timer <= TRANSITION_TIME)
		{
			levelSelectHolder.transform.localPosition = Vector3.Lerp(startPos, endPos, TorvaBexEasing.EaseOutExpo(show ? 1f : 0f, show ? 0f : 1f, timer/TRANSITION_TIME));
			yield return 0f;
			timer += 1f * Time.unscaledDeltaTime;
		}
		levelSelectHolder.transform.localPosition = show ? startPos : endPos;
		levelSelectHolder.gameObject.SetActive(show);
		_isTransitioning = false;
	}

	/// <summary>
	/// Hides every character, then activates only the selected one; this matters because missing
	/// characters share one object.
	/// </summary>
	public void SetLevel (int deliveryIndex, int anim)
	{
		OS1Delivery d = DataManager.GetDeliveryDataLevelSelect(deliveryIndex);

		levelNameText.SetNewText (d.GetLocalizedLevelSelectName());
		
		foreach(KeyValuePair<OS1Delivery, GameObject> pair in _characterDict)
		{
			if (pair.Value != null)
				pair.Value.SetActive(false);
		}

		if (_characterDict.ContainsKey(d) && _characterDict[d] != null)
			_characterDict[d].SetActive(true);

		this.StopCoroutineSafe(_characterAnimationRoutine);

		// Squashes the holder and lets an elastic ease restore it. With a start scale Y of 2, it
		// begins at (1.8, 1.35, 1.8).
		characterHolder.localScale = new Vector3(1f, 0.75f, 1f) * _characterHolderStartScale.y * 0.9f;
		_characterAnimationRoutine = TorvaBexEasing.EaseLocalScaleTo(characterHolder, _characterHolderStartScale, CHARACTER_ANIM_TIME, TorvaBexEasing.EaseType.EaseOutElastic, null, false);

		Debug.Log("Set Level: " + d.name);

		// If the delivery has no thumbnail, the previous texture stays and is faded in again.
		if (d.levelThumbnail != null) 
		{
			_levelThumbMat.SetTexture("_MainTex", d.levelThumbnail);
		}

		this.StopCoroutineSafe(_setThumbRoutine);
		_setThumbRoutine = StartCoroutine (SetThumbRoutine(true));

		progressDisplay.SetIndex(deliveryIndex);

		// Knocks the play button 0.5 units right; Update's spring pulls it back, which reads as a
		// shake.
		_playButtonSpring.CurrentPos += Vector3.right * PLAYBUTTON_SHAKE_DIST;
	}

	Coroutine _setThumbRoutine;	
	const float THUMB_ANIMATE_TIME = 0.15f;

	IEnumerator SetThumbRoutine (bool animateIn)
	{
		float timer = 0f;
		float t = 0f;
		while (timer <= THUMB_ANIMATE_TIME)
		{
			t = TorvaBexEasing.EaseOutQuad(0f, 1f, animateIn ? timer/THUMB_ANIMATE_TIME : 1f - timer/THUMB_ANIMATE_TIME);
			_levelThumbMat.SetFloat("_Alpha", t);
			yield return 0f;
			// The thumbnail fade uses scaled Time.deltaTime, unlike the other animations here.
			timer += 1f * Time.deltaTime;
		}
		_levelThumbMat.SetFloat("_Alpha", animateIn ? 1f : 0f);
	}

	public void OnPressButtonNavigate (int direction)
	{
		AudioController.Play ("sfx_quadcopterui_button");
		// The index wraps at both ends. With 5 deliveries, stepping right from 4 gives 0, and
		// stepping left from 0 gives 4.
		if (direction > 0)
		{
			_currentDeliveryIndex++;
			if (_currentDeliveryIndex > ((DataManager.GetDeliveryListLevelSelect().Count) - 1))
			{
				_currentDeliveryIndex = 0;
			}
		}
		else
		{
			_currentDeliveryIndex--;
			if (_currentDeliveryIndex < 0)
			{
				_currentDeliveryIndex = ((DataManager.GetDeliveryListLevelSelect().Count) - 1);
			}
		}
		SetLevel(_currentDeliveryIndex, 0);
	}

	public void OnPressButtonBack ()
	{
        SetLevelSelectWindow(false, true);
	}

    /// <summary>
    /// Resets the game-over cutscene flag, stores the chosen delivery as current, and then queues
    /// and plays its scene.
    /// </summary>
    public void OnPressButtonPlay ()
    {
		playButton.SetButtonActive(false, true);
		
		DataManager.SetHasSeenGameOverCutscene(0);
		
		OS1Delivery d = DataManager.GetDeliveryDataLevelSelect(_currentDeliveryIndex);
		DataManager.SetCurrentDelivery(d);
		RM.sceneManager.OnQueueLevel (d.scene);
		RM.sceneManager.OnPlayQueuedLevel();
    }
}
