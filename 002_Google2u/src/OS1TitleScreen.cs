/*
 * Controls the title menu. It picks which buttons are visible from the mode and the saved progress
 * in DataManager, then turns the visible ones on or off as a group. Start switches to Festival
 * mode when Globals.festivalMode is set, and the screen is hidden at start and after every scene
 * load. SetTitleScreen(true) refreshes and activates the buttons and may queue a one-time
 * new-items popup. The handlers either confirm through RM.os1popup or set
 * RM.sceneManager.nextLevel and call OnPlayQueuedLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OS1TitleScreen : MonoBehaviour 
{
	#region ENUMS
	public enum Mode
	{
		Normal,
		Festival
	}
	#endregion

	#region FIELDS

	/// <summary>
	/// Defaults to Normal, the first enum value, unless Start sees the festival flag.
	/// </summary>
	private Mode _currentMode;
	/// <summary>
	/// Becomes the saved current delivery on a new game, and its scene is loaded.
	/// </summary>
	public OS1Delivery newGameDelivery;
	public ButtonDeluxe buttonQuit;
	public ButtonDeluxe buttonNewGame;
	public ButtonDeluxe buttonContinue;
	public ButtonDeluxe buttonOptions;
    public ButtonDeluxe buttonLevelSelect;
	public ButtonDeluxe buttonCredits;
	public ButtonDeluxe buttonTrashopedia;

	public GameObject titleScreenHolder;
	public GameObject rightSideHolder;

	#endregion

	#region METHODS

	private void Start()
	{
		RM.titleScreen = this;
		if (Globals.festivalMode == true) {
			_currentMode = Mode.Festival;
		}
		UpdateButtons();

		SceneManager.sceneLoaded += OnSceneLoaded;
		// Starts hidden, and only SetTitleScreen(true) shows it.
		SetTitleScreen(false);
	}

	private void OnSceneLoaded(Scene scn, LoadSceneMode mode)
	{
		SetTitleScreen(false);
	}

	public void SetTitleScreen(bool visible)
	{
		titleScreenHolder.SetActive(visible);
		rightSideHolder.SetActive(visible);
		if (visible == true) {
            // Visibility is set first because ActivateAllButtons checks isActiveAndEnabled. In
            // Normal mode this also overrides rightSideHolder, which was just shown, so it stays
            // visible only after the game is complete.
            UpdateButtons();
            ActivateAllButtons();
			if (DataManager.GetGameComplete() == true && DataManager.GetNewItemsPopupShown() == false)
			{
				StartCoroutine(SetNewItemsPopupRoutine());
			}
		}
	}

	private IEnumerator SetNewItemsPopupRoutine()
	{
		// Waits two frames before opening the popup.
		yield return 0;
		yield return 0;

		RM.os1popup.StartPopup(Utils.GetLoc("Menus/NEWITEMS_POPUP_TITLE"), 
			Utils.GetLoc("Menus/NEWITEMS_POPUP_DESC"), 
            Utils.GetLoc("Menus/YES"),
            Utils.GetLoc("Menus/NO"), 
			delegate {
				OnPressButtonTrashopedia();
			}, 
			delegate {
				Debug.Log("Skipped Trash");
			}
		);

		// The flag is set as soon as the popup opens, not on an answer, so both choices count as
		// shown and it will not appear again.
		DataManager.SetNewItemsPopupShown(1);
    }

    #region BUTTON MANAGEMENT

    private void UpdateButtons()
	{
		if (_currentMode == Mode.Normal) {
			buttonQuit.gameObject.SetActive(true);
			buttonNewGame.gameObject.SetActive(true);
			buttonOptions.gameObject.SetActive(true);
            // Continue appears only when the saved delivery index is above zero.
            buttonContinue.gameObject.SetActive(DataManager.GetCurrentDelivery() > 0);
			buttonLevelSelect.gameObject.SetActive(DataManager.GetGameComplete());
			buttonCredits.gameObject.SetActive(DataManager.GetGameComplete());
			buttonTrashopedia.gameObject.SetActive(DataManager.GetGameComplete());
			rightSideHolder.SetActive(DataManager.GetGameComplete());
		} else if (_currentMode == Mode.Festival) {
			buttonQuit.gameObject.SetActive(false);
			buttonNewGame.gameObject.SetActive(true);
			buttonOptions.gameObject.SetActive(true);
            buttonContinue.gameObject.SetActive(false);
        } 
    }

	/// <summary>
	/// Only buttons that are currently active and enabled are switched, so hidden buttons are
	/// skipped.
	/// </summary>
	private void ActivateAllButtons()
	{
		if (buttonQuit.isActiveAndEnabled == true) {
			buttonQuit.SetButtonActive(true);
		}
		if (buttonOptions.isActiveAndEnabled == true) {
			buttonOptions.SetButtonActive(true);
		}
        if (buttonContinue.isActiveAndEnabled == true) {
			buttonContinue.SetButtonActive(true);
		}
		if (buttonNewGame.isActiveAndEnabled == true) {
			buttonNewGame.SetButtonActive(true);
		}
		if (buttonLevelSelect.isActiveAndEnabled == true) {
			buttonLevelSelect.SetButtonActive(true);
		}
		if (buttonCredits.isActiveAndEnabled == true) {
			buttonCredits.SetButtonActive(true);
		}
		if (buttonTrashopedia.isActiveAndEnabled == true) {
			buttonTrashopedia.SetButtonActive(true);
		}
	}

	private void DeactivateAllButtons()
	{
		if (buttonQuit.isActiveAndEnabled == true) {
			buttonQuit.SetButtonActive(false);
		}
		if (buttonNewGame.isActiveAndEnabled == true) {
			buttonNewGame.SetButtonActive(false);
		}
		if (buttonOptions.isActiveAndEnabled == true) {
			buttonOptions.SetButtonActive(false);
		}
        if (buttonContinue.isActiveAndEnabled == true) {
			buttonContinue.SetButtonActive(false);
		}
		if (buttonLevelSelect.isActiveAndEnabled == true) {
			buttonLevelSelect.SetButtonActive(false);
		}
		if (buttonCredits.isActiveAndEnabled == true) {
			buttonCredits.SetButtonActive(false);
		}
		if (buttonTrashopedia.isActiveAndEnabled == true) {
			buttonTrashopedia.SetButtonActive(false);
		}
	}

	#endregion

	#region INPUTS

	public void OnPressButtonQuit()
	{
		Debug.Log("Pressed Quit");
		RM.os1popup.StartPopup(
            "Menus/QUIT_MESSAGE", 
            "Menus/QUIT_CONFIRM", 
            "Menus/QUIT", 
            "Menus/CANCEL", 
			delegate {
				QuitToDesktop();	
			}, 
			delegate {
			}
		);
	}

	private void QuitToDesktop()
	{
		// Buttons are switched off before quitting, so no further presses register.
		DeactivateAllButtons();
		Application.Quit();
	}
	
	public void OnPressButtonNewGame()
	{
		Debug.Log("Pressed New Game");
		// The overwrite warning appears only when progress exists outside festival mode. "No"
		// passes a null callback.
		if (DataManager.GetCurrentDelivery() > 0 && _currentMode != Mode.Festival) {
			RM.os1popup.StartPopup(
				"Menus/TITLESCREEN_NEWGAME",
				"Menus/TITLESCREEN_OVERWRITESAVE",
                "Menus/OKAY",
                "Menus/NO",
				delegate {
					OnConfirmedNewGame();
				},
				null
			);
		} else {
			OnConfirmedNewGame();
		}
	}

	public void OnConfirmedNewGame()
	{
		// Clears the cutscene flag and stores the new delivery before queuing its scene.
		DataManager.SetHasSeenGameOverCutscene(0);
		DataManager.SetCurrentDelivery(newGameDelivery);
		RM.sceneManager.nextLevel = newGameDelivery.scene;
		RM.sceneManager.OnPlayQueuedLevel();
	}

	public void OnPressButtonContinue()
	{
		// Buttons are switched off first so none stay pressable while the level loads.
		DeactivateAllButtons();
		Debug.Log("Pressed Continue");
		OS1Delivery currentDelivery = DataManager.GetCurrentDeliveryData();
		// A delivery with a messageBeforePlay routes to the fixed scene "999ft" instead of its own
		// scene.
		if (currentDelivery.messageBeforePlay != null) {
			RM.sceneManager.nextLevel = "999ft";
		} else {
			RM.sceneManager.nextLevel = DataManager.GetCurrentDeliveryData().scene;
		}
		RM.sceneManager.OnPlayQueuedLevel();
	}

	public void OnPressButtonOptions()
	{
		Debug.Log("Pressed Options");
        // Pauses first, then switches the pause menu to its Options state.
        RM.pauseMenu.PauseGame();
        RM.pauseMenu.SetState(OS1OptionsMenu.State.Options, false);

    }

    public void OnPressButtonLevelSelect()
	{
		RM.os1LevelSelect.SetLevelSelectWindow(true, true);
	}

	public void OnPressButtonCredits()
	{
		RM.sceneManager.OnQueueLevel("scn_credits");
		RM.sceneManager.OnPlayQueuedLevel();
	}

	public void OnPressButtonTrashopedia()
	{
		// Pauses before opening the inventory window.
		RM.pauseMenu.PauseGame();
		RM.os1InventoryManager.SetInventoryWindow(true, false, true);
	}
	#endregion

	#endregion
}
