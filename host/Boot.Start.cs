// The boot chain as its scenes hold it: the intro scene (Setup and the title cards), the resources Setup
// loads, the "hud" and "particles" scenes it adds, the delivery list, and the "titlescreen" scene.
using System.Collections.Generic;
using UnityEngine;

public static partial class Boot
{
    /// <summary>The deliveries in play order (the DeliveryEditor's list): the scene each one plays.</summary>
    public static readonly string[] DeliveryScenes = { "scn_delivery_1", "scn_delivery_2", "scn_delivery_3" };

    // The HUD's other parts, each built by the file of its part (see Boot.cs).
    static partial void BuildHudRound(Transform hud);
    static partial void BuildHudCameras(Transform hud);
    static partial void BuildHudOptions(Transform hud);
    static partial void BuildHudScreens(Transform hud);
    static partial void BuildHudStory(Transform hud);
    static partial void BuildHudControls(Transform hud);
    static int buttonSlots;

    static partial void RegisterStart()
    {
        EngineHost.RegisterScene(IntroScene, BuildIntro);
        EngineHost.RegisterResource("_Setup", () => Prefab<Setup>("_Setup").gameObject);
        EngineHost.RegisterResource("_SceneManager", () => Prefab<SceneManager>("_SceneManager").gameObject);
        EngineHost.RegisterResource("AudioController", () => Prefab<AudioController>("AudioController").gameObject);
        EngineHost.RegisterResource("Particles/RespawnParticles", () => Prefab<ParticleSystem>("RespawnParticles").gameObject);
        EngineHost.RegisterResource("DeliveryEditor", BuildDeliveryEditor);
        EngineHost.RegisterScene("hud", BuildHud);
        EngineHost.RegisterScene("particles", () =>
        {
            ParticleManager pm = Part<ParticleManager>("_ParticleManager");
            Set(pm, "p_Impact", Part<ParticleSystem>("Impact", pm.transform));
            Set(pm, "p_DustPuff", Part<ParticleSystem>("DustPuff", pm.transform));
        });
        // The title screen scene: its camera, and it shows the (persistent) title screen when it opens.
        EngineHost.RegisterScene("titlescreen", () =>
        {
            MainCamera();
            Part<SceneEvent>("TitleScreenScene").onStart = () => RM.titleScreen.SetTitleScreen(true);
        });
    }

    static void BuildIntro()
    {
        Part<Setup>("_Setup");
        MainCamera();
        GameLoaderScreens loader = Part<GameLoaderScreens>("GameLoaderScreens");
        loader.timePerTitle = 2f;
        loader._debugWaitLoad = false;
        loader.foregroundRenderer = Visual("Foreground", loader.transform);
        loader._audioSource = loader.gameObject.AddComponent<AudioSource>();
        loader.loadingObject = Node("Loading", loader.transform);
        string[] cards = { "StudioCard", "PublisherCard" };
        loader.titleObjects = new TitleCard[cards.Length];
        for (int i = 0; i < cards.Length; i++)
        {
            loader.titleObjects[i] = new TitleCard
            {
                obj = Node(cards[i], loader.transform),
                soundClip = AudioClip.Create(cards[i], 44100, 1, 44100, false),
            };
        }
    }

    static Object BuildDeliveryEditor()
    {
        OS1DeliveryEditor editor = Prefab<OS1DeliveryEditor>("DeliveryEditor");
        for (int i = 0; i < DeliveryScenes.Length; i++)
        {
            OS1Delivery d = ScriptableObject.CreateInstance<OS1Delivery>();
            d.name = "Delivery" + (i + 1);
            d.customerLocationID = d.customerLocation = "Delivery " + (i + 1);
            d.index = i;
            d.scene = DeliveryScenes[i];
            d.completesGame = i == DeliveryScenes.Length - 1;
            d.nextScene = d.completesGame ? "scn_credits" : "results";
            d.permitsLaunch = i > 0;
            editor.deliveryList.Add(d);
        }
        DressDeliveries(editor.deliveryList);
        return editor.gameObject;
    }

    /// <summary>The rest of each delivery's data, given by the part that uses it (Boot.Screens.cs).</summary>
    static partial void DressDeliveries(List<OS1Delivery> deliveries);

    static void BuildHud()
    {
        Transform hud = Part<HUDManager>("_HUD").transform;
        buttonSlots = 0;
        Part<HolePositionRaycast>("HolePositionRaycast", hud);
        Part<DCBindings>("Bindings", hud);
        Camera cam = Part<Camera>("HUDCamera", hud);
        cam.orthographic = true;
        cam.gameObject.AddComponent<RegisterCamera>().cameraType = CameraType.hudCam;

        OS1ScreenFade fade = Part<OS1ScreenFade>("ScreenFade", hud);
        fade._renderer = Visual("Fade", fade.transform);
        fade.textTransitionHolder = Node("TextTransition", fade.transform);
        fade.textTransitionText = Part<SuperTextMesh>("Text", fade.textTransitionHolder.transform);
        fade.textTransitionText.onUndrawnEvent.AddListener(fade.OnTextUndraw);
        fade.textTransitionButton = Node("Skip", fade.textTransitionHolder.transform);

        Part<OS1RumbleManager>("RumbleManager", hud);
        Part<MusicManager>("MusicManager", hud);
        BuildDialog(hud);
        BuildGameUI(hud);
        BuildTitleScreen(hud);
        BuildPopup(hud);
        BuildHudRound(hud);
        BuildHudCameras(hud);
        BuildHudOptions(hud);
        BuildHudScreens(hud);
        BuildHudStory(hud);
        BuildHudControls(hud);
    }

    static void BuildDialog(Transform hud)
    {
        OS1DialogSystem dialog = Part<OS1DialogSystem>("DialogSystem", hud);
        dialog.nextButton = Node("Next", dialog.transform);
        OS1DialogBox box = Part<OS1DialogBox>("DialogBox", dialog.transform);
        box.holder = Node("Holder", box.transform);
        box.dialogText = Part<SuperTextMesh>("Text", box.holder.transform);
        box.dialogText.onRebuildEvent.AddListener(dialog.OnTextReadingStart);
        box.dialogText.onCompleteEvent.AddListener(dialog.OnTextReadingComplete);
        box.actorNameText = Part<SuperTextMesh>("Name", box.holder.transform);
        box.nextGraphic = Node("NextGraphic", box.holder.transform);
        box.actorBoxRenderer = Visual("ActorBox", box.holder.transform);
        box.letterboxTop = Node("LetterboxTop", box.transform);
        box.letterboxBottom = Node("LetterboxBottom", box.transform);
        box.offscreenTalkerUI = Node("OffscreenTalker", box.transform);
        dialog.debugDialogBox = box;
    }

    static void BuildGameUI(Transform hud)
    {
        OS1GameUI ui = Part<OS1GameUI>("GameUI", hud);
        ui.uiHolder = Node("UI", ui.transform);
        ui.raccoonUIHolder = Node("Raccoon", ui.uiHolder.transform);
        ui.holeUIHolder = Node("HoleUI", ui.uiHolder.transform);
        ui.holeUIRingHolder = Node("Ring", ui.holeUIHolder.transform).transform;
        ui.renderCam = Part<Camera>("RenderCam", ui.transform);
        ui.renderCam.orthographic = true;
        Visual("BG", ui.renderCam.transform);
    }

    static void BuildTitleScreen(Transform hud)
    {
        OS1TitleScreen title = Part<OS1TitleScreen>("TitleScreen", hud);
        title.titleScreenHolder = Node("Holder", title.transform);
        title.rightSideHolder = Node("RightSide", title.transform);
        Transform holder = title.titleScreenHolder.transform;
        title.buttonNewGame = MenuButton("NewGame", holder, title.OnPressButtonNewGame);
        title.buttonContinue = MenuButton("Continue", holder, title.OnPressButtonContinue);
        title.buttonOptions = MenuButton("Options", holder, title.OnPressButtonOptions);
        title.buttonQuit = MenuButton("Quit", holder, title.OnPressButtonQuit);
        title.buttonLevelSelect = MenuButton("LevelSelect", title.rightSideHolder.transform, title.OnPressButtonLevelSelect);
        title.buttonCredits = MenuButton("Credits", title.rightSideHolder.transform, title.OnPressButtonCredits);
        title.buttonTrashopedia = MenuButton("Trashopedia", title.rightSideHolder.transform, title.OnPressButtonTrashopedia);
        OS1Delivery first = ((GameObject)Resources.Load("DeliveryEditor")).GetComponent<OS1DeliveryEditor>().deliveryList[0];
        title.newGameDelivery = first;
    }

    static void BuildPopup(Transform hud)
    {
        OS1Popup popup = Part<OS1Popup>("Popup", hud);
        popup.windowHolder = Node("Window", popup.transform);
        Transform w = popup.windowHolder.transform;
        popup.bg = Visual("BG", popup.transform).transform;
        popup.textHeader = Part<SuperTextMesh>("Header", w);
        popup.textDescription = Part<SuperTextMesh>("Description", w);
        popup.buttonYes = MenuButton("Yes", w, popup.OnPressYesButton);
        popup.buttonYes2 = MenuButton("Yes2", w, popup.OnPressYes2Button);
        popup.buttonNo = MenuButton("No", w, popup.OnPressNoButton);
    }

    /// <summary>A menu button: a ButtonDeluxe with its collider, content and label, in its place in the HUD camera's
    /// view (Place); pressing it calls onPress.</summary>
    public static ButtonDeluxe MenuButton(string name, Transform parent, UnityEngine.Events.UnityAction onPress)
    {
        ButtonDeluxe b = Part<ButtonDeluxe>(name, parent);
        b.gameObject.AddComponent<BoxCollider>();
        Place(b.gameObject);
        b.content = Node("Content", b.transform).transform;
        b._stm = b.gameObject.AddComponent<SuperTextMesh>();
        b.onTouch.AddListener(onPress);
        return b;
    }

    /// <summary>Puts a button that a user presses on the buttons layer (11), at a place of its own in the HUD camera's
    /// view: the next cell of a grid 41 in front of the camera (the camera labels' depth), which sits at the HUD's
    /// origin. The grid fills from the top row; the rows below y = 0 are left to what the code places itself.</summary>
    public static void Place(GameObject button)
    {
        button.layer = 11;
        int slot = buttonSlots++;
        button.transform.position = button.transform.root.position + new Vector3(-7.5f + slot % 16, 4f - slot / 16 % 9, 41f);
        button.GetComponent<BoxCollider>().size = Vector3.one * 0.8f;
    }

    /// <summary>Sets a private serialized field, as the scene's saved value.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}

/// <summary>A scene's own event: what the scene does when it opens (its Start), for a part that no code starts.</summary>
public class SceneEvent : MonoBehaviour
{
    public System.Action onStart;

    void Start()
    {
        if (onStart != null) onStart();
    }
}
