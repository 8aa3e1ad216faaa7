/*
 * Holds static references to scene managers and objects so any script can reach them without
 * searching. SetHole, SetCamera and the Update coroutine fill the hole and camera entries shown
 * here. Other scripts read holePos for the hole's world position, and mainCamera or
 * mainCameraHolder for the view.
 */
using UnityEngine;
using System.Collections;

public static class RM
{
    /// <summary>
    /// huge uber static access class, just easier to reference things this way
    /// </summary>
    public static Transform hole;
    public static HoleMovement holeMovement;
    public static HoleContents holeContents;
    public static HoleScale holeScale;
    public static HoleShake holeShake;
    public static HoleTriggerTop holeTriggerTop;//dependent on depth of this hole position
    /// <summary>
    /// Cached copy of hole.position, written only by Update. While hole is null it keeps its last
    /// value, which is the zero vector until first set.
    /// </summary>
    public static Vector3 holePos;
    public static Water water;
    public static HoleSubstanceManager substanceManager;
    public static HoleLaunchGear launchGear;
    public static SoupManager soup;
    public static HUDCamera hudCameraManager;
    public static Camera hudCamera;
    public static HUDCameraSwapButton hudCameraSwap;
    public static HolePositionRaycast raycast;
    public static DCBindings bindings;
    public static Transform audioHolder;
    public static Transform camera;
    /// <summary>
    /// Separate from camera, because SetCamera assigns only camera and not this field; readers such
    /// as the billboard check this for null first.
    /// </summary>
    public static Camera mainCamera;
    public static Transform mainCameraHolder;
    public static Camera gameCamera;
    public static CreditsScreen credits;
    public static SceneManager sceneManager;
    public static CameraLevelBoundaries cameraBounds;
    public static CameraManager cameraManager;
    public static Setup setup;
    public static LevelSettings levelSettings;
    public static AbilitiesManager abilitiesManager;
    public static CloudMovement cloudMovement;
    public static Tornado tornado;
    public static HoleMusic holeMusic;
    public static Flashlight flashlight;
    public static MusicManager musicManager;
    public static OS1OptionsMenu pauseMenu;
    public static CursorManager cursorManager;
    public static SceneTransition sceneTransition;
    public static PhysicsWindow window;
    public static ForceManager forceManager;
    public static Game game;
    public static HoleContentsUI holeContentsUI;
    public static ParticleSystem respawnParticles;
    public static ParticleSystem waterSplashParticles;
    public static Calendar calendar;
    public static SavingIcon savingIcon;
    public static TextingManager textingManager;
    public static OS1MenuContext menuContext;
    public static OS1Deliveries menuDeliveries;
    public static OS1Staging menuStaging;
    public static OS1Results results;
    public static OS1Manager os1Manager;
    public static OS1InventoryManager os1InventoryManager;
    public static OS1OverlayManager os1OverlayManager;
    public static OS1DialogSystem os1DialogSystem;
    public static OS1CharacterManager os1CharacterManager;
    public static OS1Messenger os1Messenger;
    public static OS1MessengerPlayer os1MessengerPlayer;
    public static OS1InventoryPlayer os1InventoryPlayer;
    public static OS1TitleScreen titleScreen;
    public static OS1HackingWindow os1HackingWindow;
    public static OS1Popup os1popup;
    public static OS1ResolutionManager os1ResolutionManager;
    public static OS1StatusBarsManager os1StatusBars;
    public static OS1TutorialScreen os1TutorialScreen;
    public static OS1Store os1Store;
    public static OS1QuadcopterController os1QuadcopterController;
    public static OS1LevelSelect os1LevelSelect;
    public static OS1RumbleManager os1RumbleManager;
    public static OS1ScreenFade screenFade;
    public static CameraLabelUI backButton;
    public static ButtonToCam backButtonCam;
    public static OS1GameUI gameUI;
    public static ParticleManager particleManager;
    public static LightManager lightManager;

    /// <summary>
    /// Replaces all six hole references together. holePos follows the new h from the next step of
    /// Update.
    /// </summary>
    public static void SetHole(Transform h, HoleMovement m, HoleContents c, HoleScale s, HoleShake k, HoleTriggerTop t)
    {
        hole = h;
        holeMovement = m;
        holeContents = c;
        holeScale = s;
        holeShake = k;
        holeTriggerTop = t;
    }

    public static void SetCamera(Transform c)
    {
        camera = c;
    }

    /// <summary>
    /// Endless coroutine that refreshes holePos once per step while hole is set. It does nothing
    /// unless started with StartCoroutine or stepped by hand, and it never finishes on its own.
    /// </summary>
    public static IEnumerator Update()
    {
        while (true)
        {
            if (hole != null)
            {
                holePos = hole.position;
            }

            yield return null;
        }
    }
}
