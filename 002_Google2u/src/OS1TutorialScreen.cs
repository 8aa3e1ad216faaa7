/*
 * Drives one popup that shows either the catapult tutorial prompt or a subtitle. The SetPopup
 * coroutine sets the text through SetTutorialType, then snaps or scales the popup in or out.
 * Subtitle calls start SetPopup through the tracked _subtitleRoutine so a new call replaces the
 * previous one. _subtitleShowing, written by SetPopup, blocks new subtitles while one is up and
 * lets StopSubtitle hide it. Tutorial text is built from localized keys by platform, control
 * scheme and language word order, and every scene load hides the popup at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using I2.Loc;

public class OS1TutorialScreen : MonoBehaviour
{
	#region ENUMS

	public enum TutorialType
    {
		None,
		Catapult,
        Subtitle
    }

    #endregion

    #region FIELDS

    public Transform tutPopup;
	
	public Transform tapIconHolder;
	public GameObject[] tapIconAnimationFrames;
	private int _tapIconIndex;
	private const float TAP_ICON_ANIM_SPEED = 0.6f;
	private float _tapIconTimer = 0.0f;

	/// <summary>
	/// Captured in Awake. Animations scale between this and a collapsed (x / 2, 0, 0), so a start
	/// of (2, 1, 1) collapses to (1, 0, 0).
	/// </summary>
	private Vector3 tutPopupStartScale;
	private Material tutPopupMat;

	private string tutPrefix = "<w=wander>";
	public SuperTextMesh tutSTM;
    public OS1LocalizedText tutText;

    /// <summary>
    /// Compared with LocalizationManager.CurrentLanguage to decide whether non-audio subtitles are
    /// suppressed.
    /// </summary>
    private const string ENGLISH = "English (United States)";
    private bool noNonAudioSubtitlesInEnglish = true;
    private bool _popupActive = false;
    /// <summary>
    /// Holds the last started SetPopup coroutine so the next subtitle call can stop it.
    /// </summary>
    private Coroutine _subtitleRoutine;
    private bool _subtitleShowing = false;

    #endregion

    #region METHODS

    void Awake()
	{
		RM.os1TutorialScreen = this;
		tutPopupStartScale = tutPopup.localScale;
		SceneManager.sceneLoaded += OnSceneLoaded;
		ResetTutorial();
	}

    #region SUBTITLES

    [Button(ButtonSizes.Small)]
    public void DebugSetSubtitle()
    {
        Debug.Log(LocalizationManager.CurrentLanguage);
        SetSubtitle("Wow, this is a subtitle. Surprise!");
    }

    [Button(ButtonSizes.Small)]
    public void DebugStopSubtitle()
    {
        StopSubtitle();
    }

    /// <summary>
    /// Returns false only for a non-audio subtitle while English is active and the flag is set;
    /// audio subtitles always pass.
    /// </summary>
    private bool GetUseSubtitle(bool isAudioSubtitle)
    {
        //Non-audio subtitles are not shown when the language is English
        if (!isAudioSubtitle
            && noNonAudioSubtitlesInEnglish
            && LocalizationManager.CurrentLanguage == ENGLISH
        )
        {
            return false;
        }
        else
        {
            return true;
        }
   }

    public void SetSubtitle(string subtitle)
    {
        // Ignored while a subtitle is up, so StopSubtitle must run before a new one can appear.
        if (GetUseSubtitle(false) && !_subtitleShowing)
        {
            this.StopCoroutineSafe(_subtitleRoutine);
            _subtitleRoutine = StartCoroutine(
                SetPopup(
                    true,
                    TutorialType.Subtitle,
                    true,
                    subtitle));           
        }
    }

    public void SetAudioSubtitle(string subtitle)
    {
        // Same path as SetSubtitle, except the English check lets audio subtitles through.
        if (GetUseSubtitle(true) && !_subtitleShowing)
        {
            this.StopCoroutineSafe(_subtitleRoutine);
            _subtitleRoutine = StartCoroutine(
                SetPopup(
                    true,
                    TutorialType.Subtitle,
                    true,
                    subtitle));
        }
    }

    public void StopSubtitle()
    {
        // Does nothing unless a subtitle is showing; otherwise it animates the popup out with
        // empty text.
        if (_subtitleShowing)
        {
            this.StopCoroutineSafe(_subtitleRoutine);
            _subtitleRoutine = StartCoroutine(
                SetPopup(
                    false,
                    TutorialType.Subtitle,
                    true,
                    string.Empty));
        }
    }

    #endregion

    public IEnumerator SetPopup(bool active, TutorialType newType, bool animate, string subtitle = "")
	{
		tapIconHolder.gameObject.SetActive(false);
		// The flags change before any animation, so a hide call makes the popup count as gone
		// while it is still shrinking.
		_subtitleShowing = active;
		// The popup is activated before its text is set, even for a hide; without animation it is
		// then set to the requested state.
		tutPopup.gameObject.SetActive(true);
		_popupActive = active;
		SetTutorialType(newType, subtitle);
		if (animate == false) {
			tutPopup.gameObject.SetActive(active);
		} else {
			if (active == true) {
				tutPopup.localScale = Vector3.right * tutPopupStartScale.x * 0.5f;
				// Grows from the collapsed scale back to the start scale over 0.7 seconds.
				yield return TorvaBexEasing.EaseLocalScaleTo(tutPopup, tutPopupStartScale, 0.7f, TorvaBexEasing.EaseType.EaseOutElastic);
			} else {
				tutPopup.localScale = tutPopupStartScale;
				yield return TorvaBexEasing.EaseLocalScaleTo(tutPopup, Vector3.right * tutPopupStartScale.x * 0.5f, 0.5f, TorvaBexEasing.EaseType.EaseOutExpo);
				// Deactivated only after the shrink is yielded on.
				tutPopup.gameObject.SetActive(false);
			}

		}
	}

	private void SetTutorialType(TutorialType type, string subtitle = "")
	{
		switch (type) {
			case TutorialType.None:
			    tutText.SetNewText(string.Empty);
				break;
            case TutorialType.Catapult:
                // Only the tutorial text gets tutPrefix; subtitles are shown as passed.
                tutText.SetNewText(tutPrefix + GetTutorialText());
				break;
		    case TutorialType.Subtitle:
		        tutText.SetNewText(subtitle);
			    break;
        }
	}

    private bool GetIsUsingReverseGrammaticalLanguage()
    {
        //Japanese and Korean describe the controls before the instruction
        return (LocalizationManager.CurrentLanguage == "Japanese"
            || LocalizationManager.CurrentLanguage == "Korean"
        );
    }

    /// <summary>
    /// Japanese and Korean get one combined string. Other languages get a control phrase, a space
    /// and the postfix, for example TUTORIAL_CATAPULT_PC plus TUTORIAL_CATAPULT_POSTFIX for English
    /// on a desktop with mouse controls. Unlisted platforms keep the placeholder before the
    /// postfix.
    /// </summary>
    private string GetTutorialText()
	{
        string midString		= string.Empty;
		string postFixString	= "[MISSING PLATFORM TEXT]";

		if (ApplicationUtil.platform == RuntimePlatform.Android || ApplicationUtil.platform == RuntimePlatform.IPhonePlayer) {
            if (GetIsUsingReverseGrammaticalLanguage() == true) {
                midString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_COMBINED_TOUCH");
			} else {
                postFixString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_TOUCH");
			}
		} 
		else if (ApplicationUtil.platform == RuntimePlatform.PS4) {
            if (GetIsUsingReverseGrammaticalLanguage() == true)
            {
                midString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_COMBINED_GAMEPAD");
            } else {
                // PS4 appends the CONTROLS_X label, while other gamepad platforms append
                // CONTROLS_A.
                postFixString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_GAMEPAD") + " " + Utils.GetLoc("Menus/CONTROLS_X");
			}
		} 
		else if (ApplicationUtil.platform == RuntimePlatform.WindowsPlayer 
			|| ApplicationUtil.platform == RuntimePlatform.OSXPlayer
			|| ApplicationUtil.platform == RuntimePlatform.LinuxPlayer
		) {
            // On desktop players the phrase follows the control scheme currently reported by
            // RM.raycast.
            if (RM.raycast.GetScheme() == HolePositionRaycast.ControlScheme.Gamepad) {
                if (GetIsUsingReverseGrammaticalLanguage() == true) {
                    midString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_COMBINED_GAMEPAD");
                } else {
                    postFixString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_GAMEPAD") + " " + Utils.GetLoc("Menus/CONTROLS_A");
                }
            } else {
                if (GetIsUsingReverseGrammaticalLanguage() == true) {
                    midString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_COMBINED_PC");
                } else {
                    postFixString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_PC");
                }
            }
        }
        else if (ApplicationUtil.platform == RuntimePlatform.Switch) {
            if (GetIsUsingReverseGrammaticalLanguage() == true)
            {
                Debug.LogError("This needs a localization that matches the Switch control scheme!!! Right now the PS4 scheme is baked into the string!");
                midString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_COMBINED_GAMEPAD");
            }
            else
            {
                postFixString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_GAMEPAD") + " " + Utils.GetLoc("Menus/CONTROLS_A");
            }
        } 
        else if (ApplicationUtil.platform == RuntimePlatform.XboxOne) {
            if (GetIsUsingReverseGrammaticalLanguage() == true)
            {
                Debug.LogError("This needs a localization that matches the Switch control scheme!!! Right now the PS4 scheme is baked into the string!");
                midString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_COMBINED_GAMEPAD");
            }
            else
            {
                postFixString = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_GAMEPAD") + " " + Utils.GetLoc("Menus/CONTROLS_A");
            }
        }


		// A non-empty combined string is returned alone. If the combined string comes back empty,
		// the placeholder-plus-postfix path is used instead.
		if (midString != string.Empty) {
			return midString;
		}

		return postFixString + " " + Utils.GetLoc("Menus/TUTORIAL_CATAPULT_POSTFIX");
	}
    
    private void ResetTutorial()
	{
		// With animate false the coroutine never yields, so the popup is hidden and both flags
		// cleared within this call.
		StartCoroutine(SetPopup(false, TutorialType.None, false));
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		ResetTutorial();
	}

    #endregion
}
