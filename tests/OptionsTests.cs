/*
 * Boots the title screen and drives its buttons, popups, options rows, language picker, credits
 * and saved preferences, checking the scene that loads and the values DataManager reads back.
 * BootToTitle and OpenOptions bring the game to a known screen, while Option, WaitLoad and Press
 * find option buttons by name, wait for scene loads to finish and tap keys across frames. Several
 * tests set DataManager state before booting, and later ones call DataManager.Initialize again to
 * prove settings were written to disk.
 */
using System.IO;
using InControl;
using UnityEngine;
using Xunit;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>Title screen, options, popups, languages and credits.</summary>
public class OptionsTests
{
    /// <summary>
    /// Name of the active Unity scene, read fresh on each access for the wait conditions.
    /// </summary>
    static string Active { get { return UnitySceneManager.GetActiveScene().name; } }

    /// <summary>Boots to the title screen.</summary>
    static OS1TitleScreen BootToTitle()
    {
        UnitySceneManager.LoadScene(Boot.IntroScene);
        // Waits up to 1000 frames for the intro to hand over to the title screen, then 5 more so
        // its buttons have started.
        World.Until(() => Active == "titlescreen", 1000);
        World.Frames(5);
        return RM.titleScreen;
    }

    /// <summary>Boots to the title screen and clicks its Options button: the menu slides to its options.</summary>
    static OS1TitleScreen OpenOptions()
    {
        OS1TitleScreen title = BootToTitle();
        World.Frames(30);
        StartTests.Click(title.buttonOptions);
        World.Frames(30);
        return title;
    }

    /// <summary>An options button by name.</summary>
    static ButtonDeluxe Option(string name)
    {
        // Finds a direct child of the options holder by exact name and returns its button.
        return RM.pauseMenu.optionsHolder.transform.Find(name).GetComponent<ButtonDeluxe>();
    }

    static void WaitLoad(string scene)
    {
        // A scene counts as loaded only when it is active and the scene manager reports no load in
        // progress; 5 frames follow so the new scene's objects start.
        World.Until(() => Active == scene && !RM.sceneManager.GetIsLoadingScene(), 500);
        World.Frames(5);
    }

    /// <summary>
    /// Holds the key for one frame and releases it for one, so both the press and the release are
    /// seen on separate frames.
    /// </summary>
    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        World.Frames(1);
        Input.SetKey(key, false);
        World.Frames(1);
    }

    [Fact]
    public void TitleScreenOpensItsMenusContinuesAndStartsANewGame()
    {
        World.Reset();
        DataManager.Initialize();
        // Delivery 1 with the game complete and the new-items popup shown makes Continue and
        // Credits visible on the title.
        DataManager.SetCurrentDelivery(1);
        DataManager.SetGameComplete(1);
        DataManager.SetNewItemsPopupShown(1);
        OS1TitleScreen title = BootToTitle();
        Assert.True(title.buttonContinue.gameObject.activeSelf);
        Assert.True(title.buttonCredits.gameObject.activeInHierarchy);

        title.buttonOptions.Do();
        // Options opens through the pause menu, so the game reports paused.
        Assert.True(RM.pauseMenu.GetIsPaused());
        Assert.True(RM.pauseMenu.optionsHolder.activeInHierarchy);
        RM.pauseMenu.closeButton._button.Do();
        World.Frames(30);
        Assert.False(RM.pauseMenu.holder.activeSelf);

        title.buttonLevelSelect.Do();
        Assert.True(RM.os1LevelSelect.levelSelectHolder.gameObject.activeSelf);
        // Closes level select directly so the next title button can be pressed.
        RM.os1LevelSelect.SetLevelSelectWindow(false, false);
        title.buttonTrashopedia.Do();
        Assert.True(RM.os1InventoryManager.GetIsInventoryActive());
        RM.pauseMenu.OnPressCloseTrashopediaButton();
        Assert.False(RM.os1InventoryManager.GetIsInventoryActive());

        title.buttonCredits.Do();
        World.Until(() => Active == "scn_credits", 300);
        Assert.NotNull(Object.FindObjectOfType<OS1Credits>());
        // With no credits text the credits scene returns to the title on its own after its wait.
        WaitLoad("titlescreen");                    // no credits text in the repo: back after the wait

        title.buttonContinue.Do();
        // Current delivery 1 continues into scn_delivery_2; a new game at delivery 0 opens
        // scn_delivery_1.
        WaitLoad("scn_delivery_2");
        RM.sceneManager.OnQueueLevel("titlescreen");
        RM.sceneManager.OnPlayQueuedLevel();
        WaitLoad("titlescreen");

        title.buttonNewGame.Do();
        // With progress saved, New Game asks first; Yes resets the delivery to 0 before the level
        // loads.
        RM.os1popup.buttonYes.Do();
        Assert.Equal(0, DataManager.GetCurrentDelivery());
        WaitLoad("scn_delivery_1");
    }

    [Fact]
    public void PopupNoKeepsTheStateAndQuitYesQuits()
    {
        World.Reset();
        DataManager.Initialize();
        DataManager.SetCurrentDelivery(2);
        OS1TitleScreen title = BootToTitle();
        OS1Popup popup = RM.os1popup;

        title.buttonNewGame.Do();
        Assert.True(popup.GetIsShowing());
        Assert.True(popup.buttonNo.gameObject.activeSelf);
        // No on the new-game question leaves delivery 2 in place, as the later asserts show.
        popup.buttonNo.Do();
        RM.pauseMenu.PauseGame();
        RM.pauseMenu.OnPressDeleteSaveButton();
        // Cancelling a delete-save question is logged with this text.
        Assert.Contains("Cancelled Delete Save Action", World.Log(() => popup.buttonNo.Do()));
        RM.pauseMenu.PauseGame();
        title.buttonQuit.Do();
        popup.buttonNo.Do();
        World.Frames(30);
        Assert.False(popup.GetIsShowing());
        Assert.Equal(2, DataManager.GetCurrentDelivery());
        // The save file on disk still holds delivery 2 after every No.
        Assert.Contains("<current_delivery_index>2<", File.ReadAllText(Path.Combine(Application.persistentDataPath, "savegame.sav")));
        Assert.False(RM.sceneManager.GetIsLoadingScene());
        Assert.False(Application.quitRequested);

        int followed = 0;                                // a yes that opens a follow-up popup leaves it open
        // The Yes action opens a second popup; the assert afterwards checks that the first popup's
        // closing does not hide it.
        popup.StartPopup("A", "B", "Menus/YES", () => popup.StartPopup("C", "D", "Menus/OKAY", () => followed++));
        popup.buttonYes.Do();
        World.Frames(30);
        Assert.True(popup.GetIsShowing());
        Assert.True(popup.windowHolder.activeSelf);
        Assert.Equal("C", popup.textHeader.text);
        popup.buttonYes.Do();
        Assert.Equal(1, followed);

        title.buttonQuit.Do();
        popup.buttonYes.Do();
        Assert.True(Application.quitRequested);
        // Once quit is confirmed the title's buttons are turned off.
        Assert.False(title.buttonNewGame.GetButtonIsActive());
    }

    [Fact]
    public void OptionsChangeWhatTheCodeChangesAndSaveItWhilePauseStopsTimeAndMusic()
    {
        World.Reset();
        BootToTitle();
        AudioObject music = AudioController.PlayMusic("mus_title");
        OS1OptionsMenu menu = RM.pauseMenu;
        // Escape pauses, which stops time and pauses the music started just before.
        Press(KeyCode.Escape);
        World.Frames(40);
        Assert.True(menu.GetIsPaused());
        Assert.Equal(0f, Time.timeScale);
        Assert.True(music.IsPaused());
        menu.optionsButton._button.Do();

        // SFX index 1 gives 0.4 and music index 2 gives 0.6, as the reloaded preferences confirm.
        menu.SFXButtons[1].Do();
        menu.MusicButtons[2].Do();
        // While paused the SFX category is silent and the SFX_Pause category carries the chosen
        // level.
        Assert.Equal(0f, AudioController.GetCategoryVolume("SFX"));          // paused: the pause category sounds
        Assert.Equal(0.4f, AudioController.GetCategoryVolume("SFX_Pause"), 4);
        // The music category is the chosen 0.6 scaled by 0.75.
        Assert.Equal(0.6f * 0.75f, AudioController.GetCategoryVolume("Music"), 4);
        menu.SFXMuteButton.Do();
        Assert.Equal(0f, AudioController.GetCategoryVolume("SFX_Pause"));
        // A muted row shows its chosen button in the mute colour, an unmuted row shows the active
        // colour, and unchosen buttons stay white.
        Assert.Equal(menu.buttonMuteColor, menu.SFXButtons[1]._stm.color);
        Assert.Equal(menu.buttonActivatedColor, menu.MusicButtons[2]._stm.color);
        Assert.Equal(Color.white, menu.MusicButtons[3]._stm.color);
        // Quality 0 turns anti-aliasing and shadows off.
        menu.QualityButtons[0].Do();
        Assert.Equal(0, QualitySettings.antiAliasing);
        Assert.False(Globals.enableShadows);
        menu.RumbleButtons[1].Do();
        World.Frames(30);
        StartTests.Click(Option("ResolutionNext"));
        StartTests.Click(Option("ResolutionNext"));
        StartTests.Click(Option("ResolutionPrevious"));
        // Next, next, previous leaves the picker one step past where it started, on 2560x1440; the
        // resolution only applies on Set.
        Assert.Equal("2560x1440", menu.resoOptionText.text);
        StartTests.Click(Option("ResolutionSet"));
        World.Frames(5);
        Assert.Equal(2560, Screen.width);
        Assert.Equal(1440, Screen.height);
        Assert.True(Screen.fullScreen);
        // Windowed keeps the resolution and only leaves full screen.
        menu.windowedButton.Do();
        World.Frames(5);
        Assert.Equal(2560, Screen.width);
        Assert.False(Screen.fullScreen);

        // Escape again unpauses, restores time scale 1 and resumes the music; the menu holder
        // hides after its closing frames.
        Press(KeyCode.Escape);
        Assert.False(menu.GetIsPaused());
        Assert.Equal(1f, Time.timeScale);
        Assert.True(music.IsPlaying());
        World.Frames(30);
        Assert.False(menu.holder.activeSelf);

        DataManager.Initialize();                   // read back from the preferences file
        Assert.Equal(0.4f, DataManager.GetSFXLevel());
        Assert.Equal(0.6f, DataManager.GetMusicLevel());
        Assert.True(DataManager.GetSFXMute());
        Assert.Equal(0, DataManager.GetQualityLevel());
        // Rumble index 1 is stored as rumble off.
        Assert.False(DataManager.GetDeviceRumble());
    }

    [Fact]
    public void DeletingTheSaveLeavesNothingToContinueAndANewGameStartsWithoutAsking()
    {
        World.Reset();
        DataManager.Initialize();
        DataManager.SetCurrentDelivery(2);
        OS1TitleScreen title = OpenOptions();
        Assert.True(title.buttonContinue.gameObject.activeSelf);

        StartTests.Click(Option("DeleteSave"));
        // Delete Save changes nothing until the popup's Yes.
        Assert.Equal(2, DataManager.GetCurrentDelivery());  // asks first
        StartTests.Click(RM.os1popup.buttonYes);
        Assert.Equal(0, DataManager.GetCurrentDelivery());
        Assert.False(RM.pauseMenu.GetIsPaused());
        // Confirming the delete unpauses and reloads the title, where Continue is gone.
        Assert.True(RM.sceneManager.GetIsLoadingScene());   // the game resets to the title screen
        WaitLoad("titlescreen");
        Assert.False(title.buttonContinue.gameObject.activeSelf);

        title.buttonNewGame.Do();
        // With no progress left, New Game loads the first delivery without a popup.
        Assert.False(RM.os1popup.GetIsShowing());
        WaitLoad("scn_delivery_1");
    }

    [Fact]
    public void ChoosingALanguageSwitchesTheTextsAndAMissingTermShowsItsId()
    {
        World.Reset();
        // Gives the popup's Yes a translation in both languages, so its text shows whether the
        // language switched.
        Resources.Load<I2.Loc.LanguageSourceAsset>("I2Languages").AddTerm("Menus/YES", "Yes", "はい");
        OpenOptions();
        SuperTextMesh language = RM.pauseMenu.languageOptionText;
        Assert.Equal("English", language.text);
        StartTests.Click(Option("LanguagePrevious"));
        Assert.Equal("한국어", language.text);     // each language named in itself; the list wraps round
        StartTests.Click(Option("LanguageNext"));
        StartTests.Click(Option("LanguageNext"));
        // Two steps on from Korean land on Japanese.
        Assert.Equal("日本語", language.text);

        StartTests.Click(Option("LanguageSet"));
        SuperTextMesh yes = RM.os1popup.buttonYes._stm;
        Assert.Equal("Yes", yes.text);
        // A term with no entry shows its id as the header text.
        Assert.Equal("Menus/LANGUAGE_POPUP_TITLE", RM.os1popup.textHeader.text);
        // Set only asks; the language stays as before until Yes.
        Assert.Equal(Boot.DefaultLanguage, I2.Loc.LocalizationManager.CurrentLanguage);
        StartTests.Click(RM.os1popup.buttonYes);
        Assert.Equal("Japanese", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.Equal("はい", yes.text);
        Assert.Equal("日本語", language.text);
    }

    /// <summary>How far the gamepad cursor goes for the stick held right 50 frames, until it comes to rest.</summary>
    static float Stick(InputDevice pad)
    {
        // Full right stick for 51 frames, then 100 idle frames so the cursor stops before its x is
        // read again.
        pad.SetControl(InputControlType.LeftStickRight, 1f);
        World.Frames(1);
        float x = RM.raycast.GetCursorPosition().x;
        World.Frames(50);
        pad.SetControl(InputControlType.LeftStickRight, 0f);
        World.Frames(100);
        // The displacement along x from the first pushed frame to rest.
        return RM.raycast.GetCursorPosition().x - x;
    }

    [Fact]
    public void TheSensitivityRowSavesTheSettingAndSpeedsTheGamepadCursor()
    {
        World.Reset();
        OpenOptions();
        OS1OptionsMenu menu = RM.pauseMenu;
        Assert.Equal(menu.buttonActivatedColor, menu.GamepadSensitivityButtons[2]._stm.color);   // the default, 2
        InputDevice pad = new InputDevice("Pad");
        // A fresh device is attached so the stick values come only from this test.
        InputManager.AttachDevice(pad);
        float before = Stick(pad);
        Assert.True(before > 0f);

        StartTests.Click(menu.GamepadSensitivityButtons[4]);
        Assert.Equal(menu.buttonActivatedColor, menu.GamepadSensitivityButtons[4]._stm.color);
        // Raising the setting from 2 to 4 is expected to carry the cursor 1.5 times as far, for
        // example 10 units becoming 15.
        Assert.Equal(1.5f, Stick(pad) / before, 2);    // sensitivity 4 moves it 1.5 times as far as 2
        DataManager.Initialize();                      // read back from the preferences file
        Assert.Equal(4, DataManager.GetGamepadSensitivity());
    }

    [Fact]
    public void CreditsRollFasterWhileInteractIsHeldThenReturnToTheTitleAndEpilogueTextFadesByDistance()
    {
        World.Reset();
        BootToTitle();
        // The handler replaces the first credits text as the scene loads, so the rolled text is
        // known: "Art" then two names, a gap, "Code".
        UnitySceneManager.sceneLoaded += (s, m) =>
        {
            if (s.name == "scn_credits") Object.FindObjectOfType<OS1Credits>().credits[0].text = "Art\nA\nB\n\nCode\nC";
        };
        RM.sceneManager.OnQueueLevel("scn_credits");
        RM.sceneManager.OnPlayQueuedLevel();
        WaitLoad("scn_credits");
        SuperTextMesh text = Object.FindObjectOfType<OS1Credits>().textMesh;
        World.Until(() => text.text.Contains("Art"), 100);
        Assert.Contains("A\nB\n", text.text);
        Input.SetKey(KeyCode.X, true);
        // World.Until returns how many frames it took; with X held, "Code" appears within 40
        // frames.
        Assert.InRange(World.Until(() => text.text.Contains("Code"), 300), 1, 40);   // 190 frames without
        Input.SetKey(KeyCode.X, false);
        // When the credits end the game loads the title again by itself.
        World.Until(() => RM.sceneManager.GetIsLoadingScene(), 300);
        WaitLoad("titlescreen");

        CreditsScreen credits = RM.credits;
        Assert.False(credits.gameObject.activeSelf);
        // The title's own credits screen starts hidden; Play moves its box up from the start
        // point.
        credits.Play();
        World.Frames(60);
        Vector3 box = credits.creditsBox.position;
        Assert.True(box.y > credits.creditsStart.position.y);
        Input.SetKey(KeyCode.X, true);
        Assert.InRange(World.Until(() => RM.sceneManager.GetIsLoadingScene(), 500), 1, 60);   // 500 frames without
        // Holding X runs the box to its end point and then starts a scene load within 60 frames.
        Assert.Equal(credits.creditsEnd.position, credits.creditsBox.position);
        Input.SetKey(KeyCode.X, false);

        // The epilogue's credit texts in the world fade in near the camera and out far from it.
        Boot.Node("CameraHolder").AddComponent<RegisterCamera>().cameraType = CameraType.hold;
        // The holder is at the origin, so each text's distance is its z; alpha rises to 1 at 10
        // and falls to 0 by 20, for example 0.5 at both 2.5 and 16.
        float[] distances = { 2.5f, 10f, 16f, 20f }, alphas = { 0.5f, 1f, 0.5f, 0f };
        SuperTextMesh[] texts = new SuperTextMesh[distances.Length];
        for (int i = 0; i < distances.Length; i++)
        {
            texts[i] = Boot.Part<SuperTextMesh>("Epilogue" + i);
            texts[i].transform.position = Vector3.forward * distances[i];
            texts[i].gameObject.AddComponent<EpilogueWorldText>().creditsTitle = "Art";
        }
        World.Frames(2);
        for (int i = 0; i < distances.Length; i++) Assert.Equal(alphas[i], texts[i].color.a, 3);
        // The second text is given the credits under the "Art" title.
        Assert.Contains("Art", texts[1].text);
    }

    [Fact]
    public void ValidateClampsALoadedPreferenceOutsideItsRange()
    {
        World.Reset();
        // Writes out-of-range values straight into the preferences file so Initialize must load
        // and then validate them.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "preferences.pref"),
            "<preference_data><audio_sfx_level>3</audio_sfx_level><audio_music_level>-1</audio_music_level>"
            + "<quality_level>9</quality_level><gamepad_cursor_sensitivity>-4</gamepad_cursor_sensitivity></preference_data>");
        DataManager.Initialize();
        // Each value is clamped into its range: SFX 3 becomes 1, music -1 becomes 0, quality 9
        // becomes 3 and sensitivity -4 becomes 0.
        Assert.Equal(1f, DataManager.GetSFXLevel());
        Assert.Equal(0f, DataManager.GetMusicLevel());
        Assert.Equal(3, DataManager.GetQualityLevel());
        Assert.Equal(0, DataManager.GetGamepadSensitivity());
    }
}
