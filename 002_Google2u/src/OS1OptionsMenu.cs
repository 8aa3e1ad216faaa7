/*
 * Runs the in-game pause menu: it opens and closes over the game, switches between the profile,
 * options and inventory pages, and applies and saves audio, gamepad, quality, window and language
 * settings. Update polls the pause input and calls PauseGame, which toggles the menu. PauseGame
 * freezes or resumes time and music, then calls SetState to move the menu and set the tab buttons
 * for the chosen page. _currentState, _isPaused and the volume fields are shared:
 * UpdatePauseMenuSFX reads them to decide which audio categories are audible. Update also reads
 * them to fade the background in or out. Start must run first: it builds the background springs,
 * loads saved settings and forces the Closed state.
 */
using System.Collections.Generic;
using UnityEngine;

public class OS1OptionsMenu : MonoBehaviour
{
    ///ENUMS AND CONST///
    public enum State
    {
        /// <summary>
        /// Starting value of _currentState. PauseGame treats any other state as open and closes the
        /// menu.
        /// </summary>
        Closed,
        Profile,
        Options,
        Inventory
    };

    ///INSPECTOR///
    public GameObject holder;
    public GameObject profileHolder;
    public GameObject optionsHolder;
    /// <summary>
    /// Slid by MoveMenu: left by animateXDist for Options, down by animateXDist for Closed, and
    /// back to its start for Profile and Inventory.
    /// </summary>
    public Transform menuMover;
    public GameObject pauseHUDButton;
    /// <summary>
    /// Recorded in Start after optionsHolder has been shifted. Every MoveMenu target is an offset
    /// from this point.
    /// </summary>
    private Vector3 moverStartPosition;
    /// <summary>
    /// Handle of the running slide, kept so a later MoveMenu call can stop it before starting
    /// another.
    /// </summary>
    private Coroutine _animEase;

    //animator
    public Animator animator;

    //profile
    public OS1HudStateButton profileButton;
    public OS1HudStateButton optionsButton;
    public OS1HudStateButton closeButton;
    public OS1HudStateButton quitButton;

    public GameObject audioOptionsHolder;
    public GameObject graphicsOptionsHolder;
    public GameObject gamepadOptionsHolder;
    public GameObject xboxOptionsHolder;

    /// <summary>
    /// Built in SetupResolutionOptionBox. Its selected entry is what the set, windowed and
    /// fullscreen buttons apply.
    /// </summary>
    private OS1OptionBox<OS1Resolution> resoOptionBox;
    public SuperTextMesh resoOptionText;

    public GameObject resoButtonTemplate;
    public Transform resoButtonHolder;
    //language option
    private OS1OptionBox<OS1Language> languageOptionBox;
    public SuperTextMesh languageOptionText;
    /// <summary>
    /// SetState reads this before overwriting it, so the state being left decides the change sound,
    /// closing the inventory window and restarting the dirt particles.
    /// </summary>
    private State _currentState = State.Closed;
    /// <summary>
    /// Set true by every open state and false by Closed. UpdatePauseMenuSFX and Update use it to
    /// pick the audible audio categories and the direction of the background fade.
    /// </summary>
    private bool _isPaused = false;
    public float resoButtonColumnSpacing = 0.2f;
    public float resoButtonRowSpacing = 1;
    /// <summary>
    /// Distance used both for the menu slide and for offsetting optionsHolder in Start.
    /// </summary>
    private float animateXDist = 20;

    //RENDER BG
    public RenderTexture bgRenderTex;
    /// <summary>
    /// Created lazily by UpdateRenderTex and kept disabled, so it renders only when Render is
    /// called.
    /// </summary>
    private Camera bgRenderCam;
    /// <summary>
    /// Instance material taken from bgRenderer in Start. Update drives its _Alpha and wiggle
    /// properties from bgT.
    /// </summary>
    private Material bgMat;
    public Renderer bgRenderer;
    public AnimationCurve bgAlphaCurve;
    public AnimationCurve bgWiggleCurve;
    public ParticleSystem dirtParticles;

    //SFX SLIDER
    public ButtonDeluxe[] SFXButtons;
    //MUSIC SLIDER
    public ButtonDeluxe[] MusicButtons;

    public ButtonDeluxe[] QualityButtons;
    public ButtonDeluxe[] GamepadSensitivityButtons;

    public ButtonDeluxe SFXMuteButton;
    public ButtonDeluxe MusicMuteButton;
    public ButtonDeluxe[] RumbleButtons;
    public Color buttonActivatedColor = Color.green;
    public Color buttonDeactivatedColor = Color.grey;
    public Color buttonMuteColor = Color.red;

    public ButtonDeluxe windowedButton;
    public ButtonDeluxe fullscreenButton;
    private bool fullscreen = false;

    public ButtonDeluxe depthOfFieldButton;

    private bool depthOfField = true;

    public SuperTextMesh versionNumberText;

    public GameObject debugMenuHolder;
    private bool _disableOptionsMenu = false;

    //background
    public Transform[] bgDetails;
    public float bgDetailsSpringAngFreq;
    public float bgDetailsSpringDamping;

    /// <summary>
    /// One spring per bgDetails entry, at the same index. Update copies each spring's position to
    /// its transform.
    /// </summary>
    private SpringVector3[] bgDetailsSprings;
    private Vector3[] bgDetailsStartPositions;

    //stats
    public SuperTextMesh statsNameText;
    public SuperTextMesh statsJobText;
    public SuperTextMesh statsLocationText;

    public Renderer statsXPBar;
    private Material statsXPBarMat;
    /// <summary>
    /// Shader property that UpdateStatsXPBar sets to the bar's fill amount.
    /// </summary>
    private string statsXPKey = "_Cutoff";

    //more buttons
    public ButtonDeluxe trashopediaButton;
    public ButtonDeluxe restartLevelButton;

    //PauseButton in HUD
    public GameObject pauseButton;


    /// <summary>
    /// Unscaled seconds that Back has been held on the Profile page. Reaching debugHoldTimerMax
    /// opens the debug menu.
    /// </summary>
    private float debugHoldTimer = 0f;
    private float debugHoldTimerMax = 1f;
    /// <summary>
    /// Background fade progress in unscaled seconds. It grows while paused and shrinks at 0.8 per
    /// second while closed. PauseGame resets it to 0 on open and 0.25 on close.
    /// </summary>
    private float bgT;

    /// <summary>
    /// Multiplier on musicVol for the pause-menu AudioSource volume.
    /// </summary>
    private const float PAUSE_MENU_MUSIC_VOLUME = 0.54f;

    /// <summary>
    /// Slider index from 0 to 4, kept in step with sfxVol through volume = (index + 1) / 5, so
    /// index 4 means 1.0.
    /// </summary>
    private int sfxInt = 4;
    private float sfxVol = 1f;

    private bool sfxMute = false;
    private bool musicMute = false;

    private int musicInt = 4;


    private float musicVol = 1f;
    private AudioSource _pauseMenuMusic;
    /// <summary>
    /// Extra scale on the Music and Music_Pause category volumes. For example, musicVol 1.0 gives a
    /// category volume of 0.75.
    /// </summary>
    private const float MUSIC_VOLUME_TWEAK = 0.75f;
    private int qualityInt = 3;

    /// <summary>
    /// Previous slider index. It is compared so that pressing the same button again plays no
    /// preview sound.
    /// </summary>
    private int lastSfxInt = 4;
    private int lastMusicInt = 4;
    private int gamepadSensitivity = 3;
    private int lastGamepadSensitivity = 4;

    #region ResolutionFunctions
    /// <summary>
    /// Renders one frame of the main camera's view into bgRenderTex for the pause background. Does
    /// nothing until Start has set bgMat.
    /// </summary>
    private void UpdateRenderTex()
    {
        if (bgMat == null)
        {
            return;
        }

        if (!bgRenderCam)
        {
            // Parented to this object so the helper camera shares its lifetime.
            GameObject temp = new GameObject("Temp Cam");
            temp.transform.SetParent(transform);
            bgRenderCam = temp.AddComponent<Camera>();
        }

        // CopyFrom takes all settings from the main camera, so the target texture and the disabled
        // flag must be set again after it.
        bgRenderCam.CopyFrom(RM.mainCamera);
        bgRenderCam.targetTexture = bgRenderTex;
        // Disabled so it does not render every frame. The explicit Render below takes a single
        // snapshot.
        bgRenderCam.enabled = false;
        bgRenderCam.Render();
    }

    /// <summary>
    /// Builds the language picker and preselects the entry matching the current language. With no
    /// match index 0 is used; with several matches the last one wins.
    /// </summary>
    private void SetupLanguageOptionBox()
    {
        //normal time scaled 
        languageOptionBox = new OS1OptionBox<OS1Language>();
        languageOptionBox.textOptions = languageOptionText;

        int current = 0;
        List<OS1Option<OS1Language>> options = OS1LanguageSelect.GetLanguageOptions();

        for (int i = 0; i < options.Count; i++)
        {
            if (options[i].value.language == OS1LanguageSelect.GetCurrentLanguage())
            {
                current = i;
            }
        }

        languageOptionBox.SetupOptionBox(options, current);
    }

    /// <summary>
    /// Re-syncs the picker to the saved preference each time Options opens, so unconfirmed
    /// increment or decrement choices are dropped. With no match the selection stays as it was.
    /// </summary>
    private void UpdateSelectedLanguage()
    {
        for (int i = 0; i < languageOptionBox.GetOptions().Count; i++)
        {
            if (languageOptionBox.GetOptions()[i].value.language == DataManager.preferenceData.language)
            {
                languageOptionBox.SetSelectedOption(i);
            }
        }
    }

    /// <summary>
    /// The initial selection comes from the resolution manager's current resolution.
    /// </summary>
    private void SetupResolutionOptionBox()
    {
        //normal time scaled 

        resoOptionBox = new OS1OptionBox<OS1Resolution>();
        resoOptionBox.textOptions = resoOptionText;

        resoOptionBox.SetupOptionBox(RM.os1ResolutionManager.GetResolutionOptions(),
            RM.os1ResolutionManager.GetCurrentResolution());
    }

    private void ResetResolutionOptionBox()
    {
    }
    #endregion

    #region Background

    /// <summary>
    /// Sets each detail spring's target to its start position when on, or pushed 8 units outward
    /// from the local origin when off. For example, a start of (3, 4, 0) becomes 0.6/0.8 × 8 added,
    /// giving (7.8, 10.4, 0). With force the spring jumps there instead of easing. A detail at the
    /// origin normalizes to a zero direction and does not move.
    /// </summary>
    public void SetBGDetails(bool on, bool force)
    {
        for (int i = 0; i < bgDetailsSprings.Length; i++)
        {
            Vector3 p = bgDetailsStartPositions[i];
            if (!on)
            {
                Vector3 dir = (bgDetailsStartPositions[i] - Vector3.zero).normalized;
                p = bgDetailsStartPositions[i] + dir * 8f;
            }

            bgDetailsSprings[i].TargetValue = p;
            if (force)
                bgDetailsSprings[i].CurrentPos = p;
        }


    }

    #endregion

    //NAVIGATION
    private void MoveMenu(State newState, bool force = false)
    {
        // Activated first so the slide is visible even after a previous close hid the mover.
        menuMover.gameObject.SetActive(true);

        // Duration in seconds of the eased slide.
        float animTime = 0.4f;
        //stash left, or right?

        Vector3 sP = menuMover.localPosition;
        Vector3 dP = moverStartPosition;


        if (newState == State.Options)
            dP = moverStartPosition + new Vector3(-animateXDist, 0f);
        else if (newState == State.Closed)
            dP = moverStartPosition + new Vector3(0f, -animateXDist);

        // Stops a slide still in progress so two eases don't fight over menuMover's position.
        if (_animEase != null)
            TorvaBexEasing.StopEase(menuMover, _animEase);

        // With force no easing runs and the position is left as is. A forced Closed hides
        // menuMover and holder at once.
        if (force)
        {
            if (newState == State.Closed)
            {
                menuMover.gameObject.SetActive(false);
                holder.SetActive(false);
            }
        }
        else
        {
            // On close, menuMover and holder are hidden only in the completion callback, so the
            // slide-out stays visible until it ends.
            _animEase = TorvaBexEasing.EaseLocalPosition(menuMover, sP, dP, animTime, TorvaBexEasing.EaseType.EaseOutExpo,
                () =>
                {
                    if (newState == State.Closed)
                    {
                        menuMover.gameObject.SetActive(false);
                        holder.SetActive(false);
                    }
                });
        }
    }

    /// <summary>
    /// Central switch for pages. It moves the menu, then sets the tab buttons and pause flag for
    /// the new state, then tidies up based on the previous state, and stores the new state last. A
    /// call with the same state runs all of it again.
    /// </summary>
    public void SetState(State newState, bool force = false)
    {
        // Holder is shown for every state, including Closed; the close slide hides it again when
        // it finishes.
        holder.SetActive(true);

        // While the options menu is disabled, a request for Options becomes Profile.
        if (_disableOptionsMenu && newState == State.Options)
        {
            Debug.Log("Options disabled!");
            newState = State.Profile;
        }

        MoveMenu(newState, force);

        if (newState == State.Options)
        {
            //play options select sound
            if (_currentState != State.Closed)
                AudioController.Play("Option Change");

            UpdateSelectedLanguage();

            animator.SetBool("MenuHidden", false);
            // The tab of the page being shown gets the deactivated color and the Disabled state.
            // The other tab gets the activated color and stays readable.
            profileButton._button.SetNormalColor(buttonActivatedColor);
            optionsButton._button.SetNormalColor(buttonDeactivatedColor);

            profileButton.SetState(OS1HudStateButton.State.Read, force);
            optionsButton.SetState(OS1HudStateButton.State.Disabled, force);
            closeButton.SetState(OS1HudStateButton.State.Read, force);

            // The quit button is driven only when it is active, so a hidden quit button stays
            // hidden.
            if (quitButton.gameObject.activeSelf)
                quitButton.SetState(OS1HudStateButton.State.Read, force);

            _isPaused = true;
        }
        else if (newState == State.Profile)
        {
            if (_currentState != State.Closed)
                AudioController.Play("Option Change");

            animator.SetBool("MenuHidden", false);
            profileButton._button.SetNormalColor(buttonDeactivatedColor);
            optionsButton._button.SetNormalColor(buttonActivatedColor);

            profileButton.SetState(OS1HudStateButton.State.Disabled, force);
            optionsButton.SetState(OS1HudStateButton.State.Read, force);
            closeButton.SetState(OS1HudStateButton.State.Read, force);

            if (quitButton.gameObject.activeSelf)
                quitButton.SetState(OS1HudStateButton.State.Read, force);

            _isPaused = true;

            // With options disabled both tabs are hidden, overriding the states just set.
            if (_disableOptionsMenu)
            {
                Debug.Log("Disable options menu");
                optionsButton.SetState(OS1HudStateButton.State.Hidden, force);
                profileButton.SetState(OS1HudStateButton.State.Hidden, force);
            }

            // Trashopedia is offered only past delivery 2; for example, delivery 3 shows it.
            trashopediaButton.SetButtonActive(DataManager.GetCurrentDelivery() > 2, false);
            // Restart needs level settings whose delivery data appears in level select, and no
            // scene load in progress. Any null in that chain disables the button.
            restartLevelButton.SetButtonActive(RM.levelSettings != null 
                                               && RM.levelSettings.deliveryData != null 
                                               && RM.levelSettings.deliveryData.appearInLevelSelect 
                                               && !RM.sceneManager.GetIsLoadingScene(), false);

            UpdateStats();
        }else if (newState == State.Inventory)
        {
            // Opens the inventory window. The last flag is false only on the results screen.
            RM.os1InventoryManager.SetInventoryWindow(true, false, !IsOnResultsScreen());
            _isPaused = true;
        }
        else if (newState == State.Closed)
        {
            // The cursor position saved here is restored by the block further down the next time
            // the menu opens from Closed.
            RM.raycast.SaveGamepadCursorPosition();

            profileButton.SetState(OS1HudStateButton.State.Hidden, force);
            optionsButton.SetState(OS1HudStateButton.State.Hidden, force);
            closeButton.SetState(OS1HudStateButton.State.Hidden, force);

            if (quitButton.gameObject.activeSelf)
                quitButton.SetState(OS1HudStateButton.State.Hidden, force);

            _isPaused = false;

            animator.SetBool("MenuHidden", true);

            ResetResolutionOptionBox();
        }

        // Leaving Inventory for any other state closes the inventory window.
        if (newState != State.Inventory && _currentState == State.Inventory)
        {
            RM.os1InventoryManager.SetInventoryWindow(false,false,false);
        }

        // Runs only when opening from Closed: restores the saved gamepad cursor and restarts the
        // dirt particles from empty.
        if (_currentState == State.Closed)
        {
            RM.raycast.RecallGamepadCursorPosition();
            dirtParticles.Clear();
            dirtParticles.Stop();
            dirtParticles.Play();
        }

        // Stored last so every check above sees the state being left.
        _currentState = newState;
    }

    public bool GetIsPaused()
    {
        return _isPaused;
    }

    /// <summary>
    /// Colors a row of buttons. As a slider, every button up to and including index gets the
    /// activated color, or the mute color when active is false, and the rest revert; for example,
    /// index 2 on five buttons colors 0, 1 and 2. As a toggle set, only the button at index is
    /// colored. An index below 0 colors none, and an index past the end colors all.
    /// </summary>
    private void UpdateButtonSet(ButtonDeluxe[] buttonArray, int index, bool active = true, bool isToggleSet = false)
    {
        for (int i = 0; i < buttonArray.Length; i++)
        {
            if (isToggleSet)
            {
                if (i == index)
                    buttonArray[i].SetNormalColor(buttonActivatedColor);
                else
                    buttonArray[i].RevertNormalColor();
                continue;
            }

            if (i <= index)
            {
                buttonArray[i].SetNormalColor(active ? buttonActivatedColor : buttonMuteColor);
            }
            else
            {
                buttonArray[i].RevertNormalColor();
            }
        }
    }

    /// <summary>
    /// Maps the slider index to a volume: i = 2 gives 3/5 = 0.6. Category volumes are refreshed
    /// through UpdatePauseMenuSFX, which applies the pause and mute state.
    /// </summary>
    public void OnPressButtonSFX(int i)
    {
        sfxInt = i;
        sfxVol = (sfxInt + 1) / 5f;
        UpdatePauseMenuSFX();

        DataManager.SetSFXLevel(sfxVol);

        // The preview sound plays only when the level actually changed.
        if (sfxInt != lastSfxInt)
        {
            AudioController.Play("Option SFX");
        }

        UpdateButtonSet(SFXButtons, sfxInt);

        lastSfxInt = sfxInt;
    }

    /// <summary>
    /// Toggles mute and saves it. Then it recolors the mute button and the SFX row, which uses the
    /// mute color while muted.
    /// </summary>
    public void OnPressButtonSFXMute()
    {
        sfxMute = !sfxMute;
        DataManager.SetSFXMute(sfxMute);

        UpdateMuteButtons();

        AudioController.SetCategoryVolume("SFX", sfxVol * (sfxMute ? 0f : 1f));
        UpdateButtonSet(SFXButtons, sfxInt, !sfxMute);
        UpdatePauseMenuSFX();
    }

    public void OnPressButtonMusicMute()
    {
        musicMute = !musicMute;
        DataManager.SetMusicMute(musicMute);

        UpdateMuteButtons();

        // Muting multiplies by 0, so musicVol is kept and comes back on unmute.
        AudioController.SetCategoryVolume("Music", musicVol * MUSIC_VOLUME_TWEAK * (musicMute ? 0f : 1f));
        UpdatePauseMenuSFX();
        UpdateButtonSet(MusicButtons, musicInt, !musicMute);
    }

    /// <summary>
    /// The index is saved, shown on the row and passed to RM.raycast.
    /// </summary>
    public void OnPressButtonSensitivity(int i)
    {
        gamepadSensitivity = i;

        DataManager.SetGamepadSensitivity(i);

        if (lastGamepadSensitivity != gamepadSensitivity)
        {
            AudioController.Play("Option SFX");
        }

        UpdateButtonSet(GamepadSensitivityButtons, gamepadSensitivity);
        RM.raycast.SetGamepadSensitivity(gamepadSensitivity);

        lastGamepadSensitivity = gamepadSensitivity;
    }

    /// <summary>
    /// Flips depth of field, updates the global flag and saves it as 1 or 0.
    /// </summary>
    public void OnPressButtonDepthOfField()
    {
        depthOfField = !depthOfField;
        Globals.useDepthOfField = depthOfField;

        int onOff = 0;
        if (depthOfField)
            onOff = 1;

        DataManager.SetDepthOfField(onOff);

        AudioController.Play("Option Select");

        UpdateDepthOfFieldButton();
    }

    private void UpdateDepthOfFieldButton()
    {
    }

    /// <summary>
    /// Same mapping as SFX: index 4 gives 1.0. The Music category gets musicVol × 0.75, for example
    /// 0.6 × 0.75 = 0.45 for index 2, or 0 when muted.
    /// </summary>
    public void OnPressButtonMusic(int i)
    {
        musicInt = i;
        musicVol = (musicInt + 1) / 5f;

        AudioController.SetCategoryVolume("Music", musicVol * MUSIC_VOLUME_TWEAK * (musicMute ? 0f : 1f));
        DataManager.SetMusicLevel(musicVol);

        if (musicInt != lastMusicInt)
        {
            // The preview plays at the new volume and is silent when muted.
            AudioController.Play("Option Music", musicVol * (musicMute ? 0f : 1f));
        }
        UpdatePauseMenuSFX();
        UpdateButtonSet(MusicButtons, musicInt);
        lastMusicInt = musicInt;
    }

    /// <summary>
    /// Rumble on highlights button 0 and rumble off highlights button 1, as a toggle set.
    /// </summary>
    public void OnPressButtonRumble(bool rumbleOn)
    {
        DataManager.SetDeviceRumble(rumbleOn);
        UpdateButtonSet(RumbleButtons, rumbleOn ? 0:1, true, true);
    }

    /// <summary>
    /// Steps the picker forward. Nothing is applied until OnPressLanguageSet is confirmed.
    /// </summary>
    public void OnPressIncrementLanguage()
    {
        languageOptionBox.SetSelectedOption(true);
    }

    public void OnPressDecrementLanguage()
    {
        languageOptionBox.SetSelectedOption(false);
    }

    /// <summary>
    /// Ignored while a scene is loading. On confirm it applies the selected language, and if a game
    /// exists it resets it and toggles the menu with PauseGame.
    /// </summary>
    public void OnPressLanguageSet()
    {
        if (!RM.sceneManager.GetIsLoadingScene())
        {
            RM.os1popup.StartPopup(
                "Menus/LANGUAGE_POPUP_TITLE",
                "Menus/LANGUAGE_POPUP_DESC",
                "Menus/YES",
                "Menus/CANCEL",
                () =>
                {
                    ChangeLanguage(languageOptionBox.GetSelectedOption());
                    AudioController.Play("Option Select");

                    //RELOAD CURRENT LEVEL, AND RESET STATE:
                    if (RM.game != null)
                    {
                        RM.game.ResetGame();
                        PauseGame();
                    }
                },
                () =>
                {
                    Debug.Log("Cancelled language change");
                });
        }
    }

    /// <summary>
    /// Steps the resolution picker. The new choice is applied only by the set, windowed or
    /// fullscreen buttons.
    /// </summary>
    public void OnPressIncrementResolution()
    {
        resoOptionBox.SetSelectedOption(true);

    }
    public void OnPressDecrementResolution()
    {
        resoOptionBox.SetSelectedOption(false);

    }
    public void OnPressResolutionSet()
    {
        ChangeResolution(resoOptionBox.GetSelectedOption());
        AudioController.Play("Option Select");
    }

    //test to see if we can press resolution buttons
    public void OnPressButtonResolution()
    {
        ChangeResolution(resoOptionBox.GetSelectedOption());
        AudioController.Play("Option Select");
    }

    /// <summary>
    /// The mode flag is set before ChangeResolution so the chosen resolution is applied windowed.
    /// </summary>
    public void OnPressButtonWindowed()
    {
        fullscreen = false;
        ChangeResolution(resoOptionBox.GetSelectedOption());

        AudioController.Play("Option Select");

    }

    public void OnPressButtonFullscreen()
    {
        fullscreen = true;

        ChangeResolution(resoOptionBox.GetSelectedOption());

        AudioController.Play("Option Select");

    }

    /// <summary>
    /// Saves the quality index and sets the MSAA sample count. Indexes 0 and 1 give none, 2 gives
    /// 2x, 3 gives 4x, and any other index gives none. It also plays the select sound, including
    /// when LoadSettings calls it at start.
    /// </summary>
    public void OnPressButtonQuality(int i)
    {
        DataManager.SetQualityLevel(i);
        qualityInt = i;
        UpdateButtonSet(QualityButtons, qualityInt);

        int aa = 0;
        if (i == 0)
        {
            //Quality Setting low
            aa = 0;
        }
        else if (i == 1)
        {
            //Quality Setting medium
            aa = 0;
        }
        else if (i == 2)
        {
            //Quality Setting high
            aa = 2;
        }
        else if (i == 3)
        {
            //Quality Setting highest
            aa = 4;
        }

        QualitySettings.antiAliasing = aa;

        // The shadow flag comes from the platform settings, not from the index.
        Globals.enableShadows = OS1PlatformSettings.GetEnableShadows();

        AudioController.Play("Option Select");
    }

    public void OnPressProfileButton()
    {
        SetState(State.Profile);
    }



    public void OnPressOptionsButton()
    {
        SetState(State.Options);
    }

    /// <summary>
    /// Closes through PauseGame, which closes because the menu is open.
    /// </summary>
    public void OnPressCloseButton()
    {
        PauseGame();
    }

    /// <summary>
    /// Confirm deletes through OnPressDeleteSaveConfirmButton; cancel only logs.
    /// </summary>
    public void OnPressDeleteSaveButton()
    {

        AudioController.Play("Option Select");

        RM.os1popup.StartPopup(
            "Menus/DELETESAVE_BUTTON",
            "Menus/DELETESAVE_POPUP",
            "Menus/YES",
            "Menus/CANCEL",
            () =>
            {
                OnPressDeleteSaveConfirmButton();
            },
            () =>
            {
                Debug.Log("Cancelled Delete Save Action");
            });
    }

    /// <summary>
    /// Deletes the save, closes the menu, then resets the game through the scene manager.
    /// </summary>
    public void OnPressDeleteSaveConfirmButton()
    {
        DataManager.DeleteSave();
        AudioController.Play("Unpause");
        OnPressCloseButton();

        RM.sceneManager.OnResetGame();
    }


    /// <summary>
    /// Polls pause, debug-menu and cancel input, advances the background fade and moves the
    /// background details. All timing uses unscaled delta time because the open menu sets timeScale
    /// to 0.
    /// </summary>
    private void Update()
    {
        // Pause toggles the menu unless a popup is showing.
        if (RM.bindings.playerActions.Pause.WasPressed && !RM.os1popup.GetIsShowing())
        {
            PauseGame();
        }

        // The debug menu exists only in non-shipping builds on the Profile page. Any other state
        // hides it.
        if (_currentState == State.Profile && !Globals.shipping)
        {
            if (debugMenuHolder.activeSelf)
            {
                if (RM.bindings.playerActions.Back.WasPressed)
                {
                    debugMenuHolder.SetActive(false);
                    debugHoldTimer = 0;

                    AudioController.Play("Option Select");
                }

            }
            else
            {
                // Holding Back for debugHoldTimerMax seconds opens the menu; releasing early
                // resets the timer.
                if (RM.bindings.playerActions.Back.IsPressed)
                {
                    debugHoldTimer += 1f * Time.unscaledDeltaTime;
                    if (debugHoldTimer >= debugHoldTimerMax)
                    {
                        debugMenuHolder.SetActive(true);
                        AudioController.Play("Option Select");
                    }
                }
                else
                {
                    debugHoldTimer = 0;
                }
            }
        }
        else
        {
            debugMenuHolder.SetActive(false);
        }

        if (GetIsPaused())
        {
            if (RM.bindings.playerActions.Cancel.WasPressed && !RM.os1popup.GetIsShowing())
            {
                // Cancel in the inventory leaves through the close-trashopedia path. Elsewhere it
                // closes the menu.
                if (_currentState == State.Inventory)
                {
                    OnPressCloseTrashopediaButton();
                }
                else
                {
                    PauseGame();
                }
            }

            // Fade-in: _Alpha eases from 0 toward 1 as bgT grows. The wiggle follows bgWiggleCurve
            // and its offset drifts 0.004 per second.
            bgT += 1f * Time.unscaledDeltaTime;
            bgMat.SetFloat("_Alpha", TorvaBexEasing.EaseOutExpo(0f, 1f, bgT));

            bgMat.SetFloat("_WiggleAmount", bgWiggleCurve.Evaluate(bgT));
            bgMat.SetFloat("_WiggleOffset", bgT * 0.004f);
            // Particles are stepped by hand with unscaled time so they keep moving at timeScale 0.
            // The restart flag is false.
            dirtParticles.Simulate(Time.unscaledDeltaTime, true, false);
        }
        else
        {
            // Fade-out runs at 0.8 per second from where PauseGame left bgT, which is 0.25 on
            // close.
            bgT -= 0.8f * Time.unscaledDeltaTime;
            bgMat.SetFloat("_WiggleAmount", TorvaBexEasing.EaseOutExpo(0f, 1f, bgT));
            bgMat.SetFloat("_Alpha", TorvaBexEasing.EaseOutExpo(0f, 1f, bgT));
        }

        // Springs advance every frame, open or closed, so details keep easing toward the targets
        // set by SetBGDetails.
        for (int i = 0; i < bgDetailsSprings.Length; i++)
        {
            bgDetailsSprings[i].Update();
            bgDetails[i].localPosition = bgDetailsSprings[i].CurrentPos;
        }

    }

    /// <summary>
    /// Recreates the pause music source if it was destroyed.
    /// </summary>
    private void VerifyPauseMenuMusic()
    {
        if (_pauseMenuMusic == null)
        {
            Debug.Log("Somehow the pause menu music got stomped");
            InstantiatePauseMenuMusic();
        }
    }



    /// <summary>
    /// Routes audio by pause state. While paused, the SFX category is silenced and SFX_Pause and
    /// Music_Pause take the user levels; while closed it is the reverse, and mute zeroes each. The
    /// pause AudioSource gets musicVol × 0.54 while paused, so 1.0 gives 0.54.
    /// </summary>
    private void UpdatePauseMenuSFX()
    {
        AudioController.SetCategoryVolume("SFX", (_isPaused ? 0f : sfxVol) * (sfxMute ? 0f : 1f));
        AudioController.SetCategoryVolume("SFX_Pause", (_isPaused ? sfxVol : 0f) * (sfxMute ? 0f : 1f));
        AudioController.SetCategoryVolume("Music_Pause", (_isPaused ? musicVol : 0f) * (MUSIC_VOLUME_TWEAK) * (musicMute ? 0f : 1f));


        VerifyPauseMenuMusic();
        _pauseMenuMusic.volume = _isPaused ? musicVol * (musicMute ? 0f : 1f) * PAUSE_MENU_MUSIC_VOLUME : 0f;
    }

    /// <summary>
    /// Toggles the menu: any open state closes, and Closed opens to Profile. Closing resumes time
    /// and game music, plays Unpause and pauses the menu music. Opening snapshots the background,
    /// freezes time and unpauses the menu music.
    /// </summary>
    public void PauseGame()
    {
        Debug.Log("Pause");
        if (_currentState != State.Closed)
        {
            SetBGDetails(false,false);

            Time.timeScale = 1f;
            //if we have music apply, unpause it
            if (RM.musicManager)
            {
                RM.musicManager.UnpauseMusic();
            }

            // SetState runs before UpdatePauseMenuSFX so _isPaused is already false when the audio
            // categories switch.
            SetState(State.Closed);

            UpdatePauseMenuSFX();
            Time.timeScale = 1f;
            AudioController.Play("Unpause");

            VerifyPauseMenuMusic();
            _pauseMenuMusic.Pause();

            //if we're on the results screen, then reset the inventory window
            if (RM.os1InventoryManager.GetIsInventoryActive())
            {
                RM.os1InventoryManager.SetInventoryWindow(false, false, false);
            }

            // The fade-out starts from 0.25 however long the menu was open.
            bgT = 0.25f;
        }
        else
        {
            SetBGDetails(true, false);

            // Reset so the background fade starts from 0 each time the menu opens.
            bgT = 0f;
            // The snapshot is taken from the main camera's current view before time is frozen.
            UpdateRenderTex();

            SetState(State.Profile);

            // Freezes scaled time. The menu animator, background springs and particles use
            // unscaled time instead.
            Time.timeScale = 0f;

            if (RM.musicManager)
            {
                RM.musicManager.PauseMusic();
            }

            UpdatePauseMenuSFX();
            AudioController.Play("Pause");

            VerifyPauseMenuMusic();
            _pauseMenuMusic.UnPause();
        }


    }

    /// <summary>
    /// On the title screen the popup offers desktop or cancel. Elsewhere it offers title, desktop
    /// or cancel.
    /// </summary>
    public void OnPressQuit()
    {
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "titlescreen")
        {
            RM.os1popup.StartPopup(
           "Menus/QUIT_MESSAGE",
           "Menus/QUIT_CONFIRM",
           "Menus/DESKTOP",
           "Menus/CANCEL",
           () =>
           {
               QuitToDesktop();
           },
           () =>
           {
               Debug.Log("Cancelled Quit Action");
           });
        }
        else
        {
            RM.os1popup.StartPopup(
                      "Menus/QUIT_MESSAGE",
                      "Menus/QUIT_CONFIRM",
                      "Menus/TITLE",
                      "Menus/DESKTOP",
                      "Menus/CANCEL",
                      () =>
                      {
                          QuitToTitleScreen();
                      },
                      () =>
                      {
                          QuitToDesktop();
                      },
                      () =>
                      {
                          Debug.Log("Cancelled Quit Action");
                      });
        }

    }

    /// <summary>
    /// PauseGame toggles the menu; when the menu is open this closes it and sets timeScale back to
    /// 1 before the title screen is queued.
    /// </summary>
    private void QuitToTitleScreen()
    {
        PauseGame(); //fixes unpause bug for going to mainmenu
        RM.sceneManager.OnQueueLevel("titlescreen");
        RM.sceneManager.OnPlayQueuedLevel();
    }

    private void QuitToDesktop()
    {
        Application.Quit();
    }

    //HUD pause stuff
    void OnSceneLoaded(UnityEngine.SceneManagement.Scene scn, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        //Hide the Pause Button to prevent UX Confusion during load screen
        pauseHUDButton.SetActive(false);
    }

    /// <summary>
    /// Subscribes to scene loads, sets up the springs from the details' current positions, and
    /// registers as RM.pauseMenu. It then loads saved settings, builds the pickers and starts the
    /// menu music, and finally forces the Closed state without animation.
    /// </summary>
    void Start()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;

        Time.timeScale = 1f;
        // The animator ignores timeScale, so the menu animates while the game is frozen.
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        statsXPBarMat = statsXPBar.material;

        bgDetailsStartPositions = new Vector3[bgDetails.Length];
        bgDetailsSprings = new SpringVector3[bgDetails.Length];

        for (int i = 0; i < bgDetails.Length; i++)
        {
            bgDetailsStartPositions[i] = bgDetails[i].localPosition;
        }

        for (int i = 0; i < bgDetailsSprings.Length; i++)
        {
            bgDetailsSprings[i] = new SpringVector3(bgDetailsSpringAngFreq, bgDetailsSpringDamping);
            bgDetailsSprings[i].useUnscaledTime = true;

            bgDetailsSprings[i].CurrentPos = bgDetailsStartPositions[i];
            bgDetailsSprings[i].TargetValue = bgDetailsStartPositions[i];
        }

        // Details start pushed outward and are snapped there with force.
        SetBGDetails(false, true);


        RM.pauseMenu = this;
        bgMat = bgRenderer.material;
        debugMenuHolder.SetActive(false);

        // The options page is offset by animateXDist on world X before the mover's start position
        // is recorded.
        optionsHolder.transform.Translate(animateXDist, 0f, 0f, Space.World);
        moverStartPosition = menuMover.localPosition;

        // Applies saved audio, sensitivity, quality, window mode and depth of field to the UI and
        // the engine.
        LoadSettings();

        //set version text
        if (Globals.shipping || Globals.festivalMode || Globals.recordMode)
            SetVersionText(false);
        else
            SetVersionText(true);

        //hide (but older versions allow) the pause hud button
        pauseHUDButton.SetActive(false);

        //prototype: hide the controller-style Xbox bar thingy
        xboxOptionsHolder.SetActive(false);



        SetupResolutionOptionBox();
        SetupLanguageOptionBox();

        // Created and playing before UpdatePauseMenuSFX sets its volume, which is 0 while closed.
        InstantiatePauseMenuMusic();
        UpdatePauseMenuSFX();
        UpdateButtonSet(RumbleButtons, DataManager.GetDeviceRumble() ? 0 : 1, true, true);

        // A forced close hides the menu at once without sliding. Because _currentState is already
        // Closed, it also restores the cursor and restarts the particles.
        SetState(State.Closed, true);
    }

    /// <summary>
    /// Adds a looping AudioSource to this object with the clip of the first sub-item of the
    /// pause-menu audio item, and starts it. UpdatePauseMenuSFX controls its volume.
    /// </summary>
    private void InstantiatePauseMenuMusic()
    {
        _pauseMenuMusic = gameObject.AddComponent<AudioSource>();
        _pauseMenuMusic.loop = true;
        _pauseMenuMusic.clip = AudioController.GetAudioItem("mus_pausemenu").subItems[0].Clip;
        _pauseMenuMusic.Play();
    }

    public void SetVersionText(bool on)
    {
        //Make disabled, but default to offscreen just in case

        on = false;

        if (on)
        {

            versionNumberText.gameObject.SetActive(true);
            versionNumberText.text = "Donut County Alpha " + Globals.version;
            versionNumberText.Rebuild();
        }
        else
        {
            versionNumberText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each mute button shows the mute color when muted and reverts otherwise.
    /// </summary>
    private void UpdateMuteButtons()
    {
        if (sfxMute)
            SFXMuteButton.SetNormalColor(buttonMuteColor);
        else
            SFXMuteButton.RevertNormalColor();

        if (musicMute)
            MusicMuteButton.SetNormalColor(buttonMuteColor);
        else
            MusicMuteButton.RevertNormalColor();
    }


    /// <summary>
    /// Rebuilds slider indexes from saved volumes with index = (int)(volume × 4). For example, 0.6
    /// gives 2 (2.4 truncated), which maps back to 0.6 through (index + 1) / 5.
    /// </summary>
    private void LoadSettings()
    {
        sfxMute = DataManager.GetSFXMute();
        musicMute = DataManager.GetMusicMute();

        UpdateMuteButtons();

        sfxVol = DataManager.GetSFXLevel();
        sfxInt = (int)(sfxVol * 4);
        AudioController.SetCategoryVolume("SFX", sfxVol * (sfxMute ? 0f : 1f));

        UpdateButtonSet(SFXButtons, sfxInt, !sfxMute);


        musicVol = DataManager.GetMusicLevel();
        musicInt = (int)(musicVol * 4);
        AudioController.SetCategoryVolume("Music", musicVol * MUSIC_VOLUME_TWEAK * (musicMute ? 0f : 1f));

        UpdateButtonSet(MusicButtons, musicInt, !musicMute);


        gamepadSensitivity = DataManager.GetGamepadSensitivity();
        UpdateButtonSet(GamepadSensitivityButtons, gamepadSensitivity);
        RM.raycast.SetGamepadSensitivity(gamepadSensitivity);

        // Quality goes through the button handler, so this also saves the value and plays the
        // select sound.
        OnPressButtonQuality(OS1PlatformSettings.GetQualitySetting());

        //Over write fullscreen var with the currently toggled fullscreen button
        fullscreen = Screen.fullScreen;

        // Only the button for the current mode is highlighted here.
        if (fullscreen)
        {
            fullscreenButton.SetNormalColor(buttonActivatedColor);
        }
        else
        {
            windowedButton.SetNormalColor(buttonActivatedColor);
        }

        depthOfField = DataManager.GetDepthOfField();
        Globals.useDepthOfField = depthOfField;

        UpdateDepthOfFieldButton();
    }

    /// <summary>
    /// Applies the resolution in the current fullscreen mode. The callback re-renders the
    /// background snapshot afterwards; the mode buttons are recolored right away.
    /// </summary>
    private void ChangeResolution(OS1Resolution res)
    {
        RM.os1ResolutionManager.SetResolution(res, fullscreen, () =>
        {
            //CACHED SS
            UpdateRenderTex();
        });

        if (fullscreen)
        {
            fullscreenButton.SetNormalColor(buttonActivatedColor);
            windowedButton.RevertNormalColor();
        }
        else
        {
            windowedButton.SetNormalColor(buttonActivatedColor);
            fullscreenButton.RevertNormalColor();
        }
    }

    private void ChangeLanguage(OS1Language lang)
    {
        // Sets the I2 Localization current language directly.
        I2.Loc.LocalizationManager.CurrentLanguage = lang.language;
    }




    /// <summary>
    /// Acts only when a game exists: it clears the button's hover, resets the game and toggles the
    /// menu.
    /// </summary>
    public void OnPressDebugRestartLevel()
    {
        if (RM.game != null)
        {
            restartLevelButton.OnHoverEnd();
            RM.game.ResetGame();
            PauseGame();
        }
    }

    /// <summary>
    /// Marks the game complete, queues the title screen and toggles the menu.
    /// </summary>
    public void OnPressDebugUnlockLevelSelect()
    {
        DataManager.SetGameComplete(1);
        
        RM.sceneManager.OnQueueLevel("titlescreen");
        RM.sceneManager.OnPlayQueuedLevel();
        PauseGame();
    }

    public void OnPressXboxProfileButton()
    {
        Debug.Log("Pressed XBOX Profile button");
    }

    /// <summary>
    /// Closes the menu, then chooses a skip by scene, checked in this order. A scene with an
    /// underground manager calls its TrySkipScene, and the donut shop jumps to 999ft. Title and
    /// results do nothing, the demo thank-you scene resets the game, and any other scene completes
    /// the level.
    /// </summary>
    public void OnPressDebugSkipLevel()
    {
        PauseGame();
        string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (FindObjectOfType<OS1UndergroundManager>() != null)
        {
            FindObjectOfType<OS1UndergroundManager>().TrySkipScene();
        }
        else if (sceneName == "scn_donutshop")
        {
            RM.sceneManager.OnQueueLevel("999ft");
            RM.sceneManager.OnPlayQueuedLevel();
        }
        else if (sceneName == "titlescreen")
        {
            return;
        }
        else if (sceneName == "results")
        {
            return;
        }
        else if (sceneName == "scn_demo_thankyou")
        {
            RM.sceneManager.OnResetGame();
        }
        else
        {
            RM.sceneManager.OnLevelComplete(true);
        }
    }


    /// <summary>
    /// Sets the next level directly instead of queueing it, then plays it.
    /// </summary>
    public void OnPressDebugLevelSelect()
    {
        PauseGame();
        RM.sceneManager.nextLevel = "level_select";
        RM.sceneManager.OnPlayQueuedLevel();
    }

    public void OnPressDebugResetGame()
    {
        //GAMEOVER!!!!
        PauseGame();
        RM.sceneManager.OnResetGame();
    }

    /// <summary>
    /// Debug mode toggles only when the debug platform is not PS4, Switch or Xbox One.
    /// </summary>
    public void OnPressToggleDebugMenu()
    {
        if (ApplicationUtil.debugPlatform != RuntimePlatform.PS4 && ApplicationUtil.debugPlatform != RuntimePlatform.Switch && ApplicationUtil.debugPlatform != RuntimePlatform.XboxOne)
        {
            Globals.debugMode = !Globals.debugMode;
        }
    }

    /// <summary>
    /// Refreshes the profile page text and the XP bar. SetState calls it each time Profile opens.
    /// </summary>
    public void UpdateStats()
    {
        statsNameText.GetLocComponent().SetNewText(Utils.GetLoc("Menus/STATS_ID") + ": <c=white>" + Utils.GetLoc("Menus/STATS_NAME"));
        statsJobText.GetLocComponent().SetNewText(GetStatsJobText());
        statsLocationText.GetLocComponent().SetNewText(GetStatsLocation());
        
        UpdateStatsXPBar();
    }



    /// <summary>
    /// The fill comes from OS1Results and is forced to full once past delivery 13.
    /// </summary>
    private void UpdateStatsXPBar()
    {
        float f = OS1Results.GetXPBarAmount();

        if (GetIsLevelTen())
        {
            f = 1;
        }

        statsXPBarMat.SetFloat(statsXPKey, f);
    }


    /// <summary>
    /// True from delivery 14 onward.
    /// </summary>
    private bool GetIsLevelTen()
    {
        return DataManager.GetCurrentDelivery() > 13;
    }

    /// <summary>
    /// Builds the level text, four spaces and the job text. The level text switches to the
    /// level-ten key past delivery 13.
    /// </summary>
    private string GetStatsJobText()
    {
        string jobTitle = Utils.GetLoc("Menus/STATS_JOB");
        string currentLevel = Utils.GetLoc("Menus/STATS_LEVEL_9");

        if (GetIsLevelTen())
        {
            currentLevel = Utils.GetLoc("Menus/STATS_LEVEL_10");
        }

        string finalText = currentLevel + "    " + jobTitle;

        return finalText;
    }

    /// <summary>
    /// Falls back to the question text when the level data or its localized location is missing.
    /// </summary>
    private string GetStatsLocation()
    {
        string location = Utils.GetLoc("Dialog/QUESTION");
        if (RM.levelSettings != null && RM.levelSettings.deliveryData != null && RM.levelSettings.deliveryData.GetLocalizedCustomerLocation() != null)
        {
            location = RM.levelSettings.deliveryData.GetLocalizedCustomerLocation();
        }

        return location;
    }

    /// <summary>
    /// On the results screen the menu is toggled first and then Inventory is entered; elsewhere
    /// Inventory is entered directly.
    /// </summary>
    public void OnPressTrashopediaButton()
    {
        if (IsOnResultsScreen())
        {
            PauseGame();
            SetState(State.Inventory);
        }
        else
        {
            SetState(State.Inventory);
        }
    }

    /// <summary>
    /// The results and title screens leave through PauseGame; elsewhere the menu returns to
    /// Profile.
    /// </summary>
    public void OnPressCloseTrashopediaButton()
    {
        if (IsOnResultsScreen())
        {
            PauseGame();
        }
        else if (IsOnTitleScreen())
        {
            PauseGame();
        }
        else
        {
            SetState(State.Profile);
        }
    }

    /// <summary>
    /// Compares the active scene's name exactly.
    /// </summary>
    private bool IsOnResultsScreen()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "results";
    }

    private bool IsOnTitleScreen()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "titlescreen";
    }
}
