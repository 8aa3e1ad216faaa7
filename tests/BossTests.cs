/*
 * Builds the boss level and its parts in code, then drives the boss fight, bombs, drones, hook
 * gun, polaroid camera, drone controls and hacking frame by frame and checks the results. Objects
 * are made inactive first, so that components added to them do not wake until their fields are
 * set; Add then fills any engine reference field still left empty, and Make switches the object
 * on. Level either plays the first delivery scene or builds a bare camera, bounds, ground and game
 * manager, and Arena builds the boss fight on top of it. Each test starts with World.Reset, and
 * most assertions read the private state machine of a component by reflection.
 */
using System;
using System.Reflection;
using MonsterLove.StateMachine;
using UnityEngine;
using Xunit;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>The boss fight, drones, the drone controls, hacking and the polaroid camera.</summary>
public class BossTests
{
    // ---- the level, built as the boss level holds it ----

    /// <summary>A new object, inactive until its fields are set (as a scene's objects awake with their fields).</summary>
    static GameObject Obj(string name, Transform parent = null)
    {
        // An inactive object's components wake only when it becomes active, so fields set before
        // then are already in place when their Awake and OnEnable run.
        var go = new GameObject(name);
        go.SetActive(false);
        // Passing false keeps the local transform values, so the new child sits at its parent's
        // origin.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>Adds T, sets its fields, then gives each still-empty engine reference field (GameObject, Transform,
    /// Renderer, ParticleSystem, Camera ...) a plain child holding it, as the level's prefab holds one.</summary>
    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        // An existing component of type T is reused, so calling Add again for a type the object
        // already has fills in that same component.
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        set?.Invoke(c);
        // Walks from T up through its base types and stops at MonoBehaviour. For engine types such
        // as Camera or BoxCollider, whose chain never reaches MonoBehaviour, the loop ends once
        // BaseType returns null.
        for (Type t = typeof(T); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            // DeclaredOnly means each level of the chain contributes only its own public fields,
            // so no field is visited twice.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                // Renderer and Collider are abstract, so fields of those types get a concrete
                // MeshRenderer or BoxCollider instead.
                Type ft = f.FieldType == typeof(Renderer) ? typeof(MeshRenderer) : f.FieldType == typeof(Collider) ? typeof(BoxCollider) : f.FieldType;
                // A field is skipped if it already holds a live object, which is why the set
                // callback runs first: values set there are kept. Fields of abstract types are
                // skipped, as are any that are neither a GameObject nor a component from
                // UnityEngine or SuperTextMesh, so the game's own component fields stay empty.
                if (f.GetValue(c) is UnityEngine.Object o && o != null || ft.IsAbstract
                    || !(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && (ft.Namespace == "UnityEngine" || ft == typeof(SuperTextMesh)))) continue;
                var child = new GameObject(f.Name);
                child.transform.SetParent(go.transform, false);
                // A GameObject field gets a child that carries a MeshRenderer. A Transform field
                // takes the child's own transform, because a Transform cannot be added as a
                // component.
                Component added = ft == typeof(GameObject) ? child.AddComponent<MeshRenderer>() : ft == typeof(Transform) ? child.transform : child.AddComponent(ft);
                // Each renderer made here gets a material, so code that reads or sets the material
                // finds one.
                if (added is Renderer r) r.sharedMaterial = new Material(Shader.Find("Standard"));
                // A ParticleSystemRenderer field also gets a ParticleSystem on the same child.
                if (added is ParticleSystemRenderer) child.AddComponent<ParticleSystem>();
                // A GameObject field stores the child itself; any other field stores the added
                // component.
                f.SetValue(c, ft == typeof(GameObject) ? child : added);
            }
        }
        return c;
    }

    /// <summary>
    /// When go is given, the name is not used, so Level passes null. Otherwise a new object with
    /// that name receives the renderer.
    /// </summary>
    static MeshRenderer Rend(string name, GameObject go = null)
    {
        var r = (go ?? new GameObject(name)).AddComponent<MeshRenderer>();
        r.sharedMaterial = new Material(Shader.Find("Standard"));
        return r;
    }

    /// <summary>
    /// Creates the object inactive, adds and fills T, and only then activates it, so T wakes with
    /// its fields already set.
    /// </summary>
    static T Make<T>(string name, Action<T> set = null) where T : Component
    {
        GameObject go = Obj(name);
        T c = Add(go, set);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// An active, empty transform at a world position, used for targets, spots and grab points.
    /// </summary>
    static Transform At(string name, Vector3 p)
    {
        var t = new GameObject(name).transform;
        t.position = p;
        return t;
    }

    /// <summary>The level's shared parts: a delivery's level as the start plays it (the HUD's save data, rumble, bars,
    /// overlays, dialog, hacking window and drone controls; the level's camera, bounds and ground; the hole Game makes)
    /// and the boss level's four views. On the start (onHud), the test's own boss scene: its camera, views, bounds and
    /// ground, and Game as LevelSettings makes it.</summary>
    static void Level(bool onHud = false)
    {
        if (!onHud)
        {
            // Plays the first delivery scene through its calendar. The numbers passed to
            // World.Until bound each wait.
            UnitySceneManager.LoadScene(Boot.DeliveryScenes[0]);
            World.Until(() => RM.calendar != null && RM.calendar.locationHolder.activeSelf, 200);
            RM.calendar.calendarButton.Do();
            // Continues only once the level is playing and the camera has stopped moving, so tests
            // start from a settled view.
            World.Until(() => RM.levelSettings.GetIsPlaying() && !RM.cameraManager.GetMoving(), 300);
        }
        else
        {
            RM.mainCameraHolder = new GameObject("Main Camera Holder").transform;
            // The camera's object stays inactive until its fields are filled, then the next line
            // switches it on.
            RM.mainCamera = Add<Camera>(Obj("Main Camera", RM.mainCameraHolder));
            RM.mainCamera.gameObject.SetActive(true);
            Make<CameraManager>("Camera Manager");
            Make<CameraLevelBoundaries>("Camera Bounds");
            // The ground is a 100 × 1 × 100 box moved down by 0.5, so its top surface lies at y =
            // 0. Bombs and cops placed at negative y are therefore below it.
            var ground = Add<BoxCollider>(new GameObject("Ground"), b => b.size = new Vector3(100, 1, 100));
            Rend(null, ground.gameObject);
            // Layer 8 is the layer the cement gun's hit mask selects in Arena (1 << 8).
            ground.gameObject.layer = 8;
            ground.transform.position = Vector3.down * 0.5f;
            Utils.CreateObjectFromResources("_GameManager", "_GameManager", null);   // as LevelSettings makes it
        }
        var btcs = new ButtonToCam[4];
        // Four views with easeSpeed 0.1 are handed to the CameraManager, which is either the
        // delivery scene's manager or the one made just above.
        for (int i = 0; i < btcs.Length; i++) btcs[i] = Make<ButtonToCam>("Cam " + i, b => b.easeSpeed = 0.1f);
        UnityEngine.Object.FindObjectOfType<CameraManager>().SetGameCameras(btcs);
    }

    /// <summary>The state a component's private MonsterLove state machine is in.</summary>
    static S Fsm<S>(object owner, string field = "fsm") where S : struct, Enum
    {
        // Reads the private StateMachine<S> field named by field (fsm by default) and returns its
        // State. If no field has that name, GetField returns null and the call throws.
        return ((StateMachine<S>)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner)).State;
    }

    static BossFight.States State(BossFight f) => Fsm<BossFight.States>(f);

    static float Bar(OS1StatusBarsManager.Type t)
    {
        // Reads the _Cutoff value of the boss-fight bar for a bar type; tests compare it with
        // expected values.
        return RM.os1StatusBars.GetBar(t).bossFightBarRenderer.material.GetFloat("_Cutoff");
    }

    static GameObject Body(string name, Vector3 p, Transform parent = null)
    {
        GameObject go = Obj(name, parent);
        // The position is set after parenting, so p is a world position even when the body has a
        // parent.
        go.transform.position = p;
        Add<BoxCollider>(go);
        // Leaves the body inactive with a BoxCollider and a shadowless FallState; the caller
        // activates it.
        Add<FallState>(go, f => f.hasShadow = false);
        return go;
    }

    static QuadcopterBehavior Drone(string name, Vector3 p, Transform target, Action<GameObject> more = null, bool activate = true)
    {
        GameObject go = Body(name, p);
        // The tail and arm each carry a Rigidbody and are parented under the drone.
        QuadcopterBehavior q = Add<QuadcopterBehavior>(go, b =>
        {
            b.currentTarget = target;
            b.isPowered = true;
            b.tail = Add<Rigidbody>(new GameObject("Tail")).transform;
            b.arm = Add<Rigidbody>(new GameObject("Arm")).transform;
            b.tail.SetParent(go.transform, false);
            b.arm.SetParent(go.transform, false);
        });
        // The more callback runs while the drone is still inactive, so anything it adds is in
        // place before the drone wakes.
        more?.Invoke(go);
        // Arena passes false here so that the gun and BossQuadcopter can be added before any of
        // the boss's components wake.
        go.SetActive(activate);
        return q;
    }

    /// <summary>The boss level: the boss quadcopter with its bombs and cement gun, and BossFight with its cutscenes,
    /// positions and the upgrade path.</summary>
    static BossFight Arena(Action<BossFight> set = null, bool onHud = false)
    {
        Level(onHud);
        // This bomb is never activated. It serves only as the template that BossQuadcopter is
        // given in bombTemplate.
        GameObject bomb = Body("Bomb", Vector3.zero);
        Add<BossBomb>(bomb, b => b.fuseTime = 3f);

        GameObject slots = Obj("Cement Slots");
        for (int i = 0; i < 2; i++) Add<BossCementBlockTemplate>(new GameObject("Slot " + i)).transform.SetParent(slots.transform, false);
        // The holder is switched on only after both slots have their templates.
        slots.SetActive(true);
        GameObject block = EngineHost.CreatePrefab("Cement Block");
        Add<BossCementBlock>(block);

        QuadcopterBehavior q = Drone("Boss Quadcopter", new Vector3(0, 6, 10), new GameObject("Boss Target").transform, null, false);
        GameObject quad = q.gameObject;
        Transform crosshair = Rend("Crosshair").transform;
        Rend("Ring").transform.SetParent(crosshair, false);
        GameObject gunObject = Obj("Cement Gun", quad.transform);
        BossCementGun gun = Add<BossCementGun>(gunObject, g =>
        {
            g.quadcopter = q;
            g.crosshair = crosshair;
            g.laserBeam = Rend("Laser").transform;
            g.cementMixerRotator = Make<Rotate>("Mixer");
            g.cementBlockPrefab = block;
            g.cementBlockTemplates = new[] { new BossCementBlockTemplateSet { cementBlockTemplateHolder = slots.transform, difficulty = 0 } };
            g.hitLayerMask = 1 << 8;
            g.crosshairSeekTime = 0.5f;
            g.gunHoldTime = 0.4f;
        });
        gunObject.SetActive(true);
        Add<BossQuadcopter>(quad, b =>
        {
            // Two bomb spots, 5 units to either side of the boss's start position and at its
            // height.
            b.bossBombPositions = new[] { At("Bomb Spot A", new Vector3(-5, 6, 10)), At("Bomb Spot B", new Vector3(5, 6, 10)) };
            b.bombTemplate = bomb;
            b.bombLauncher = Make<Launcher>("Bomb Launcher");
            b.bombLauncher.launchPoint.position = new Vector3(0, 6, 10);
            // One position per routine means one bomb per Bombs state. With two haywire bombs, the
            // first test waits for exactly 2 BossBomb objects after the hack.
            b.numBombPositionsPerRoutine = 1;
            b.numHaywireBombs = 2;
            b.windCylinders = new Renderer[] { Rend("Wind") };
            b.chargePosition = At("Charge Position", new Vector3(0, 6, 10));
            // Short charge and attack times keep the Charge and Attack states brief.
            b.chargeTime = 0.2f;
            b.attackTime = 0.2f;
            b.cementGun = gun;
        });
        // Switching on the drone wakes the QuadcopterBehavior, the gun and BossQuadcopter
        // together, each with its fields already set.
        quad.SetActive(true);

        Spline path = Make<Spline>("Upgrade Path");
        // A two-node path runs from the boss's position up to (0, 20, 40) and becomes
        // upgradeLeavePath.
        path.AddSplineNode().transform.position = new Vector3(0, 6, 10);
        path.AddSplineNode().transform.position = new Vector3(0, 20, 40);
        return Make<BossFight>("Boss Fight", f =>
        {
            f.bossQuadcopter = quad;
            // Every public GameCutscene field of BossFight gets a cutscene with a single 0.1 s
            // shot, including introCutscene and gameOverCutscene, which the tests check.
            foreach (FieldInfo c in typeof(BossFight).GetFields())
            {
                if (c.FieldType == typeof(GameCutscene))
                    c.SetValue(f, Make<GameCutscene>(c.Name, g => g.shots = new[] { new GameCutscene.CutsceneShot { holdTime = 0.1f } }));
            }
            f.upgradeLeavePath = path;
            f.upgradeLeaveConversation = ScriptableObject.CreateInstance<OS1DialogBlock>();
            f.upgradeEnterConversation = ScriptableObject.CreateInstance<OS1DialogBlock>();
            f._teleportAfterExplode = Make<TeleportHole>("Teleport");
            // The test's own callback runs last, so it can override any value set above.
            set?.Invoke(f);
        });
    }

    [Fact]
    public void BossFight_RunsItsStatesFromIntroToAFlawlessExplosion()
    {
        World.Reset();
        // Going by the next test, a bomb hit does 40 damage, so with 40 health a single hit
        // empties the first phase.
        BossFight fight = Arena(f => f.bossMaxHealth = 40);
        // Two frames let every component start before the fight begins.
        World.Frames(2);
        fight.StartBossFight();
        World.Until(() => State(fight) == BossFight.States.Cement);
        Assert.True(fight.bossQuadcopter.activeSelf);
        World.Until(() => State(fight) == BossFight.States.Bombs);
        Assert.Equal(HoleSubstanceManager.Substance.Cement, RM.substanceManager.GetSubstance());
        BossBomb bomb = null;
        World.Until(() => (bomb = UnityEngine.Object.FindObjectOfType<BossBomb>()) != null);

        // The bomb drops into the hole, comes back up and hits the boss.
        bomb.transform.position = Vector3.down;
        World.Frames(8);
        bomb.GetComponent<Rigidbody>().velocity = Vector3.up * 5;
        World.Frames(1);
        // SendMessage calls OnTriggerEnter on the bomb directly, with the boss's collider, without
        // relying on a physics contact.
        bomb.SendMessage("OnTriggerEnter", fight.bossQuadcopter.GetComponent<Collider>());
        Assert.Equal(BossFight.States.Damaged, State(fight));
        World.Until(() => State(fight) == BossFight.States.Upgrade);
        Assert.True(bomb.GetExploded());
        Assert.Equal(0f, Bar(OS1StatusBarsManager.Type.BossHP));
        // The large bound covers the upgrade cutscene and the flight along the upgrade path.
        World.Until(() => State(fight) == BossFight.States.Charge, 3000);
        Assert.True(fight.bkHackerObject.activeSelf);

        // The hack, as bkHacker's events call it, turns the boss haywire; its own bombs finish it.
        fight.OnBossHackStart();
        Assert.Equal(BossFight.States.Hacking, State(fight));
        fight.OnBossHackComplete();
        // The two bombs match numHaywireBombs = 2 from Arena.
        World.Until(() => UnityEngine.Object.FindObjectsOfType<BossBomb>().Length == 2);
        World.Frames(1);
        // Two hits, one for each haywire bomb, end the fight.
        fight.OnBossDamaged();
        fight.OnBossDamaged();
        World.Until(() => State(fight) == BossFight.States.Explode);
        World.Until(() => DataManager.GetAchievement("FLAWLESS_BOSS_FIGHT") == 1, 50);
    }

    [Fact]
    public void BossFight_With100HealthAnd3HaywireBombs_ThreeHaywireHitsExplodeTheBoss()
    {
        World.Reset();
        BossFight fight = Arena(f => f.bossMaxHealth = 100);
        fight.bossQuadcopter.GetComponent<BossQuadcopter>().numHaywireBombs = 3;
        World.Frames(2);
        fight.StartBossFight();
        // Three bomb hits of 40 end the first phase.
        for (int hit = 0; hit < 3; hit++)
        {
            // With 100 health, two 40-point hits leave 20, and the third brings the total to 120,
            // which ends the first phase.
            World.Until(() => State(fight) == BossFight.States.Bombs, 1000);
            fight.OnBossDamaged();
            Assert.Equal(BossFight.States.Damaged, State(fight));
        }
        World.Until(() => State(fight) == BossFight.States.Charge, 3000);
        fight.OnBossHackStart();
        fight.OnBossHackComplete();
        World.Until(() => UnityEngine.Object.FindObjectsOfType<BossBomb>().Length == 3);
        World.Frames(1);
        Assert.Equal(BossFight.States.Haywire, State(fight));
        // One hit for each of the three haywire bombs.
        for (int hit = 0; hit < 3; hit++) fight.OnBossDamaged();
        World.Until(() => State(fight) == BossFight.States.Explode, 50);
    }

    [Fact]
    public void BossFight_ExitsAStateBeforeTheNextEnters_AndAttacksTheHoleWhenTheBombsRunOut()
    {
        World.Reset();
        BossFight fight = Arena();
        // Hidden_Enter still waits its frame before hiding the boss: the Safe change waits for it,
        // then Hidden_Exit shows the boss again before Intro_Enter runs.
        fight.StartBossFight();
        // The state changes at once, but the boss is hidden only later, on Hidden_Enter's waited
        // frame.
        Assert.Equal(BossFight.States.Hidden, State(fight));
        World.Until(() => State(fight) == BossFight.States.Intro);
        // During Intro the boss is shown again and the intro cutscene object is active.
        Assert.True(fight.bossQuadcopter.activeSelf && fight.introCutscene.gameObject.activeSelf);
        World.Until(() => State(fight) == BossFight.States.Cement);
        Assert.True(fight.bossQuadcopter.activeSelf);
        Assert.False(fight.introCutscene.gameObject.activeSelf);

        // No bomb hits the boss: once they have all gone off it charges and attacks the hole, then,
        // with cement still in the hole, tosses bombs again.
        World.Until(() => State(fight) == BossFight.States.Attack, 1000);
        World.Until(() => State(fight) != BossFight.States.Attack, 100);
        // Cement is still in the hole after the attack, so the fight returns to Bombs rather than
        // to Cement.
        Assert.Equal(BossFight.States.Bombs, State(fight));
        World.Frames(100);
        // The narrow range checks that a single attack's drop reached the player's HP bar, not a
        // second one.
        Assert.InRange(Bar(OS1StatusBarsManager.Type.PlayerHP), 0.76f, 0.78f);
    }

    [Fact]
    public void BossFight_OnTheStart_TheFirstGameOverPlaysItsDelivery_ALaterOneResetsTheLevel()
    {
        World.Reset();
        UnityEngine.SceneManagement.SceneManager.LoadScene(Boot.IntroScene);
        // Waits for the title screen, so that the boss scene is later loaded from the start
        // screen.
        World.Until(() => ActiveScene() == "titlescreen", 1000);
        // The boss level (the test's own scene): the fight starts as it opens, and one attack on the hole ends it.
        OS1Delivery over = ScriptableObject.CreateInstance<OS1Delivery>();
        over.name = "GameOver";
        over.scene = "scn_gameover";
        over.index = Boot.DeliveryScenes.Length;
        BossFight fight = null;
        EngineHost.RegisterScene("scn_gameover", () => Boot.MainCamera());
        EngineHost.RegisterScene("scn_boss", () =>
        {
            // One hit on the player before game over, built on the start-screen path (onHud).
            fight = Arena(f => { f.playerHitsBeforeGameOver = 1; f.gameOverDelivery = over; }, true);
            Boot.Part<SceneEvent>("Fight Trigger").onStart = fight.StartBossFight;
        });
        BossFight GameOver()
        {
            // Queues and plays the boss scene, waits for the GameOver state, and checks that the
            // game-over cutscene is playing.
            RM.sceneManager.OnQueueLevel("scn_boss");
            RM.sceneManager.OnPlayQueuedLevel();
            World.Until(() => fight != null && State(fight) == BossFight.States.GameOver, 1500);
            Assert.True(fight.gameOverCutscene.GetIsPlaying());
            return fight;
        }

        // The first game over saves that it was seen and plays the game over delivery.
        GameOver();
        Assert.False(DataManager.GetHasSeenGameOverCutscene());
        World.Until(() => ActiveScene() == "scn_gameover" && !RM.sceneManager.GetIsLoadingScene(), 300);
        Assert.True(DataManager.GetHasSeenGameOverCutscene());
        Assert.Equal(over.index, DataManager.GetCurrentDelivery());

        // A later one resets the game: the level reloads at once with a new Game and a new fight.
        Game game = RM.game;
        BossFight first = GameOver();
        World.Until(() => fight != first, 150);
        Assert.Equal("scn_boss", ActiveScene());
        Assert.True(game == null && RM.game != null);
        Assert.Equal(BossFight.States.Hidden, State(fight));
        // Re-reading the save shows that the seen flag was stored, not just held in memory.
        DataManager.InitializeSaveData();                   // as the next launch reads the save
        Assert.True(DataManager.GetHasSeenGameOverCutscene());
    }

    static string ActiveScene() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    [Fact]
    public void BossBomb_CollectedBeforeItsFuseEnds_WaitsUntilItIsThrownOntoTheGround()
    {
        World.Reset();
        Level();
        BossBomb Bomb(Vector3 p)
        {
            GameObject go = Body("Bomb", p);
            // A 0.5 s fuse, which the 40 frames below are expected to outlast.
            BossBomb b = Add<BossBomb>(go, x => x.fuseTime = 0.5f);
            go.SetActive(true);
            return b;
        }
        // One bomb sits at x = 20 above the ground. The other is moved 2 units below the ground's
        // top, as if collected into the hole.
        BossBomb kept = Bomb(new Vector3(20, 3, 0)), collected = Bomb(new Vector3(0, 3, 0));
        World.Frames(1);
        kept.OnLaunched();
        collected.OnLaunched();
        collected.transform.position = Vector3.down * 2;
        World.Frames(40);
        Assert.True(kept.GetExploded());
        // Only the bomb left above ground goes off; the one below keeps waiting.
        Assert.False(collected.GetExploded());

        // Thrown back up, it attacks; landing on the ground while falling sets it off.
        collected.GetComponent<Rigidbody>().velocity = Vector3.up * 5;
        World.Frames(1);
        // Placed above the ground and moving downward, so the ground contact counts as landing
        // while falling.
        collected.transform.position = Vector3.up;
        collected.GetComponent<Rigidbody>().velocity = Vector3.down;
        collected.SendMessage("OnTriggerEnter", GameObject.Find("Ground").GetComponent<Collider>());
        World.Until(() => collected.GetExploded(), 20);
    }

    [Fact]
    public void QuadcopterMover_FliesTheDroneAlongItsPath_AndATravelWithoutPathEasesStraightThere()
    {
        World.Reset();
        Level();
        // A drone at the origin, which is also where the path's first node stays.
        QuadcopterBehavior q = Drone("Drone", Vector3.zero, new GameObject("Target").transform);
        Spline path = Make<Spline>("Path");
        path.AddSplineNode();
        // The path goes up 10 units and then 10 across, ending at the goal (10, 10, 0).
        path.AddSplineNode().transform.position = new Vector3(0, 10, 0);
        path.AddSplineNode().transform.position = new Vector3(10, 10, 0);
        Transform goal = At("Goal", new Vector3(10, 10, 0));
        QuadcopterMover mover = Make<QuadcopterMover>("Mover", m =>
        {
            m.quadcopter = q;
            m.travelType = QuadcopterBehavior.TravelType.Animate;
            m.goalTransform = goal;
            m.path = path;
        });
        World.Frames(2);
        mover.Move();
        World.Frames(140);
        Vector3 p = q.transform.position;
        // After 140 frames the drone is within 0.01 of its closest point on the spline, i.e. it
        // follows the curve and does not cut straight across.
        Assert.True(Vector3.Distance(p, path.GetPositionOnSpline(path.GetClosestPointParam(p, 8))) < 0.01f);
        // Above y = 5 and more than 1 unit from the goal, so it is still part-way along the path.
        Assert.True(p.y > 5f && Vector3.Distance(p, goal.position) > 1f);
        Assert.True(q.GetComponent<Rigidbody>().isKinematic);
        World.Until(() => q.transform.position == goal.position, 200);
        World.Frames(1);
        Assert.False(q.GetComponent<Rigidbody>().isKinematic);

        // Without a path: an eased move and turn that takes about a second, then the drone is released.
        Transform spot = At("Spot", new Vector3(0, 4, 0));
        // A 90° turn around the y axis, which the drone must match within 0.01°.
        spot.rotation = Quaternion.Euler(0, 90, 0);
        q.StartCoroutine(q.Travel(QuadcopterBehavior.TravelType.Animate, spot));
        World.Frames(60);
        Assert.Equal(spot.position, q.transform.position);
        Assert.True(Quaternion.Angle(spot.rotation, q.transform.rotation) < 0.01f);
        Assert.False(q.GetComponent<Rigidbody>().isKinematic);
        // Travel also moves the drone's target onto the spot, so it stays there once released.
        Assert.Equal(spot.position, q.currentTarget.position);
    }

    [Fact]
    public void BigDrone_ComesAfterThreeCopGrabs_CyclesItsHookGun_AndPolaroidsStunAndDownIt()
    {
        World.Reset();
        Level();
        HookGun gun = null;
        QuadcopterBehavior q = Drone("Big Drone", new Vector3(0, 5, 0), new GameObject("Drone Target").transform, d =>
        {
            // The tag and the 3-second timer stun make the drone something the polaroid camera can
            // stun.
            d.tag = "photosubject";
            Add<Stunnable>(d, s => { s._type = Stunnable.Type.Timer; s.stunTime = 3f; });
            GameObject holder = Obj("Hook Holder", d.transform);
            GameObject hook = Body("Hook", new Vector3(0, 4, 0), holder.transform);
            hook.SetActive(true);
            GameObject gunObject = Body("Hook Gun", new Vector3(0, 4, 0), holder.transform);
            gunObject.SetActive(true);
            gun = Add<HookGun>(gunObject, h =>
            {
                h.spring = gunObject.AddComponent<SpringJoint>();
                h.hook = hook.GetComponent<FallState>();
                h.currentShotTarget = At("Shot Target", new Vector3(0, 0, 6));
                h.rope = Add<SimpleRope>(new GameObject("Rope"), r => { r.startPoint = gunObject.transform; r.endPoint = hook.transform; });
            });
            d.GetComponent<QuadcopterBehavior>().onBreakEvent.AddListener(gun.OnBreak);
        });
        ButtonToCam hoverCam = Make<ButtonToCam>("Hover Cam");
        Add<TeleportHole>(hoverCam.gameObject);
        QuadcopterBigBoy boy = Make<QuadcopterBigBoy>("Big Boy", b =>
        {
            // The hook's holder becomes _holder, the part QuadcopterBigBoy controls.
            b._holder = gun.transform.parent.gameObject;
            b._q = q;
            b._stunnable = q.GetComponent<Stunnable>();
            b.hookGun = gun;
            b.entranceCutscene = Make<GameCutscene>("Entrance", g => g.shots = new[] { new GameCutscene.CutsceneShot { holdTime = 0.1f } });
            b.hoveringFarPositionTargets = new[] { At("Far", new Vector3(5, 5, 0)) };
            b.hoveringCam = hoverCam;
            b.stunnedCam = Make<ButtonToCam>("Stunned Cam");
        });

        // Raccoon cops below the ground grab the balloon's rope; the third grab calls the drone in.
        Rigidbody balloon = new GameObject("Balloon").AddComponent<Rigidbody>();
        for (int i = 0; i < 3; i++)
        {
            // Cops stand 2 units apart at y = -1, below the ground's top.
            GameObject cop = Body("Cop " + i, new Vector3(i * 2, -1, 0));
            Add<Stunnable>(cop);
            new GameObject("Model").AddComponent<Animator>().transform.SetParent(cop.transform, false);
            RaccoonCopGrabber grabber = Add<RaccoonCopGrabber>(cop);
            cop.SetActive(true);
            World.Frames(2);
            // The first grab succeeds. A second grab by the same cop is refused.
            Assert.True(grabber.TryGrab(balloon, At("Grab Point", new Vector3(i, 3, 0))));
            Assert.False(grabber.TryGrab(balloon, At("Grab Point", new Vector3(i, 3, 0))));
            World.Frames(10);
            // Ten frames later the cop is joined to the balloon by a FixedJoint.
            Assert.Equal(balloon, cop.GetComponent<FixedJoint>().connectedBody);
        }
        Assert.Equal(QuadcopterBigBoy.States.Entrance, Fsm<QuadcopterBigBoy.States>(boy, "_fsm"));

        // The hook gun aims, shoots at its target, reels in, and aims again.
        World.Until(() => gun.gameObject.activeInHierarchy && Fsm<HookGun.States>(gun) == HookGun.States.Shoot, 300);
        Assert.Equal(QuadcopterBigBoy.States.Hovering, Fsm<QuadcopterBigBoy.States>(boy, "_fsm"));
        Assert.True(gun.hook.GetRigidbody().velocity.z > 0f);
        // The hook is moved onto its target to stand in for a hit, which leads to Reel.
        gun.hook.transform.position = gun.currentShotTarget.position;
        World.Until(() => Fsm<HookGun.States>(gun) == HookGun.States.Reel, 110);
        float rope = gun.spring.maxDistance;
        World.Frames(20);
        // While reeling, the spring's maxDistance shrinks, i.e. the rope shortens.
        Assert.True(gun.spring.maxDistance < rope);
        // One unit in front of the attach point is close enough to go back to Aim within 3 frames.
        gun.hook.transform.position = gun.hookAttachPosition.position + Vector3.forward;
        World.Until(() => Fsm<HookGun.States>(gun) == HookGun.States.Aim, 3);
        World.Frames(20);
        // Back in Aim, the hook snaps to the attach point and is fixed to the gun.
        Assert.Equal(gun.hookAttachPosition.position, gun.hook.transform.position);
        Assert.Equal(gun.hook.GetRigidbody(), gun.GetComponent<FixedJoint>().connectedBody);

        // A polaroid thrown up high flashes and stuns the drone; a photo hitting it after 1.25 s downs it.
        GameObject photo = Obj("Photo");
        photo.tag = "polaroid";
        Add<BoxCollider>(photo);
        Add<Rigidbody>(photo);
        Make<PolaroidCamera>("Polaroid", c =>
        {
            c.gameObject.AddComponent<Rigidbody>();
            c.transform.position = new Vector3(0, 4, 1);
            c._mode = PolaroidCamera.Mode.PlayerControlled;
            c.canStun = true;
            c.photoObj = photo;
        });
        World.Until(() => Fsm<QuadcopterBigBoy.States>(boy, "_fsm") == QuadcopterBigBoy.States.Stunned, 60);
        Assert.True(q.GetComponent<Stunnable>().GetIsStunned());
        GameObject shot = null;
        // FindWithTag returns only active objects, so this finds a photo the camera has thrown,
        // not the inactive template.
        World.Until(() => (shot = GameObject.FindWithTag("polaroid")) != null, 30);
        World.Frames(70);
        // The photo hits the drone through a direct OnTriggerEnter call, 70 frames after it was
        // found.
        q.SendMessage("OnTriggerEnter", shot.GetComponent<Collider>());
        Assert.Equal(QuadcopterBigBoy.States.Destroyed, Fsm<QuadcopterBigBoy.States>(boy, "_fsm"));
        World.Frames(2);
        Assert.Equal(HookGun.States.Break, Fsm<HookGun.States>(gun));
        // Breaking destroys the spring and the rope, so both compare equal to null under Unity's
        // == operator.
        Assert.True(gun.spring == null && gun.rope == null);
        Assert.False(q.isPowered);
    }

    [Fact]
    public void DroneControls_DriveTheDirectDroneFromTheKeysAndTheHudButtons()
    {
        World.Reset();
        Level();
        OS1QuadcopterController controls = RM.os1QuadcopterController;
        Transform target = Add<Rigidbody>(new GameObject("Drone Target")).transform;
        // Direct movement, so the controls move the target transform.
        QuadcopterBehavior q = Drone("Drone", new Vector3(0, 4, 0), target, d => d.GetComponent<QuadcopterBehavior>().moveType = QuadcopterBehavior.MovementType.Direct);
        World.Frames(5);
        Assert.True(controls.GetUIActive());

        Input.SetKey(KeyCode.W, true);
        Input.SetKey(KeyCode.RightArrow, true);
        World.Frames(10);
        Input.SetKey(KeyCode.W, false);
        Input.SetKey(KeyCode.RightArrow, false);
        // Holding W and the right arrow for 10 frames moves the target more than 0.3 along z and
        // turns it more than 5° around y.
        Assert.True(target.position.z > 0.3f);
        Assert.True(target.eulerAngles.y > 5f);
        var keys = controls._uiButtonControlSets[0].uiButtons;
        // The forward button's label holds the expected key prompt text.
        Assert.Contains("pc_altup", Array.Find(keys, b => b._buttonID == "forward")._controlSTM.text);

        // The up button held with the mouse, through the HUD camera, lifts the drone.
        float y = target.position.y;
        // Points the mouse at the up button's screen position, as seen through the HUD camera.
        Input.SetMousePosition(RM.hudCamera.WorldToScreenPoint(Array.Find(keys, b => b._buttonID == "up")._button.transform.position));
        Input.SetMouseButton(0, true);
        World.Frames(10);
        Input.SetMouseButton(0, false);
        World.Frames(1);
        // Holding the button for 10 frames lifts the target more than 0.3.
        Assert.True(target.position.y > y + 0.3f);
    }

    [Fact]
    public void Hacking_ButtonHackRunsOneHack_AndAHackableNeedsAllItsAttempts()
    {
        World.Reset();
        Level();
        OS1HackingWindow window = RM.os1HackingWindow;
        int hacked = 0, starts = 0, ends = 0, done = 0;
        ButtonHack button = Make<ButtonHack>("Hack Button");
        button.onHackEvent.AddListener(() => hacked++);
        Hackable terminal = Make<Hackable>("Terminal", h => h.attemptsRequired = 2);
        terminal.onHackAttemptStart.AddListener(() => starts++);
        terminal.onHackAttemptEnd.AddListener(() => ends++);
        terminal.onHackComplete.AddListener(() => done++);
        World.Frames(1);

        button.Do();
        World.Frames(1);
        // The hacking window opens one frame after the button is pressed and closes once the hack
        // event has fired.
        Assert.True(window.hackingWindow.activeSelf);
        World.Until(() => hacked == 1, 260);
        Assert.False(window.hackingWindow.activeSelf);

        terminal.OnHackAttempt();
        Assert.Contains("while hack was in progress", World.Log(() => { World.Frames(1); terminal.OnHackAttempt(); }));
        Assert.True(RM.holeMovement.GetDisableMovement());
        World.Until(() => ends == 1, 260);
        Assert.Equal(0, done);
        Assert.False(RM.holeMovement.GetDisableMovement());
        terminal.OnHackAttempt();
        World.Until(() => ends == 2, 260);
        Assert.Equal(1, done);
        Assert.Equal(2, starts);
        // An attempt after completion only logs that the hack is already complete.
        Assert.Contains("already complete", World.Log(() => terminal.OnHackAttempt()));
    }
}
