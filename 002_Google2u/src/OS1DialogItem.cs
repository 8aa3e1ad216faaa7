/*
 * One step of a dialog block. It is either a line of text or an action such as a scene change, a
 * chained block, music, sound, look targets, character context, animation, a camera shot, a scene
 * event, an overlay or a fade. The dialog system calls Enter when the item starts and Exit when
 * its wait ends. Enter dispatches on type and drives the shared RM managers. Text comes from the
 * localization ID when one is set, otherwise from overrideText, and is split at '|' into parts
 * read by index.
 */
using UnityEngine;
using I2.Loc;
using Sirenix.OdinInspector;

[System.Serializable]
public class OS1DialogItem
{
	public string overrideText = "Example text";
	public string localizationID;
	public bool waitForInput = true;
	public float waitTime;
	public OS1DialogActor actor;

	public string processedText;

	public enum Type
	{
		Dialog,
		SceneChange,
		BlockChain,
		MusicCue,
		SoundCue,
		LookAction,
		ContextSwap,
		Animation,
		CameraControl,
		CameraControlEnd,
		SceneEvent,
		Overlay,
		RefreshActors,
		Fade
	}
	public Type type;

	[Scene]
	public string sceneName = string.Empty;
	public OS1Delivery delivery;

	public OS1DialogBlock blockToChain;

	public MusicTrack musicTrack;
	public MusicAction musicAction;
	public string soundEffectName;
	public bool soundEffectStop;

	public string newCharacterContext = string.Empty;

	public string animationName = string.Empty;

	public OS1CharacterContextSet contextSet;

	public string shotID;
	public bool endCamControlAutomatically;

	public string sceneEventID = string.Empty;

	/// <summary>
	/// Builds a fresh one-element array on every access, for String.Split.
	/// </summary>
	private char[] separators { get { return new char[] { SEPARATOR }; } }
	private const char SEPARATOR = '|';
	public System.Action onCompleteAction;

	public OS1OverlayManager.OverlayType overlayType;
	public float overlayAnimationTime;

	public enum LookActionType
	{
		None,
		LookAtActor,
		LookAtTarget,
		EveryoneLookAtActor,
		EveryoneLookAtTarget,
		ClearLookTarget,
		EveryoneClearLookTarget
	}

	public OS1DialogActor actorToLookAt;
	public LookActionType lookActionType;

	public string lookAtTargetID = string.Empty;

	public bool fadeIn = true;
	public float fadeTime = 2.0f;

	/// <summary>
	/// Copies field by field. onCompleteAction is not copied, so a copy starts
	/// with its default.
	/// </summary>
	public OS1DialogItem(OS1DialogItem copy)
	{
		overrideText = copy.overrideText;
		localizationID = copy.localizationID;
		waitForInput = copy.waitForInput;
		waitTime = copy.waitTime;
		actor = copy.actor;
		processedText = copy.processedText;
		type = copy.type;
		sceneName = copy.sceneName;
		delivery = copy.delivery;
		blockToChain = copy.blockToChain;
		musicTrack = copy.musicTrack;
		musicAction = copy.musicAction;
		soundEffectName = copy.soundEffectName;
		soundEffectStop = copy.soundEffectStop;
		actorToLookAt = copy.actorToLookAt;
		newCharacterContext = copy.newCharacterContext;
		animationName = copy.animationName;
		shotID = copy.shotID;
		endCamControlAutomatically = copy.endCamControlAutomatically;
		sceneEventID = copy.sceneEventID;
		overlayType = copy.overlayType;
		overlayAnimationTime = copy.overlayAnimationTime;
		lookActionType = copy.lookActionType;
		lookAtTargetID = copy.lookAtTargetID;
		fadeIn = copy.fadeIn;
		fadeTime = copy.fadeTime;
		contextSet = copy.contextSet;
	}

	public string GetEditorPreviewString()
	{
		string result = string.Empty;

		// The [!] prefix marks preview text that comes from overrideText instead of a localization
		// key.
		if(localizationID == null || localizationID == string.Empty)
		{
			result = "[!] ";
		}

		return result + GetUnprocessedLocalizedString();
	}

	public string GetLocalizedString(int index)
	{
		// Re-reads and re-splits the text on each call, and an index past the last part throws.
		// Example: "Hello|Bye" has 2 parts, and index 1 gives "Bye".
		return GetDialogParts()[index];
	}

	public int GetDialogPartsCount()
	{
		return GetDialogParts().Length;
	}

	private string GetUnprocessedLocalizedString()
	{
		string rawString;
		// A set localization ID wins; overrideText is used only when the ID is null or empty.
		if (localizationID != null && localizationID != string.Empty)
		{
			rawString = ScriptLocalization.Get(localizationID);
		}
		else
		{
			rawString = overrideText;
		}
		return rawString;
	}
    
	private string[] GetDialogParts()
	{
		return GetUnprocessedLocalizedString().Split(separators);
	}
    
	public virtual void Enter()
	{
		// Every item type first turns off the offscreen-talker UI on the current box.
		RM.os1DialogSystem.GetCurrentDialogBox().SetOffscreenTalkerUI(false);
		switch (type)
		{
			case (Type.Dialog):
				RM.os1CharacterManager.TrySetCharacter(actor);
				RM.os1DialogSystem.GetCurrentDialogBox().SetDialogItem(this);
				// Marks text as reading, so the system's next input speeds up the text instead of
				// advancing.
				RM.os1DialogSystem.OnTextReadingStart();

				//Do look actions while user is reading
				DoLookAction();

				break;
			case (Type.SceneChange):
				if (delivery != null)
				{
					// A delivery overwrites sceneName on this item and becomes DataManager's
					// current delivery before the load.
					sceneName = delivery.scene;
					DataManager.SetCurrentDelivery(delivery);
				}
				
				// Triggers scene events by queuing the level and then playing it.
				RM.sceneManager.OnQueueLevel(sceneName);
				RM.sceneManager.OnPlayQueuedLevel();
				break;
			case Type.BlockChain:
				// onCompleteAction was set by the dialog system just before Enter, so the chained
				// block receives the current block's completion callback.
				RM.os1DialogSystem.StartBlock(blockToChain, onCompleteAction);
				break;
			case Type.MusicCue:

				if (musicAction == MusicAction.StartMusic)
				{
					// Restarts playback: the current track is stopped before the new one is set
					// and started.
					RM.musicManager.StopMusic();
					RM.musicManager.SetMusic(musicTrack);
					RM.musicManager.StartMusic();
				}
				else if (musicAction == MusicAction.StopMusic)
				{
					RM.musicManager.StopMusic();
				}
				else if (musicAction == MusicAction.Unpause)
				{
					RM.musicManager.UnpauseMusic();
				}
				else if (musicAction == MusicAction.Pause)
				{
					RM.musicManager.PauseMusic();
				}
				else if(musicAction == MusicAction.SetTrack)
				{
					RM.musicManager.SetMusic(musicTrack);
				}

				break;
			case Type.SoundCue:
				if (soundEffectStop)
				{
					AudioController.Stop(soundEffectName);
				}
				else
				{
					AudioController.Play(soundEffectName);
				}
				break;
			case Type.LookAction:
				DoLookAction();
				break;
			case Type.ContextSwap:
				// A context set takes precedence; the single actor context is used only when no
				// set is assigned.
				if (contextSet != null)
				{
					RM.os1CharacterManager.SetCharacterContextSet(contextSet);
				}
				else
				{
					RM.os1CharacterManager.SetCharacterContext(actor, newCharacterContext, true);
				}

				break;
			case Type.Animation:
				RM.os1CharacterManager.TryPlayAnimation(actor, animationName);
				break;
			case Type.CameraControl:
				// A timed shot hides the dialog box while the camera holds.
				if(waitTime > 0f)
				{
					RM.os1DialogSystem.GetCurrentDialogBox().HideDialogBox();
				}

				RM.os1CharacterManager.TryCamera(shotID);
				break;
			case Type.CameraControlEnd:
				break;
			case Type.SceneEvent:

				// An empty ID invokes nothing.
				if(sceneEventID != string.Empty)
				{
					OS1SceneEventDatabase.Invoke(sceneEventID);
				}

				break;
			case Type.Overlay:

				// With a positive animation time, the overlay tweens to 1 in a coroutine run on
				// the overlay manager; otherwise it is set to 1 at once.
				if (overlayAnimationTime > 0f)
				{
					RM.os1OverlayManager.StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(overlayType, 1f, overlayAnimationTime, TorvaBexEasing.EaseType.EaseOutExpo));
				}
				else
				{
					RM.os1OverlayManager.SetOverlayProperty(overlayType, 1f);
				}

				break;

			case Type.RefreshActors:
				RM.os1CharacterManager.RefreshAvailableCharacters();
				break;
			case Type.Fade:
				// Hides the box first, then starts the fade with no completion callback.
				RM.os1DialogSystem.GetCurrentDialogBox().HideDialogBox();
				RM.screenFade.StartFade(fadeIn, fadeTime, null);
				break;
			default:
				break;
		}
	}

	private void DoLookAction()
	{
		if (lookActionType == LookActionType.None)
		{

		}
		else if (lookActionType == LookActionType.EveryoneLookAtActor)
		{
			// Every look target is cleared before the speaker is set, so earlier targets do not
			// remain.
			RM.os1CharacterManager.ClearLookAtTargets();

			// With a wait time, the box is hidden and the Twitch sound plays during the pause.
			if (waitTime > 0f)
			{
				RM.os1DialogSystem.GetCurrentDialogBox().HideDialogBox();
				AudioController.Play("Twitch");
			}
			RM.os1CharacterManager.TrySetSpeaker(actorToLookAt);
		}
		else if (lookActionType == LookActionType.LookAtActor)
		{
			// Only this actor's targets are cleared, and only when an actor is assigned.
			if(actor != null)
			{
				RM.os1CharacterManager.ClearLookAtTargets(actor);
			}
			
			if (waitTime > 0f)
			{
				RM.os1DialogSystem.GetCurrentDialogBox().HideDialogBox();
				AudioController.Play("Twitch");
			}
			RM.os1CharacterManager.TrySetActorLook(actor, actorToLookAt);
		}
		else if (lookActionType == LookActionType.EveryoneLookAtTarget)
		{
			// The target is looked up by lookAtTargetID each time the action runs.
			RM.os1CharacterManager.TrySetLookTarget(OS1CharacterLookTarget.GetTargetByID(lookAtTargetID));
		}
		else if (lookActionType == LookActionType.LookAtTarget)
		{
			RM.os1CharacterManager.TrySetLookTarget(actor, OS1CharacterLookTarget.GetTargetByID(lookAtTargetID));
		}
		else if (lookActionType == LookActionType.ClearLookTarget)
		{
			if(actor != null)
			{
				RM.os1CharacterManager.ClearLookAtTargets(actor);
			}
		}
		else if (lookActionType == LookActionType.EveryoneClearLookTarget)
		{
			RM.os1CharacterManager.ClearLookAtTargets();
		}
	}

	public virtual void Exit()
	{

	}
}
