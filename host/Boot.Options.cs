// Title screen, options, popups, languages and credits: the HUD's pause/options menu (OS1OptionsMenu with its
// option buttons and state buttons) and the resolution manager it reads, the old OS menu context and its menus,
// the credits screen a level's ending plays (RM.credits), the "scn_credits" scene (OS1Credits) and the language
// table. The game's language sheets and credits text are not in the repo: the table lists the languages the code
// names, each with the one term the language option reads (its own name for itself), the credits hold no text.
// Plainest working form: what the code looks up or dereferences.
using UnityEngine;
using UnityEngine.Events;

public static partial class Boot
{
    /// <summary>The game's default language (OS1TutorialScreen's ENGLISH).</summary>
    public const string DefaultLanguage = "English (United States)";

    static partial void RegisterOptions()
    {
        EngineHost.RegisterResource("I2Languages", () =>
        {
            I2.Loc.LanguageSourceAsset table = ScriptableObject.CreateInstance<I2.Loc.LanguageSourceAsset>();
            table.languages.AddRange(new[] { DefaultLanguage, "Japanese", "Korean" });
            table.AddTerm("Menus/MY_LANGUAGE", "English", "日本語", "한국어");
            return table;
        });
        EngineHost.RegisterScene("scn_credits", () =>
        {
            MainCamera();
            OS1Credits credits = Part<OS1Credits>("Credits");
            credits.textMesh = Part<SuperTextMesh>("Text", credits.transform);
            credits.credits = new[] { new OS1Credits.OS1SKUCredits
            {
                supportedSKU = (ApplicationUtil.SKU[])System.Enum.GetValues(typeof(ApplicationUtil.SKU)),
                text = string.Empty,
            } };
        });
    }

    static partial void BuildHudOptions(Transform hud)
    {
        // The audio table's pause-menu track (the AudioController prefab's table; the start's holds no items).
        AudioController audio = SingletonMonoBehaviour<AudioController>.Instance;
        System.Array.Resize(ref audio.AudioCategories, audio.AudioCategories.Length + 1);
        audio.AudioCategories[audio.AudioCategories.Length - 1] = new AudioCategory
        {
            Name = "Music_Pause",
            AudioItems = new[] { new AudioItem { Name = "mus_pausemenu", Loop = true, subItems = new[] { new AudioSubItem
            {
                Clip = AudioClip.Create("mus_pausemenu", 44100, 1, 44100, false),
            } } } },
        };

        Part<OS1ResolutionManager>("ResolutionManager", hud);   // before the menu: its Start reads RM.os1ResolutionManager
        BuildPauseMenu(hud);
        BuildMenuContext(hud);

        CreditsScreen credits = Part<CreditsScreen>("CreditsScreen", hud);
        credits.creditsStart = Node("Start", credits.transform).transform;
        credits.creditsEnd = Node("End", credits.transform).transform;
        credits.creditsEnd.localPosition = Vector3.up * 10f;
        credits.creditsBox = Node("Box", credits.transform).transform;
        credits.creditsText = credits.creditsBox.gameObject.AddComponent<UnityEngine.UI.Text>();
    }

    /// <summary>The pause/options menu. The menu sits on an object after its buttons so that they start first (a
    /// scene starts parents before children, in the order they were made): the menu's Start lights them from the
    /// saved settings, and a button goes back to the colour it had at its own start.</summary>
    static void BuildPauseMenu(Transform hud)
    {
        OS1OptionsMenu m = null;
        Transform root = Node("PauseMenu", hud).transform;
        Transform holder = Node("Holder", root).transform;
        Transform mover = Node("Mover", holder).transform;
        OS1HudStateButton profileTab = StateButton("ProfileTab", mover, () => m.OnPressProfileButton());
        OS1HudStateButton optionsTab = StateButton("OptionsTab", mover, () => m.OnPressOptionsButton());
        OS1HudStateButton close = StateButton("Close", mover, () => m.OnPressCloseButton());
        OS1HudStateButton quit = StateButton("Quit", mover, () => m.OnPressQuit());
        Transform profile = Node("Profile", mover).transform;
        ButtonDeluxe trashopedia = MenuButton("Trashopedia", profile, () => m.OnPressTrashopediaButton());
        ButtonDeluxe restart = MenuButton("RestartLevel", profile, () => m.OnPressDebugRestartLevel());
        Transform options = Node("Options", mover).transform;
        ButtonDeluxe[] sfx = OptionButtons("SFX", options, 5, i => m.OnPressButtonSFX(i));
        ButtonDeluxe[] music = OptionButtons("Music", options, 5, i => m.OnPressButtonMusic(i));
        ButtonDeluxe[] quality = OptionButtons("Quality", options, 4, i => m.OnPressButtonQuality(i));
        ButtonDeluxe[] rumble = OptionButtons("Rumble", options, 2, i => m.OnPressButtonRumble(i == 0));
        ButtonDeluxe[] sensitivity = OptionButtons("Sensitivity", options, 5, i => m.OnPressButtonSensitivity(i));   // 0..4: HolePositionRaycast's range
        ButtonDeluxe sfxMute = OptionButtons("SFXMute", options, 1, i => m.OnPressButtonSFXMute())[0];
        ButtonDeluxe musicMute = OptionButtons("MusicMute", options, 1, i => m.OnPressButtonMusicMute())[0];
        ButtonDeluxe windowed = OptionButtons("Windowed", options, 1, i => m.OnPressButtonWindowed())[0];
        ButtonDeluxe fullscreen = OptionButtons("Fullscreen", options, 1, i => m.OnPressButtonFullscreen())[0];
        MenuButton("ResolutionPrevious", options, () => m.OnPressDecrementResolution());
        MenuButton("ResolutionNext", options, () => m.OnPressIncrementResolution());
        MenuButton("ResolutionSet", options, () => m.OnPressResolutionSet());
        MenuButton("LanguagePrevious", options, () => m.OnPressDecrementLanguage());
        MenuButton("LanguageNext", options, () => m.OnPressIncrementLanguage());
        MenuButton("LanguageSet", options, () => m.OnPressLanguageSet());
        MenuButton("DeleteSave", options, () => m.OnPressDeleteSaveButton());

        m = Part<OS1OptionsMenu>("Menu", root);
        m.holder = holder.gameObject;
        m.menuMover = mover;
        m.profileButton = profileTab;
        m.optionsButton = optionsTab;
        m.closeButton = close;
        m.quitButton = quit;
        m.profileHolder = profile.gameObject;
        m.trashopediaButton = trashopedia;
        m.restartLevelButton = restart;
        m.optionsHolder = options.gameObject;
        m.SFXButtons = sfx;
        m.MusicButtons = music;
        m.QualityButtons = quality;
        m.RumbleButtons = rumble;
        m.GamepadSensitivityButtons = sensitivity;
        m.SFXMuteButton = sfxMute;
        m.MusicMuteButton = musicMute;
        m.windowedButton = windowed;
        m.fullscreenButton = fullscreen;
        m.animator = m.gameObject.AddComponent<Animator>();
        m.dirtParticles = Part<ParticleSystem>("Dirt", root);
        m.pauseHUDButton = Node("PauseHUDButton", root);
        m.bgRenderer = Visual("BG", holder);
        m.bgWiggleCurve = new AnimationCurve();
        m.bgDetails = new Transform[0];
        m.debugMenuHolder = Node("Debug", holder);
        m.versionNumberText = Part<SuperTextMesh>("Version", holder);
        m.statsNameText = Part<SuperTextMesh>("Name", profile);
        m.statsJobText = Part<SuperTextMesh>("Job", profile);
        m.statsLocationText = Part<SuperTextMesh>("Location", profile);
        m.statsXPBar = Visual("XPBar", profile);
        m.resoOptionText = Part<SuperTextMesh>("Resolution", options);
        m.languageOptionText = Part<SuperTextMesh>("Language", options);
        m.xboxOptionsHolder = Node("Xbox", options);
    }

    /// <summary>A row of option buttons that light up in colour; button i calls onPress(i).</summary>
    static ButtonDeluxe[] OptionButtons(string name, Transform parent, int count, System.Action<int> onPress)
    {
        ButtonDeluxe[] buttons = new ButtonDeluxe[count];
        for (int i = 0; i < count; i++)
        {
            int index = i;
            buttons[i] = MenuButton(name + i, parent, () => onPress(index));
            buttons[i].animateColor = true;
        }
        return buttons;
    }

    /// <summary>A menu tab that slides between its states, with its button.</summary>
    static OS1HudStateButton StateButton(string name, Transform parent, UnityAction onPress)
    {
        OS1HudStateButton b = Part<OS1HudStateButton>(name, parent);
        b.buttonHolder = Node("Holder", b.transform);
        b._button = MenuButton("Button", b.buttonHolder.transform, onPress);
        return b;
    }

    /// <summary>The old OS menus, one per OS1MenuContext.MenuType in its order, each with its container.</summary>
    static void BuildMenuContext(Transform hud)
    {
        OS1MenuContext context = Part<OS1MenuContext>("MenuContext", hud);
        string[] names = System.Enum.GetNames(typeof(OS1MenuContext.MenuType));
        context._menus = new OS1Menu[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject go = Node(names[i], context.transform);
            OS1Menu menu = names[i] == "Main" ? go.AddComponent<OS1Main>() : names[i] == "Deliveries" ? go.AddComponent<OS1Deliveries>()
                : names[i] == "Staging" ? go.AddComponent<OS1Staging>() : go.AddComponent<OS1Menu>();
            menu.container = Node("Container", go.transform);
            context._menus[i] = menu;
        }
    }
}
