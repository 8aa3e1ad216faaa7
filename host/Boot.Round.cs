// A level, as the round plays it: the game prefabs that Game, LevelSettings, HoleContents and FakeShadow load
// by name, the HUD's location banner (Calendar), and the deliveries' level scenes (a ground, a few objects with
// FallState, LevelSettings and the camera views it hands to CameraManager). Plainest working form: just what
// the code looks up or dereferences; the HUD's part of the round is the banner and the event system.
using UnityEngine;

public static partial class Boot
{
    /// <summary>Where a level's crates stand (x, z) on its ground; the hole opens near the centre.</summary>
    static readonly Vector2[] LevelProps = { new Vector2(3f, 2f), new Vector2(-3f, 3f), new Vector2(1f, -3f) };

    static partial void RegisterRound()
    {
        EngineHost.RegisterResource("_GameManager", () =>
        {
            Game game = Prefab<Game>("_GameManager");
            game.gameObject.AddComponent<AbilitiesManager>();
            return game.gameObject;
        });
        EngineHost.RegisterResource("PlayerHole", BuildPlayerHole);
        EngineHost.RegisterResource("Water", BuildWater);
        EngineHost.RegisterResource("SubstanceManager", BuildSubstanceManager);
        EngineHost.RegisterResource("holeLaunchGear", BuildLaunchGear);
        EngineHost.RegisterResource("FakeShadow", () =>
        {
            MeshRenderer r = Prefab<MeshRenderer>("FakeShadow");
            r.sharedMaterial = new Material(Shader.Find("Standard"));
            return r.gameObject;
        });
        foreach (string p in new[] { "Heart Particles 3d", "Heart Emit Particles 3d", "Dirt Particles", "Smoke Particles", "Feather Particles" })
        {
            EngineHost.RegisterResource("Particles/" + p, () => Prefab<ParticleSystem>(p).gameObject);
        }
        EngineHost.RegisterResource("Particles/Smoke Trail", () =>
        {
            SmokeTrail trail = Prefab<SmokeTrail>("Smoke Trail");
            trail.mat = new Material(Shader.Find("Standard"));
            trail.fireParticles = Part<ParticleSystem>("Fire", trail.transform);
            return trail.gameObject;
        });
        for (int i = 0; i < DeliveryScenes.Length; i++)
        {
            int index = i;
            EngineHost.RegisterScene(DeliveryScenes[i], () => BuildLevel(index));
        }
    }

    /// <summary>The HUD also holds the location banner that opens each level, and the event system
    /// HolePositionRaycast reads while the hole is moved with a gamepad.</summary>
    static partial void BuildHudRound(Transform hud)
    {
        BuildCalendar(hud);
        Part<UnityEngine.EventSystems.EventSystem>("EventSystem", hud);
    }

    /// <summary>The player's hole: movement, scale and shake on the root; its contents and top trigger as children
    /// (HoleContents puts its particles beside itself, under its parent, in Awake).</summary>
    static Object BuildPlayerHole()
    {
        HoleMovement move = Prefab<HoleMovement>("PlayerHole");
        Transform root = move.transform;
        Part<HoleContents>("Contents", root);
        HoleScale scale = root.gameObject.AddComponent<HoleScale>();
        root.gameObject.AddComponent<HoleShake>();
        move.holeRenderer = Visual("HoleMesh", root);
        scale.holeMesh = move.holeRenderer.transform;
        ParticleSystem dust = Part<ParticleSystem>("DragParticles", root);
        move.holeDragParticleRenderer = dust.gameObject.AddComponent<ParticleSystemRenderer>();
        move.holeDragParticleRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
        HoleTriggerTop top = Part<HoleTriggerTop>("TriggerTop", root);
        top.gameObject.layer = LayerMask.NameToLayer("HoleTrigger");
        top.gameObject.tag = "hole";
        top.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        return root.gameObject;
    }

    /// <summary>The hole's water: its surface ("Water Mesh"), its blast and the particles HoleContents finds by name.</summary>
    static Object BuildWater()
    {
        Water water = Prefab<Water>("Water");
        MeshRenderer mesh = Visual("Water Mesh", water.transform);
        mesh.gameObject.AddComponent<WaterAnimation>();
        WaterBlast blast = Part<WaterBlast>("Water Blast", water.transform);
        blast.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        Part<ParticleSystem>("Player Water Particles", water.transform);
        return water.gameObject;
    }

    static Object BuildSubstanceManager()
    {
        HoleSubstanceManager sm = Prefab<HoleSubstanceManager>("SubstanceManager");
        sm.cementHolder = Node("Cement", sm.transform);
        sm.cementSurface = Visual("Surface", sm.cementHolder.transform).gameObject;
        sm.cementBreakParticles = Part<ParticleSystem>("BreakParticles", sm.cementHolder.transform);
        sm.cementCollision = Node("Collision", sm.cementHolder.transform);
        return sm.gameObject;
    }

    /// <summary>The launch machine: its holder (moved under the hole), crank, rope and ready light.</summary>
    static Object BuildLaunchGear()
    {
        HoleLaunchGear gear = Prefab<HoleLaunchGear>("holeLaunchGear");
        gear.holder = Node("Holder", gear.transform).transform;
        gear.internalCrankHolder = Node("InternalCrank", gear.holder).transform;
        gear.crankRotator = Node("CrankRotator", gear.transform).transform;
        gear.crankAttachPoint = Node("AttachPoint", gear.crankRotator).transform;
        gear.crank = Node("Crank", gear.transform).transform;
        gear.crankRigidbody = Part<Rigidbody>("CrankBody", gear.crank);
        gear.scrollUVs = Visual("Rope", gear.holder).gameObject.AddComponent<ScrollUVs>();
        gear.indicatorLightRenderer = Visual("Light", gear.holder);
        return gear.gameObject;
    }

    /// <summary>The location banner and the underground display: their holders, bars and texts, and the buttons that
    /// dismiss them.</summary>
    static void BuildCalendar(Transform hud)
    {
        Calendar cal = Part<Calendar>("Calendar", hud);
        cal.holder = Node("Holder", cal.transform);
        cal.locationHolder = Node("Location", cal.holder.transform);
        cal.titleBar = Node("TitleBar", cal.locationHolder.transform);
        cal.sideBar = Node("SideBar", cal.locationHolder.transform);
        cal.titleTextMesh = Part<SuperTextMesh>("Title", cal.titleBar.transform);
        cal.calendarButton = Part<ButtonTriggerEvent>("Button", cal.locationHolder.transform);
        cal.calendarButton.gameObject.AddComponent<BoxCollider>();
        Place(cal.calendarButton.gameObject);
        cal.calendarButton.onTouch.AddListener(cal.EndAnim);
        cal.undergroundHolder = Node("Underground", cal.holder.transform);
        cal.undergroundLine = Node("Line", cal.undergroundHolder.transform);
        cal.undergroundTextMesh = Part<SuperTextMesh>("Text", cal.undergroundHolder.transform);
        cal.nnnTextMesh = Part<SuperTextMesh>("NNN", cal.undergroundHolder.transform);
        cal.calendarUndergroundButton = Part<ButtonTriggerEvent>("Button", cal.undergroundHolder.transform);
        cal.calendarUndergroundButton.gameObject.AddComponent<BoxCollider>();
        Place(cal.calendarUndergroundButton.gameObject);
        cal.calendarUndergroundButton.onTouch.AddListener(cal.EndAnim);
        cal.appHolder = Node("App", cal.holder.transform);
        cal.appTopBarHolder = Node("TopBar", cal.appHolder.transform).transform;
        cal.appTimeBarHolder = Node("TimeBar", cal.appHolder.transform).transform;
        cal.appBottomBarHolder = Node("BottomBar", cal.appHolder.transform).transform;
    }

    /// <summary>A delivery's level: its ground, the camera, its bounds and its two views, three crates to swallow (all counted for
    /// the win), and LevelSettings, whose objective set (the first two crates) moves to the second view and starts
    /// the level's music. The level starts when its location banner is dismissed.</summary>
    static void BuildLevel(int delivery)
    {
        CameraRig();

        GameObject ground = Visual("Ground").gameObject;
        ground.layer = LayerMask.NameToLayer("Ground");
        ground.transform.localScale = new Vector3(40f, 1f, 40f);
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.AddComponent<BoxCollider>();

        FallState[] crates = new FallState[LevelProps.Length];
        for (int i = 0; i < crates.Length; i++)
        {
            GameObject crate = Visual("Crate " + (i + 1)).gameObject;
            crate.transform.position = new Vector3(LevelProps[i].x, 0.5f, LevelProps[i].y);
            crate.AddComponent<BoxCollider>();
            crates[i] = crate.AddComponent<FallState>();
            crates[i].winOnCollected = true;
            crates[i].detailObject = false;
            crates[i].freezeUntilGameStart = true;
        }

        LevelSettings level = Part<LevelSettings>("LevelSettings");
        level.deliveryData = ((GameObject)Resources.Load("DeliveryEditor")).GetComponent<OS1DeliveryEditor>().deliveryList[delivery];
        level.delayIntro = true;
        level.holeOpenPosition = new Vector2(0f, 0.25f);   // off the origin, which FallState takes for "no hole"
        level.music = MusicTrack.dustclears;
        level.cameras = new[] { View("View 1", new Vector3(0f, 14f, -12f)), View("View 2", new Vector3(8f, 14f, -12f)) };
        FallStateSetManager sets = level.gameObject.AddComponent<FallStateSetManager>();
        sets.fallStateSets.Add(new FallStateSet
        {
            setName = "Crates",
            goToCamera = 1,
            fallStates = { crates[0], crates[1] },
            musicActionOnComplete = MusicAction.StartMusic,
            eventOnComplete = new UnityEngine.Events.UnityEvent(),
        });
    }

    /// <summary>A level's camera rig: the holder (registered by RegisterCamera) with the scene's main camera, and the
    /// camera's bounds.</summary>
    static void CameraRig()
    {
        Transform holder = Node("CameraHolder").transform;
        holder.gameObject.AddComponent<RegisterCamera>().cameraType = CameraType.hold;
        MainCamera().transform.SetParent(holder, false);
        Part<CameraLevelBoundaries>("CameraBounds");   // after the holder, whose Start registers it for the bounds' Start
    }

    /// <summary>A camera view: a disabled camera at pos looking at the ground's centre.</summary>
    static ButtonToCam View(string name, Vector3 pos)
    {
        ButtonToCam view = Part<ButtonToCam>(name);
        view.transform.position = pos;
        view.transform.LookAt(Vector3.zero);
        view.cam = view.gameObject.AddComponent<Camera>();
        view.cam.enabled = false;
        return view;
    }
}
