/*
 * Drives the game's start path from end to end. It boots the intro scene through to the title
 * screen, clicks the title buttons into a delivery's banner and then into play, round-trips and
 * recovers the save file, and checks the scene manager's queued, reset and reloaded loads. Each
 * test begins from World.Reset so that nothing carries over from an earlier test. Most waits poll
 * a scene name or a flag with World.Until and a frame limit rather than counting a fixed number of
 * frames.
 */
using System.IO;
using UnityEngine;
using Xunit;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>The start, save data and scene flow.</summary>
public class StartTests
{
    static void Boot()
    {
        World.Reset();
        // The global:: prefix is needed because this method's own name, Boot, hides the Boot type
        // inside this class.
        UnitySceneManager.LoadScene(global::Boot.IntroScene);
    }

    [Fact]
    public void StartBootsThroughTheTitleCardsToTheTitleScreen()
    {
        Boot();
        // The log is captured across the whole boot, so init messages printed in earlier scenes
        // are still there to check; 1000 frames is only the ceiling on the wait.
        string log = World.Log(() => World.Until(() => UnitySceneManager.GetActiveScene().name == "titlescreen", 1000));
        World.Frames(5);
        Assert.Contains("POST DATA MANAGER INIT", log);
        Assert.Contains("Finished loading Audiocontroller", log);
        Assert.NotNull(RM.sceneManager);
        Assert.NotNull(RM.screenFade);
        Assert.NotNull(RM.bindings);
        Assert.NotNull(SingletonMonoBehaviour<AudioController>.Instance);
        Assert.True(RM.titleScreen.titleScreenHolder.activeSelf);
        Assert.True(RM.titleScreen.buttonNewGame.GetButtonIsActive());
        Assert.False(RM.titleScreen.buttonContinue.gameObject.activeSelf); // no saved delivery yet

        Setup first = RM.setup;
        // A second _Setup, as a level would bring one, must not replace the first: the same
        // RM.setup instance and a single surviving Setup are expected two frames later.
        Utils.CreateObjectFromResources("_Setup", "_Setup");   // a level's own copy
        World.Frames(2);
        Assert.Same(first, RM.setup);
        Assert.Single(Object.FindObjectsOfType<Setup>());
    }

    /// <summary>A left click on a HUD button, as the user makes it: the mouse over the button as the HUD camera sees
    /// it, pressed for a frame and released.</summary>
    internal static void Click(Component button)
    {
        // Projecting the button's world position through the HUD camera puts the mouse over the
        // pixels where the button is drawn, so the button's own hit testing is exercised.
        Input.SetMousePosition(RM.hudCamera.WorldToScreenPoint(button.transform.position));
        Input.SetMouseButton(0, true);
        // The press and the release land on separate frames, so a press is seen on one frame and a
        // release on the next.
        World.Frames(1);
        Input.SetMouseButton(0, false);
        World.Frames(1);
    }

    [Fact]
    public void AClickOnNewGameOpensTheFirstDeliveryAndAClickOnItsBannerStartsTheLevel()
    {
        Boot();
        World.Until(() => UnitySceneManager.GetActiveScene().name == "titlescreen" && RM.titleScreen.buttonNewGame.GetButtonIsActive(), 1000);
        World.Frames(30);
        Click(RM.titleScreen.buttonNewGame);
        // New Game is expected to load the first delivery scene, whose banner (the location
        // holder) appears before the level starts playing.
        World.Until(() => UnitySceneManager.GetActiveScene().name == global::Boot.DeliveryScenes[0], 300);
        World.Until(() => RM.calendar.locationHolder.activeSelf, 300);
        Assert.False(RM.levelSettings.GetIsPlaying());
        World.Frames(30);
        Click(RM.calendar.calendarButton);
        World.Until(() => RM.levelSettings.GetIsPlaying(), 300);
    }

    [Fact]
    public void AfterTheLastDeliveryIsCompletedContinueStillPlaysTheLastLevel()
    {
        World.Reset();
        DataManager.Initialize();
        // Saving an index at the last delivery before booting is what makes Continue active on the
        // title screen.
        DataManager.SetCurrentDelivery(global::Boot.DeliveryScenes.Length - 1);   // a save at the last delivery
        UnitySceneManager.LoadScene(global::Boot.IntroScene);
        for (int round = 0; round < 2; round++)   // the second time the save holds the list's Count
        {
            World.Until(() => UnitySceneManager.GetActiveScene().name == "titlescreen" && RM.titleScreen.buttonContinue.GetButtonIsActive(), 1000);
            World.Frames(30);
            Click(RM.titleScreen.buttonContinue);
            // The wait also requires the load to have finished, so OnLevelComplete is not called
            // in the middle of a scene load.
            World.Until(() => UnitySceneManager.GetActiveScene().name == global::Boot.DeliveryScenes[2] && !RM.sceneManager.GetIsLoadingScene(), 300);
            RM.sceneManager.OnLevelComplete();
            World.Until(() => UnitySceneManager.GetActiveScene().name == "scn_credits" && !RM.sceneManager.GetIsLoadingScene(), 300);
            // Completing the last level saves the list's Count, one past its last index; the
            // second round checks that Continue still opens the last level from that value.
            Assert.Equal(DataManager.GetDeliveryList().Count, DataManager.GetCurrentDelivery());
            RM.sceneManager.OnResetGame();
        }
    }

    [Fact]
    public void SaveDataComesBackOnTheNextStartAndACorruptFileGivesDefaults()
    {
        World.Reset();
        DataManager.Initialize();
        DataManager.SetMusicLevel(0.25f);
        DataManager.SetCurrentDelivery(2);
        // A second Initialize reads the save back, so values that survive it have gone through the
        // file.
        DataManager.Initialize();
        Assert.Equal(0.25f, DataManager.GetMusicLevel());
        Assert.Equal(2, DataManager.GetCurrentDelivery());

        string save = Path.Combine(Application.persistentDataPath, "savegame.sav");
        // The text written here is a truncated XML fragment; the expected delivery index
        // afterwards is the default 0, not the 1 inside the fragment.
        File.WriteAllText(save, "<game_data><current_delivery_index>1");
        DataManager.Initialize();
        Assert.Equal(0, DataManager.GetCurrentDelivery());

        DataManager.DeleteGameData();
        // Deleting leaves a save file holding defaults rather than no file, since its text is read
        // back.
        Assert.Contains("<current_delivery_index>0<", File.ReadAllText(save));
    }

    [Fact]
    public void ValidateKeepsALoadedProgressInsideTheDeliveryList()
    {
        World.Reset();
        DataManager.Initialize();
        // 99 lies past the delivery list; after a save and a reload the index is expected to be
        // clamped to the last scene, Length - 1.
        DataManager.gameData.deliveryIndex = 99;
        DataManager.SaveGameData();
        DataManager.Initialize();
        Assert.Equal(global::Boot.DeliveryScenes.Length - 1, DataManager.GetCurrentDelivery());
    }

    [Fact]
    public void AQueuedLevelLoadsAfterTheFadeOutAndSceneLoadedReachesItsListeners()
    {
        Boot();
        World.Until(() => UnitySceneManager.GetActiveScene().name == "titlescreen", 1000);
        string loaded = null;
        float fadeAtLoad = -1f;
        // Capturing _Fade at the moment the scene loads shows whether the load waited for the
        // screen to be fully faded out (1).
        UnitySceneManager.sceneLoaded += (s, m) => { loaded = s.name; fadeAtLoad = RM.screenFade._renderer.material.GetFloat("_Fade"); };
        RM.sceneManager.OnQueueLevel("scn_delivery_1");
        RM.sceneManager.OnPlayQueuedLevel();
        RM.sceneManager.OnQueueLevel("scn_delivery_2");
        RM.sceneManager.OnPlayQueuedLevel();       // ignored while a load runs
        World.Frames(10);
        Assert.Null(loaded);                       // held while the screen fades out
        Assert.True(RM.sceneManager.GetIsLoadingScene());
        World.Until(() => loaded != null, 200);
        Assert.Equal("scn_delivery_1", loaded);
        Assert.Equal(1f, fadeAtLoad);
        World.Until(() => !RM.sceneManager.GetIsLoadingScene(), 200);
        Assert.False(RM.titleScreen.titleScreenHolder.activeSelf);

        // Resetting returns to the title screen, where the title holder shows again.
        RM.sceneManager.OnResetGame();
        World.Until(() => UnitySceneManager.GetActiveScene().name == "titlescreen", 300);
        World.Frames(3);
        Assert.True(RM.titleScreen.titleScreenHolder.activeSelf);
    }

    [Fact]
    public void ReloadSceneReloadsTheActiveScene()
    {
        Boot();
        World.Until(() => UnitySceneManager.GetActiveScene().name == "titlescreen", 1000);
        int loads = 0;
        // Only title-scene loads are counted, so exactly one after ReloadScene means the active
        // scene was reloaded once.
        UnitySceneManager.sceneLoaded += (s, m) => { if (s.name == "titlescreen") loads++; };
        Utils.ReloadScene();
        World.Frames(2);
        Assert.Equal(1, loads);
        Assert.Equal("titlescreen", UnitySceneManager.GetActiveScene().name);
    }
}
