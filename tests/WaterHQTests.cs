/*
 * Exercises the hole's water, the set pieces built on it and the HQ level's puzzles. Each piece is
 * built from bare GameObjects inside a loaded delivery level and then driven frame by frame
 * through World. The helpers at the top create objects, renderers, triggers and props, and fill
 * inspector fields before a component wakes. Trigger contacts are delivered by hand with
 * SendMessage, because no physics overlap occurs. Tests wait on World.Until with a bound and then
 * assert on the scene's shared managers under RM. Static flags such as
 * HQVaultManager.secretUnlocked and the Globals switches are reset or restored by the tests that
 * change them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Btn = ClawMachineManager.ButtonType;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>The hole's water and the levels built on it, the HQ level's puzzles.</summary>
public class WaterHQTests
{
    /// <summary>
    /// SetParent with false keeps the child's local transform, so the world-space assignment on the
    /// next line alone decides where the object ends up, parented or not.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// The component wakes as soon as it is added, with default field values, so this form suits
    /// pieces whose fields the test never sets or sets only after they start.
    /// </summary>
    static T Add<T>(string name) where T : Component { return Go(name).AddComponent<T>(); }

    /// <summary>A component whose inspector fields are set before it wakes, as in a loaded scene.</summary>
    static T Add<T>(string name, Action<T> set, GameObject g = null) where T : Component
    {
        // A caller can pass an object already prepared with colliders, bodies or renderers;
        // otherwise a fresh one is made with the given name.
        g = g ?? Go(name);
        g.SetActive(false);
        T c = g.AddComponent<T>();
        set(c);
        g.SetActive(true);
        return c;
    }

    /// <summary>A mesh renderer with its materials (the art is not in the repo).</summary>
    static MeshRenderer Rend(GameObject g, int materials = 1)
    {
        MeshRenderer r = g.AddComponent<MeshRenderer>();
        // The number of slots matters where code indexes materials: the monitors use two, the
        // security TVs three and the keycard reader four.
        Material[] m = new Material[materials];
        // Each slot gets its own new Standard-shader material, so color and float changes that the
        // tests read back belong to that object alone.
        for (int i = 0; i < materials; i++) m[i] = new Material(Shader.Find("Standard"));
        r.sharedMaterials = m;
        return r;
    }

    static BoxCollider Trigger(GameObject g)
    {
        BoxCollider c = g.AddComponent<BoxCollider>();
        // Marking the collider as a trigger makes it report contacts instead of blocking bodies,
        // and puddles, containers and hole switches rely on that.
        c.isTrigger = true;
        return c;
    }

    static FallState Prop(string name, float x, float y, float z, int freezeUntilCamera = 0)
    {
        GameObject g = Go(name, null, x, y, z);
        g.AddComponent<BoxCollider>();
        Rend(g);
        g.AddComponent<Rigidbody>();
        // hasShadow is turned off for every prop. freezeUntilCamera is passed through: the park
        // test gives the mountain and the police car 9 and later expects the mountain's value to
        // be 0.
        return Add<FallState>(name, f => { f.hasShadow = false; f.freezeUntilCamera = freezeUntilCamera; }, g);
    }

    static IndicatorLight Indicator(string name) { return Rend(Go(name)).gameObject.AddComponent<IndicatorLight>(); }

    /// <summary>A delivery's level as the start plays it (banner dismissed, hole open, first view reached), plus what
    /// these set pieces' levels hold besides: the splash puddles find.</summary>
    static void Level()
    {
        World.Reset();
        UnitySceneManager.LoadScene(Boot.DeliveryScenes[0]);
        // The wait is bounded by 200, then the calendar button is pressed once its location holder
        // shows.
        World.Until(() => RM.calendar != null && RM.calendar.locationHolder.activeSelf, 200);
        RM.calendar.calendarButton.Do();
        // Building starts only when the level reports it is playing and the camera has stopped
        // moving, so nothing is placed during the opening camera move.
        World.Until(() => RM.levelSettings.GetIsPlaying() && !RM.cameraManager.GetMoving(), 300);
        Add<ParticleSystem>("Water Splash Particles");
        // One frame lets the added particle system wake before any test piece looks for it.
        World.Frames(1);
    }

    /// <summary>One physics step of a trigger contact, delivered to both sides as Unity does.</summary>
    static void Stay(Collider a, Component b)
    {
        // The other collider is taken from b, so b must carry a Collider, or c is null and the
        // SendMessage calls fail.
        Collider c = b.GetComponent<Collider>();
        // Both sides are messaged, because the hole or blast and the object it touches each react
        // in their own OnTriggerStay.
        a.SendMessage("OnTriggerStay", c);
        c.SendMessage("OnTriggerStay", a);
    }

    /// <summary>
    /// A property rather than a cached field, so every read does a fresh lookup against whichever
    /// scene Level loaded last.
    /// </summary>
    static Collider HoleTop { get { return RM.holeTriggerTop.GetComponent<Collider>(); } }

    /// <summary>
    /// GameObject.Find returns only an active object, so this lookup needs the blast object to be
    /// active at the moment of the call.
    /// </summary>
    static Collider Blast { get { return GameObject.Find("Water Blast").GetComponent<Collider>(); } }

    static WaterWheelBehavior Wheel(string name, float maxAngularVelocity)
    {
        // The wheel body sits at x = 10, apart from the props near the origin.
        GameObject g = Go(name, null, 10);
        g.AddComponent<BoxCollider>();
        g.AddComponent<Rigidbody>();
        // The spokes are a separate body on a HingeJoint; the tests take the hinge's removal as
        // the sign that the wheel broke loose.
        GameObject spokes = Go(name + " Spokes");
        spokes.AddComponent<Rigidbody>();
        spokes.AddComponent<HingeJoint>();
        return Add<WaterWheelBehavior>(name, w =>
        {
            w.wheel = spokes;
            // In this mode the wheel breaks once it spins faster than maxAngularVelocity: 8 for
            // the ferris wheel and 20 for the log flume.
            w.wheelBreakMode = WaterWheelBehavior.BreakMode.MaxAngularVelocity;
            w.maxAngularVelocity = maxAngularVelocity;
        }, g);
    }

    [Fact]
    public void Water_TheHoleDrainsPuddlesAndItsBlastDrivesWhatItHits()
    {
        Level();
        // A puddle bigger than the hole (0.6): entering drains it by the hole's size and fills the hole.
        FallState toy = Prop("Hidden Toy", 0, 0, 0);
        // The hidden toy is the puddle's itemToSpawn, so draining the puddle away is what makes
        // the toy appear.
        WaterVolume puddle = Add<WaterVolume>("Puddle", w => { w.tag = "water"; w.itemToSpawn = toy.gameObject; });
        Collider puddleCol = Trigger(puddle.gameObject);
        puddle.transform.localScale = new Vector3(1.5f, 1, 1.5f);
        World.Frames(1);
        // One frame after the puddle wakes, the toy is expected to be hidden.
        Assert.False(toy.gameObject.activeSelf);
        RM.holeTriggerTop.SendMessage("OnTriggerEnter", puddleCol);
        Assert.True(RM.holeContents.GetWater());
        // The hundred frames give the water mesh time to appear and the puddle time to shrink.
        World.Frames(100);
        Assert.True(GameObject.Find("Water Mesh").GetComponent<Renderer>().enabled);
        // Worked number: 1.5 minus the hole's 0.6 is 0.9, the lower bound, and the check accepts
        // anything up to 1.2.
        Assert.InRange(puddle.transform.localScale.x, 0.9f, 1.2f);

        // The water park: the ferris wheel, the castle it breaks, the police car and the log flume.
        WaterWheelBehavior ferris = Wheel("Ferris Wheel", 8f);
        // The ferris wheel also gets a FallState, the component the park's flow reads on the props
        // it controls.
        ferris.gameObject.AddComponent<FallState>().hasShadow = false;
        WaterWheelBehavior flume = Wheel("Log Flume Wheel", 20f);
        FallState mountain = Prop("Log Flume Mountain", 20, 0, 0, 9);
        FallState police = Prop("Police Car", 0, 0, 30, 9);
        FracturedObject castle = Add<FracturedObject>("Castle");
        Rigidbody chunk = Go("Castle Chunk", null, 6, 1).AddComponent<Rigidbody>();
        chunk.isKinematic = true;
        castle.ListFracturedChunks.Add(chunk.gameObject.AddComponent<FracturedChunk>());
        Add<WaterParkManager>("Water Park", m =>
        {
            m.ferrisWheel = ferris;
            m.ferrisWheelCars = new GameObject[0];
            m.castleHitPoint = Go("Castle Hit Point", null, 5, 1).transform;
            m.fracturedObjects = new[] { castle };
            m.castleCutscene = Add<GameCutscene>("Castle Cutscene");
            m.logFlumeMountain = mountain.gameObject;
            m.logFlumeWaterWheel = flume;
            // The launcher fires from its own transform and has an empty sound name; police is the
            // object it throws.
            m.policeLauncher = Add<LauncherUnique>("Police Launcher", l => { l.launchPoint = l.transform; l.objectToLaunch = police.gameObject; l.soundEffect = ""; });
            m.postFireworksDelay = 0.5f;
            m.hideOnExplode = new[] { Go("Castle Flag") };
        });

        // Launching with water in the hole blasts it out: what is in the blast is pushed, wetted, watered.
        FallState crate = Prop("Crate", 1, 0.5f, 0);
        GrowingPlant plant = Add<GrowingPlant>("Plant", p =>
        {
            p.plant = Go("Stalk", null, -3, 1).transform;
            p.plantGrowSpeed = 0.1f;
            p.fruits = new[] { Go("Fruit").transform };
            p.fruits[0].gameObject.AddComponent<Rigidbody>().isKinematic = true;
        }, Go("Plant", null, -3));
        plant.gameObject.AddComponent<BoxCollider>();
        Cloud cloud = Add<Cloud>("Cloud", c => { c.maxScale = 2.2f; Rend(c.gameObject); }, Go("Cloud", null, 3, 2));
        cloud.gameObject.AddComponent<BoxCollider>();
        cloud.gameObject.AddComponent<Rigidbody>();
        World.Frames(1);
        // The dry color is recorded before any blast; the wetting check asks for its green channel
        // to drop by more than 0.1.
        Color dry = crate.GetComponent<Renderer>().material.color;
        // The test expects Remove to return false here, and after one frame it expects the hole to
        // hold no water.
        Assert.False(RM.holeContents.Remove(true, true));
        World.Frames(1);
        Assert.False(RM.holeContents.GetWater());
        for (int i = 0; i < 30; i++)
        {
            // Thirty frames of contact with the blast, each one delivered to both sides by Stay,
            // for the crate, the plant, the cloud and the ferris wheel.
            foreach (Component c in new Component[] { crate, plant, cloud, ferris }) Stay(Blast, c);
            World.Frames(1);
        }
        Assert.True(crate.GetRigidbody().velocity.x > 0);
        Assert.True(crate.GetComponent<Renderer>().material.color.g < dry.g - 0.1f);
        Assert.True(plant.plant.position.y >= 1f && plant.fruits[0].localScale.x > 0);
        Assert.True(cloud.transform.localScale.x > 1.1f);
        // The wheel spun up past its limit: it breaks loose and the castle sequence starts.
        World.Until(() => ferris.GetCompletionAmount() >= 1f, 100);
        World.Frames(3);
        Assert.True(AudioController.IsPlaying("Ferris Wheel Break"));
        Assert.Null(ferris.wheel.GetComponent<HingeJoint>());

        // Back in the puddle with the hole empty: it drains past the hole's size, pops its toy and splashes.
        RM.holeTriggerTop.SendMessage("OnTriggerEnter", puddleCol);
        // Unity's overloaded == makes a destroyed puddle compare equal to null, so this waits,
        // bounded by 300, for the puddle to be destroyed.
        World.Until(() => puddle == null, 300);
        Assert.True(toy.gameObject.activeSelf && toy.GetRigidbody().velocity.y > 0);
        Assert.True(RM.waterSplashParticles.isPlaying);
        // Camera index 1 is the view after the first; the castle sequence is expected to have
        // moved the camera on.
        World.Until(() => RM.cameraManager.GetIndex() == 1, 400);
        World.Frames(3);
        Assert.False(chunk.isKinematic);
        Assert.False(police.GetRigidbody().isKinematic);
        // The mountain's freezeUntilCamera of 9 has been cleared to 0, and the flume wheel's hinge
        // is gone.
        Assert.Equal(0, mountain.freezeUntilCamera);
        Assert.Null(flume.wheel.GetComponent<HingeJoint>());
        Assert.Equal(MusicTrack.slowguitar, RM.musicManager.GetCurrentMusic());
        Assert.False(GameObject.Find("Castle Flag"));

        // A sprinkler swallowed below ground stops; launched back up, it swings and sounds again.
        Sprinkler sprinkler = Add<Sprinkler>("Sprinkler", k => { k.shaft = Go("Shaft").transform; k.waterParticles = Add<ParticleSystem>("Spray"); }, Go("Sprinkler", null, 0, -2, 8));
        World.Frames(2);
        Assert.False(sprinkler.waterParticles.isPlaying);
        // Raising it to y = 1 stands for the launch back up; ten frames later it sounds and its
        // shaft has turned.
        sprinkler.transform.position = new Vector3(0, 1, 8);
        World.Frames(10);
        Assert.True(AudioController.IsPlaying("Sprinkler"));
        Assert.NotEqual(0f, sprinkler.shaft.localEulerAngles.z);

        // Smelling (B held, in a developer build) shrinks the hole; a smell above it long enough cuts to its camera.
        SmellTrigger sock = Add<SmellTrigger>("Sock", t => { t.cam = Add<Camera>("Sock Camera"); t.particles = Rend(Go("Stink")).gameObject.AddComponent<ParticleSystem>(); }, Go("Sock", null, 0, 10));
        sock.gameObject.AddComponent<BoxCollider>();
        // The sock is put on layer 20, and the smell raycast mask 1 << 20 selects that layer
        // alone, so the only hit the smell can find is the sock.
        sock.gameObject.layer = 20;
        Add<SmellManager>("Smell", m => { m.particles = Add<ParticleSystem>("Smell Particles"); m.windZone = Go("Wind"); m.raycastMask = 1 << 20; });
        // The hole's size is recorded now so the test can check that releasing B restores it.
        float size = RM.holeScale.GetScale();
        // Both global flags are saved and restored in finally, so a failing assert cannot leave
        // developer mode switched on for later tests.
        bool shipping = Globals.shipping, debug = Globals.debugMode;
        try
        {
            Globals.shipping = false;
            Globals.debugMode = true;
            World.Frames(1);
            Input.SetKey(KeyCode.B, true);
            World.Frames(5);
            // While B is held, the hole's scale is expected to be exactly 0.5.
            Assert.Equal(0.5f, RM.holeScale.GetScale());
            // The sock is hidden once the smell has lasted long enough, and at that point its
            // camera becomes the HUD swap target.
            World.Until(() => !sock.gameObject.activeSelf, 60);
            Assert.Same(sock.cam, RM.hudCameraSwap.button.GetComponent<ButtonCameraSwap>().goalCam);
            Assert.True(RM.hudCameraSwap.swapped && RM.hudCameraSwap.buttonBg.activeSelf);
            Input.SetKey(KeyCode.B, false);
            World.Frames(2);
            Assert.Equal(size, RM.holeScale.GetScale());
        }
        finally
        {
            Globals.shipping = shipping;
            Globals.debugMode = debug;
        }
        // A click on the HUD's swap button swaps back.
        StartTests.Click(RM.hudCameraSwap.button.transform);
        Assert.False(RM.hudCameraSwap.swapped);
    }

    [Fact]
    public void WaterBlast_WhatDoesNotReactIsLeftAloneAndNothingMovesOutsideABlast()
    {
        Level();
        GameObject wall = Go("Wall");
        wall.AddComponent<BoxCollider>();
        FallState statue = Prop("Bronze Statue", 1, 0.5f, 0);
        // cantGetWet is the flag the test expects to stop wetting while still allowing a push.
        statue.cantGetWet = true;
        WaterWheelBehavior wheel = Wheel("Wheel", 8f);
        bool hit = false;
        // The handler only records that the wheel felt an initial blast.
        wheel.OnInitialBlast += () => hit = true;
        World.Frames(1);
        for (int i = 0; i < 10; i++)
        {
            // The blast's trigger overlapping them, with no blast on (first 5 steps), then blasting.
            if (i == 5)
            {
                // These checks at step five prove that the first five contacts, made with no blast
                // running, neither hit the wheel nor moved the statue.
                Assert.False(hit);
                Assert.Equal(0f, statue.GetRigidbody().velocity.x);
                // The blast starts here; the five remaining steps overlap the same three objects
                // with it running.
                RM.water.Blast();
            }
            foreach (Component c in new Component[] { wall.transform, statue, wheel }) Stay(Blast, c);
            World.Frames(1);
        }
        // The wall (no body) is left alone; the statue is pushed but never wet.
        Assert.Null(wall.GetComponent<WetBehavior>());
        Assert.Null(statue.GetComponent<WetBehavior>());
        Assert.True(statue.GetRigidbody().velocity.x > 0 && hit);
    }

    /// <summary>The cat's soup kitchen: drawstring, filler, pot, salt and pepper, and the picky drinking bird.</summary>
    class Kitchen
    {
        public Transform handle;
        public SoupTrigger pot, salt, pepper;
        public DrinkingBird bird;
        /// <summary>
        /// The beak's collider is tagged "stop water", the tag Drink relies on when the beak enters
        /// the hole.
        /// </summary>
        public Collider beak;
    }

    static SoupTrigger Container(string name, SoupTrigger.SoupTriggerType type, bool limited = false)
    {
        // rotateAmount -120 is the tip angle used while pouring; objToTip is a separate body
        // object that does the tipping.
        SoupTrigger t = Add<SoupTrigger>(name, s => { s.type = type; s.objToTip = Go(name + " Body"); s.limitedContents = limited; s.rotateAmount = -120; });
        Trigger(t.gameObject);
        return t;
    }

    static Kitchen SoupKitchen()
    {
        Level();
        Kitchen k = new Kitchen { handle = Go("Handle", null, 0, 2, 1).transform };
        Add<SoupManager>("Soup", m =>
        {
            m.soupMat = new Material(Shader.Find("Standard"));
            m.brothColor = Color.yellow;
            m.seasonedColor = Color.green;
            m.completeColor = Color.blue;
            m.secretColor = Color.magenta;
            m.soupParticles = Add<ParticleSystem>("Soup Particles");
        });
        // The pot and the filler are limited broth containers, while salt and pepper are
        // unlimited.
        k.pot = Container("Pot", SoupTrigger.SoupTriggerType.broth, true);
        k.salt = Container("Salt", SoupTrigger.SoupTriggerType.salt);
        k.pepper = Container("Pepper", SoupTrigger.SoupTriggerType.pepper);
        // The cockroach prefab is tagged ingredient; the secret soup test later finds a clone of
        // it in the scene.
        GameObject roach = EngineHost.CreatePrefab("Cockroach");
        roach.tag = "ingredient";
        Add<SoupKitchenManager>("Kitchen", m =>
        {
            // The drawstring's spring is attached to the handle object, which PullString moves by
            // hand.
            m.drawstring = Add<Drawstring>("Drawstring", d => { d.handle = k.handle; d.spring = k.handle.gameObject.AddComponent<SpringJoint>(); });
            m.ropePoints = new[] { Go("Rope Hook").transform };
            m.soupTrigger = k.pot;
            m.soupFillerTrigger = Container("Filler", SoupTrigger.SoupTriggerType.broth, true);
            // dontFillHole is set on the filler only, so the filler fills the pot while the pot is
            // what fills the hole.
            m.soupFillerTrigger.dontFillHole = true;
            m.soupFillerParticles = Add<ParticleSystem>("Filler Particles");
            m.spiceRackGroup = Go("Spice Rack");
            m.spiceRackDoor = Go("Spice Rack Door").transform;
            m.windowRenderer = Rend(Go("Window"));
            m.cockroachPrefab = roach;
            m.cockroachSpawnPositions = new[] { Go("Roach Spawn").transform };
        });
        k.bird = Add<DrinkingBird>("Drinking Bird", b =>
        {
            b.birdMode = DrinkingBird.Mode.Picky;
            b.body = Go("Bird Body").transform;
            b.head = Go("Bird Head").transform;
            b.spitParticles = Add<ParticleSystem>("Spit");
            ParticleSystem.MainModule spit = b.spitParticles.main;
            spit.playOnAwake = false;
            // The bird's cutscene has a single empty shot, enough for GameCutscene.isPlaying to
            // turn true.
            b.secretCutscene = Add<GameCutscene>("Bird Tears", c => c.shots = new[] { new GameCutscene.CutsceneShot() });
        });
        k.bird.gameObject.AddComponent<BoxCollider>();
        k.beak = Trigger(Go("Bird Beak"));
        k.beak.tag = "stop water";
        World.Frames(1);
        return k;
    }

    /// <summary>The hole pulls the drawstring down: the filler fills the pot, and the spice rack opens.</summary>
    static void PullString(Kitchen k)
    {
        // y = -0.5 puts the handle below the hole's level; the wait, bounded by 100, ends once the
        // filler has put contents in the pot.
        k.handle.position = new Vector3(0, -0.5f, 1);
        World.Until(() => k.pot.hasContents, 100);
        k.handle.position = new Vector3(0, 2, 1);
        // The handle goes back up, and forty frames let the spice rack open before the next step.
        World.Frames(40);
    }

    /// <summary>The hole touches a container, times times: it tips and pours, and rights itself once the hole leaves.</summary>
    static void Pour(SoupTrigger t, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            // Each touch is one Stay between the hole top and the container, followed by 20 frames
            // to tip, pour and right itself.
            Stay(HoleTop, t);
            World.Frames(20);
        }
    }

    /// <summary>The bird dips its beak into the soup in the hole and drinks it all.</summary>
    static void Drink(Kitchen k)
    {
        // The bird is first touched by the hole, which must leave it drinking before the beak
        // enters.
        RM.holeTriggerTop.SendMessage("OnTriggerStay", k.bird.GetComponent<Collider>());
        World.Frames(1);
        Assert.True(k.bird.isDrinking);
        // The beak, tagged "stop water", enters the hole; right afterwards the hole is expected to
        // hold neither water nor broth.
        RM.holeTriggerTop.SendMessage("OnTriggerEnter", k.beak);
        Assert.False(RM.holeContents.GetWater() || RM.soup.hasBroth);
    }

    [Fact]
    public void Soup_TheSecretSoupMakesTheBirdCry()
    {
        Kitchen k = SoupKitchen();
        // The spice rack is hidden until the string is pulled.
        Assert.False(GameObject.Find("Spice Rack"));
        PullString(k);
        Assert.True(GameObject.Find("Spice Rack"));
        Pour(k.salt);
        Assert.False(RM.soup.hasSalt);   // no broth yet
        Pour(k.pot);
        // After the pot pours, the hole holds broth and water, and the pot, being limited, is
        // empty.
        Assert.True(RM.soup.hasBroth && RM.holeContents.GetWater());
        Assert.False(k.pot.hasContents);
        // Two salts and three peppers make the secret soup; the other test shows that three salts
        // do not.
        Pour(k.salt, 2);
        Pour(k.pepper, 3);
        World.Frames(60);
        Color water = RM.water.GetWaterColor();
        // The secret color is magenta, (1, 0, 1), so red and blue above 0.9 with green below 0.1
        // show the secret tint reached the water.
        Assert.True(water.r > 0.9f && water.g < 0.1f && water.b > 0.9f);
        Assert.NotNull(GameObject.Find("Cockroach(Clone)"));

        Drink(k);
        World.Until(() => GameCutscene.isPlaying, 200);
        Assert.True(AudioController.IsPlaying("Bird Tears Sting"));
        World.Until(() => RM.cameraManager.GetIndex() == 1, 200);
        // The achievement check is bounded by 150 after the camera returns to view 1.
        World.Until(() => DataManager.GetAchievement("MAKE_SECRET_SOUP") == 1, 150);
    }

    [Fact]
    public void Soup_WrongSeasoningsAreNoSecretAndAnUnfinishedSoupIsSpatOut()
    {
        Kitchen k = SoupKitchen();
        // One pinch of salt too many: a good soup, liked, but not the secret.
        PullString(k);
        Pour(k.pot);
        // Three salts and three peppers give a soup the bird likes, but not the secret one.
        Pour(k.salt, 3);
        Pour(k.pepper, 3);
        Drink(k);
        World.Until(() => RM.cameraManager.GetIndex() == 1, 300);
        Assert.False(GameCutscene.isPlaying || RM.soup.GetWasLastSoupSecret());
        // 120 frames let that sequence finish before the kitchen is used a second time.
        World.Frames(120);
        // Salt without pepper: a bad soup, spat out.
        PullString(k);
        Pour(k.pot);
        // Salt with no pepper is the bad case, and it ends with the bird spitting.
        Pour(k.salt);
        Drink(k);
        World.Until(() => k.bird.spitParticles.isPlaying, 300);
        Assert.True(RM.soup.GetWasLastSoupBad());
        World.Until(() => !k.bird.isAnimating, 300);
        Assert.Equal(1, RM.cameraManager.GetIndex());
        // Neither soup counts toward the achievement.
        Assert.Equal(0, DataManager.GetAchievement("MAKE_SECRET_SOUP"));
    }

    /// <summary>A button the hole presses (HolePositionRaycast calls Do), wired in the scene to a method.</summary>
    static ButtonTriggerEvent Press(string name, UnityAction a)
    {
        ButtonTriggerEvent b = Add<ButtonTriggerEvent>(name);
        // Each button carries exactly one listener, the method the scene would wire to it.
        b.onTouch.AddListener(a);
        return b;
    }

    /// <summary>A hole trigger wired in the scene to enter/stay/exit methods.</summary>
    static TriggerEvent HoleTrigger(string name, UnityAction enter, UnityAction stay, UnityAction exit)
    {
        TriggerEvent t = Add<TriggerEvent>(name);
        Trigger(t.gameObject);
        t._onTriggerEnter.AddListener(enter);
        // stay may be null, as for the leafblower switch, in which case no stay listener is added.
        if (stay != null) t._onTriggerStay.AddListener(stay);
        t._onTriggerExit.AddListener(exit);
        return t;
    }

    /// <summary>
    /// Every hole contact in the HQ test uses the level's real hole-top collider as the other side.
    /// </summary>
    static void Touch(Component c, string message) { c.SendMessage(message, HoleTop); }

    /// <summary>The claw machine: a 2 x 2 grid (rows up, columns right) starting bottom right, a prize at the
    /// bottom left for round 0, one at the top right for round 1.</summary>
    static ClawMachineManager Claw(out FallState first)
    {
        // The prizes sit exactly on slots: (0, 0, 5) is row 0 column 0 and (2, 2, 5) is row 1
        // column 1.
        FallState a = first = Prop("Prize 1", 0, 0, 5), b = Prop("Prize 2", 2, 2, 5);
        return Add<ClawMachineManager>("Claw Machine", m =>
        {
            m.claw = Go("Claw").transform;
            m.clawMagnetHolder = Go("Magnet", m.claw).transform;
            m.crossbar = Go("Crossbar").transform;
            m.rows = new ClawMachineRow[2];
            for (int r = 0; r < 2; r++)
            {
                m.rows[r] = new ClawMachineRow { positions = new ClawMachinePosition[2] };
                for (int c = 0; c < 2; c++)
                {
                    // Each slot is at (2·column, 2·row, 5): row 1, column 0 is (0, 2, 5).
                    m.rows[r].positions[c] = new ClawMachinePosition { door = Go("Door").transform, position = Go("Slot", null, c * 2, r * 2, 5).transform };
                }
            }
            m.rows[0].positions[0].heldObject = a;
            m.rows[1].positions[1].heldObject = b;
            // The top-right prize appears only from round 1 onward.
            m.rows[1].positions[1].heldObjectAppearsOnRound = 1;
            m.startColumn = 1;
        });
    }

    static Func<bool> Vault(string name, out Animator door)
    {
        // The returned function reads a flag captured by the vault's listener, so it reports
        // whether onSecretUnlocked has fired since this call.
        bool opened = false;
        Animator d = door = Add<Animator>(name + " Door");
        Add<HQVaultManager>(name, v => { v.vaultDoorAnimator = d; v.onSecretUnlocked.AddListener(() => opened = true); });
        return () => opened;
    }

    [Fact]
    public void HQ_ThePuzzlesRunAsTheirFilesSay()
    {
        Level();
        // secretUnlocked is static and outlives the scene load, so it is cleared before the vault
        // puzzle.
        HQVaultManager.secretUnlocked = false;
        // The rocket vents, the alarm and its sprinklers, and the electricity puzzle.
        GameObject rocket = EngineHost.CreatePrefab("Rocket");
        // The rocket needs a trigger collider, a renderer and a body before RocketProjectile is
        // added; the stray rocket check later reads the renderer.
        Trigger(rocket);
        Rend(rocket);
        rocket.AddComponent<Rigidbody>();
        RocketProjectile rp = rocket.AddComponent<RocketProjectile>();
        rp.trailParticles = Go("Trail", rocket.transform).AddComponent<ParticleSystem>();
        rp.explosionParticles = Go("Boom", rocket.transform).AddComponent<ParticleSystem>();
        FallState fireAlarm = Prop("Fire Alarm", -8, 3, 8, 9), sprinkler = Prop("Ceiling Sprinkler", -6, 4, 8, 9);
        WaterVolume puddle = Add<WaterVolume>("Sprinkler Puddle", w => w.tag = "water");
        Trigger(puddle.gameObject);
        // The puddle is scaled to 3 and is expected to stay hidden until the alarm routine has
        // run.
        puddle.transform.localScale = new Vector3(3, 1, 3);
        bool alarmDone = false;
        HQAlarm alarm = Add<HQAlarm>("Alarm", a =>
        {
            a.overlay = Rend(Go("Alarm Lights")).gameObject;
            a.sprinklerParticles = new[] { Add<ParticleSystem>("Sprinkler Spray") };
            a.waterVolumes = new[] { puddle };
            a.onAlarmRoutineComplete.AddListener(() => alarmDone = true);
            a.fireAlarmFallState = fireAlarm;
            a.sprinklerFallStates = new[] { sprinkler };
            a.fireAlarmIndicatorLight = Indicator("Fire Alarm Light");
            a.fireAlarmSparkParticles = Add<ParticleSystem>("Sparks");
        });
        HQVentTrigger labVent = Add<HQVentTrigger>("Lab Vent", v => Rend(v.gameObject));
        GameObject door = Go("Lab Rotator Door", null, 4, 2, 8);
        HQAnthropologyManager lab = Add<HQAnthropologyManager>("Anthropology", m =>
        {
            m.labRotator = Go("Lab Rotator").transform;
            // The dispenser fires copies of the rocket; the first copy is found as Rocket(Clone)
            // after two frames.
            m.fireworkDispenser = Add<FireworkDispenser>("Firework Dispenser", f => { f.firework = rocket; f.fireworkSpawnPoint = f.transform; });
            m.electricityIndicator = Indicator("Electricity Light");
            m.chargeIndicators = new[] { Indicator("Charge 1"), Indicator("Charge 2") };
            m.labRotatorDoor = door.transform;
            m.enableOnDoorUp = new[] { Go("Lab Exit") };
            m.electricityMeter = Go("Meter").transform;
            m.alarm = alarm;
            m.vent = Go("Vent");
            m.vent.AddComponent<Rigidbody>();
            m.vent.AddComponent<FixedJoint>();
            m.ventTrigger = labVent;
            m.ventSparkParticles = Add<ParticleSystem>("Vent Sparks");
            m.chargeSpeed = 1f;
            m.labRotSpeed = 180f;
        });
        // The wall vent's hit event calls lab.OnFirstRocketHitVent, so the rocket striking it
        // starts the alarm and the lab chain.
        HQVentTrigger wallVent = Add<HQVentTrigger>("Wall Vent", v => { Rend(v.gameObject); v.onVentHit.AddListener(lab.OnFirstRocketHitVent); });
        Trigger(wallVent.gameObject);
        wallVent.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        World.Frames(2);
        Assert.False(labVent.gameObject.activeSelf || puddle.gameObject.activeSelf);
        RocketProjectile flying = GameObject.Find("Rocket(Clone)").GetComponent<RocketProjectile>();
        World.Frames(20);
        // After twenty frames the rocket is expected to have risen above 0.5.
        Assert.True(flying.transform.position.y > 0.5f);
        flying.SendMessage("OnTriggerEnter", wallVent.GetComponent<Collider>());
        World.Frames(1);
        Assert.True(AudioController.IsPlaying("HQ Alarm"));
        Assert.False(fireAlarm.GetRigidbody().isKinematic);
        // The alarm routine's completion, bounded by 200, is followed by the puddle showing and
        // the ceiling sprinkler being thrown upward.
        World.Until(() => alarmDone, 200);
        Assert.True(puddle.gameObject.activeSelf);
        Assert.False(sprinkler.GetRigidbody().isKinematic);
        Assert.True(sprinkler.GetRigidbody().velocity.y > 0);
        World.Frames(200);
        Assert.True(labVent.gameObject.activeSelf && GameObject.Find("Lab Exit"));
        Assert.False(door.activeSelf);
        // The rotator door is expected to have dropped below -1.5 and to be hidden.
        Assert.True(door.transform.position.y < -1.5f);
        Assert.False(AudioController.IsPlaying("HQ Alarm"));
        // A later rocket that hits bare scenery (no Rigidbody) explodes there as well.
        lab.fireworkDispenser.CreateFirework();
        RocketProjectile stray = lab.fireworkDispenser.lastFirework.GetComponent<RocketProjectile>();
        World.Frames(1);
        stray.SendMessage("OnTriggerEnter", Go("Lab Wall").AddComponent<BoxCollider>());
        World.Frames(1);
        // Exploding the stray rocket disables its renderer.
        Assert.False(stray.GetComponent<Renderer>().enabled);

        // A sprinkler puddle fills the hole; the water carries the lab's electricity into the rotator.
        RM.holeTriggerTop.SendMessage("OnTriggerEnter", puddle.GetComponent<Collider>());
        Assert.True(RM.holeContents.GetWater());
        TriggerEvent cable = HoleTrigger("Cable", lab.OnHoleEnterElectricityTrigger, lab.OnHoleStayElectricityTrigger, lab.OnHoleExitElectricityTrigger);
        World.Frames(1);
        Touch(cable, "OnTriggerEnter");
        Assert.True(AudioController.IsPlaying("Electricity Loop"));
        float startY = lab.labRotator.localEulerAngles.y;
        int charged = World.Until(() =>
        {
            Touch(cable, "OnTriggerStay");
            return AudioController.IsPlaying("Lab Rotator Start");
        }, 100);
        // Charging is expected to take between 40 and 50 stay contacts, counted by the return
        // value of World.Until.
        Assert.InRange(charged, 40, 50);
        Assert.True(RM.water.GetWaterAnimation().GetElectricity());
        // The precision argument 2 compares to two decimal places, so the meter counts as full at
        // 1.00.
        Assert.Equal(1f, lab.electricityMeter.localScale.y, 2);
        World.Frames(40);
        Assert.NotEqual(startY, lab.labRotator.localEulerAngles.y);
        World.Until(() => AudioController.IsPlaying("Lab Rotator Stop"), 200);
        World.Frames(60);
        // The rotator comes back to its starting yaw within one decimal place after the stop
        // sound.
        Assert.Equal(startY, lab.labRotator.localEulerAngles.y, 1);
        Touch(cable, "OnTriggerExit");
        World.Frames(30);
        // Thirty frames after the hole leaves the cable, the water no longer carries electricity.
        Assert.False(RM.water.GetWaterAnimation().GetElectricity());

        // The claw machine's grid: up, left, down, left (against the wall: a shake), grab: the secret code.
        Func<bool> opened = Vault("Vault", out _);
        ClawMachineManager claw = Claw(out FallState prize);
        Transform nextDoor = claw.rows[1].positions[1].door;
        World.Frames(40);
        // The claw starts at (2, 0, 5); only the row 0 column 0 door is open at 90 degrees, and
        // the top-right door is shut.
        Assert.Equal(new Vector3(2, 0, 5), claw.claw.position);
        Assert.Equal(90f, claw.rows[0].positions[0].door.localEulerAngles.x, 1);
        Assert.Equal(0f, nextDoor.localEulerAngles.x, 1);
        // Trace: up takes the claw to (2, 2, 5), left to (0, 2, 5), down to (0, 0, 5); left
        // against the wall stays at (0, 0, 5) and shakes; the grab then takes prize 1.
        foreach (UnityAction a in new UnityAction[] { claw.OnPressButtonUp, claw.OnPressButtonLeft, claw.OnPressButtonDown, claw.OnPressButtonLeft, claw.OnPressButtonGrab })
        {
            Press("Claw Button", a).Do();
            // 45 frames per press let each move finish, since presses made during travel are
            // dropped.
            World.Frames(45);
        }
        Assert.Equal(new Vector3(0, 0, 5), claw.claw.position);
        Assert.True(opened() && HQVaultManager.secretUnlocked);
        World.Until(() => prize.transform.parent == null && !prize.GetRigidbody().isKinematic, 100);
        // The released prize is expected to fly off with a speed above 1, its squared magnitude
        // being above 1.
        Assert.True(prize.GetRigidbody().velocity.sqrMagnitude > 1f);
        // For round 1 the top-right door opens past 89 degrees.
        World.Until(() => nextDoor.localEulerAngles.x > 89f, 200);
        // The vault room, entered again, opens its door and forgets the secret.
        Vault("Vault Again", out Animator vaultDoor);
        World.Frames(1);
        // The second vault starts in its open state and clears the static flag.
        Assert.True(vaultDoor.GetCurrentAnimatorStateInfo(0).IsName("vaultDoorOpen"));
        Assert.False(HQVaultManager.secretUnlocked);

        // The keycard reader: failure beeps white, then flickers again; success beeps green.
        KeycardSwiper reader = Add<KeycardSwiper>("Keycard Reader", k => { k.swiperRenderer = Rend(Go("Reader"), 4); k.lights = new[] { Indicator("Reader Light") }; k.keycardColor = Color.cyan; });
        World.Frames(1);
        // After a failure the light shows white for a few frames, then by 45 frames it is back to
        // the card's cyan.
        reader.OnKeycardFailure();
        World.Frames(5);
        Assert.Equal(Color.white, reader.lights[0].colorB);
        World.Frames(40);
        Assert.Equal(Color.cyan, reader.lights[0].colorB);
        reader.OnKeycardSuccess();
        World.Frames(30);
        Assert.Equal(Color.green, reader.lights[0].colorB);
        Assert.True(AudioController.IsPlaying("Tech Success"));

        // The leafblower blows while the hole is on its switch.
        HQLeafblower blower = Add<HQLeafblower>("Leafblower", l =>
        {
            l.leafblowerHandle = Go("Handle").transform;
            // The handle range is 0 to 60, and with the hole on the switch the angle is expected
            // between 50 and 70, near the top end.
            l.handleRange = new Vector2(0, 60);
            l.sparkParticles = Add<ParticleSystem>("Blower Sparks");
            l.fireParticles = Add<ParticleSystem>("Blower Fire");
            l.flameTrigger = Go("Flame");
            l.tubeNodes = new[] { Add<SplineNode>("Tube Node") };
            l.tubeNodes[0].customValue = 1;
            l.sandbag = Go("Sandbag").transform;
        });
        TriggerEvent pad = HoleTrigger("Blower Switch", blower.OnHoleEnter, null, blower.OnHoleExit);
        World.Frames(1);
        Touch(pad, "OnTriggerEnter");
        World.Frames(30);
        Assert.True(blower.flameTrigger.activeSelf && AudioController.IsPlaying("Leafblower"));
        // The sandbag is expected to settle between -0.6 and -0.4 while the blower runs.
        Assert.InRange(blower.sandbag.localPosition.y, -0.6f, -0.4f);
        Assert.InRange(blower.leafblowerHandle.localEulerAngles.x, 50f, 70f);
        Assert.NotEqual(Vector3.zero, blower.tubeNodes[0].transform.localPosition);
        Touch(pad, "OnTriggerExit");
        World.Frames(30);
        Assert.False(blower.flameTrigger.activeSelf || AudioController.IsPlaying("Leafblower"));

        // The trash pipe carries its pieces round its spline.
        Spline pipe = Add<Spline>("Pipe");
        // Three nodes give the pipe an L-shaped path, 10 units along and then 5 up.
        foreach (Vector3 at in new[] { new Vector3(0, 0, 20), new Vector3(10, 0, 20), new Vector3(10, 5, 20) }) pipe.AddSplineNode().transform.position = at;
        HQTrashPipe trash = Add<HQTrashPipe>("Trash Pipe", t => { t.trashPieceTemplates = new[] { Rend(Go("Can")).gameObject }; t.numPieces = 4; t.pipeSpeed = 0.5f; t.pipeSpline = pipe; });
        World.Frames(2);
        // The pieces are children of a Trash Holder under the pipe; the first one's movement over
        // ten frames must exceed 1 unit.
        Transform piece = trash.transform.Find("Trash Holder").GetChild(0);
        Vector3 was = piece.position;
        World.Frames(10);
        Assert.True(Vector3.Distance(was, piece.position) > 1f);
        // No active object named Can remains, only the spawned pieces.
        Assert.False(GameObject.Find("Can"));

        // The lab doors swing open and let through.
        HQLabDoors doors = Add<HQLabDoors>("Lab Doors", d => { d.doorLeft = Go("Left Door").transform; d.doorRight = Go("Right Door").transform; d.collision = Go("Door Collision"); d.sfxName = d.sfxEndName = ""; });
        Press("Lab Door Button", () => doors.SetDoors(true)).Do();
        World.Frames(60);
        Assert.False(doors.collision.activeSelf);
        // The doors swing in opposite directions: the right one to 85 and the left one to 275,
        // which is -85 wrapped into 0 to 360.
        Assert.Equal(85f, doors.doorRight.localEulerAngles.y, 1);
        Assert.Equal(275f, doors.doorLeft.localEulerAngles.y, 1);

        // Releasing the second animal sends the snake back into the hole and moves the camera on.
        HoleSnake snake = Add<HoleSnake>("Snake", h =>
        {
            h.snakeHolder = Go("Snake Body");
            h.snakeBaseJoint = Add<Rigidbody>("Snake Base").gameObject;
            h.joints = new[] { Add<Rigidbody>("Joint 1").gameObject.AddComponent<ConfigurableJoint>(), Add<Rigidbody>("Joint 2").gameObject.AddComponent<ConfigurableJoint>() };
            // Only the second joint is moved, one unit right, so the two joints do not start at
            // the same point.
            h.joints[1].transform.position = Vector3.right;
            h.snakeRattle = Add<Rigidbody>("Rattle").gameObject.AddComponent<HoleSnakeRattle>();
            h.triggerSnakeDangerLevel = false;
            h.snakeTransitionTime = 0.5f;
        });
        HQWildlifeManager wildlife = Add<HQWildlifeManager>("Wildlife");
        World.Frames(1);
        float hole = RM.holeScale.GetScale();
        snake.SetSnakeHole(true);
        World.Frames(40);
        // Once the snake is in the hole, the hole's scale is smaller than the value recorded
        // before.
        Assert.True(snake.IsOn() && RM.holeScale.GetScale() < hole);
        int view = RM.cameraManager.GetIndex();
        wildlife.OnReleaseAnimal();
        // The first release leaves the camera where it is; only the second moves it on by one
        // view.
        Assert.Equal(view, RM.cameraManager.GetIndex());
        wildlife.OnReleaseAnimal();
        Assert.Equal(view + 1, RM.cameraManager.GetIndex());
        World.Frames(40);
        Assert.False(snake.IsOn() || snake.snakeHolder.activeSelf);
        // Forty frames later the snake is off and hidden, and the hole is back to the recorded
        // size.
        Assert.Equal(hole, RM.holeScale.GetScale());

        // The office reveal: the spotlight follows the donut until the hole takes it, the hole is caged, and the
        // reveal cutscene opens the blinds, starts the king's music and turns the monitors on.
        FallState donut = Prop("Donut", 2, 0.5f, -2);
        Transform blinds = Go("Blinds").transform, slat = Go("Slat", blinds).transform;
        TKOfficeMonitor monitor = new TKOfficeMonitor { mainMonitor = Rend(Go("Monitor"), 2), extraMonitors = new[] { Rend(Go("Monitor 2"), 2) }, glow = Rend(Go("Glow")) };
        TKOfficeManager office = Add<TKOfficeManager>("Office", o =>
        {
            o._lightManager = Add<LightManager>("Light Manager");
            // Two light profiles, Dim and On, are registered in that order.
            o._lightManager.lightProfiles.Add(new AmbientLightProfile { type = LightManager.LightType.Dim });
            o._lightManager.lightProfiles.Add(new AmbientLightProfile { type = LightManager.LightType.On });
            o.spotlights = new[] { new TKOfficeSpotlight { spotlight = Add<Light>("Spotlight"), donut = donut.gameObject } };
            o.blindsHolders = new[] { blinds };
            o.holeJail = Go("Hole Jail").transform;
            o.monitors = new List<TKOfficeMonitor> { monitor };
        });
        GameCutscene.CutsceneShot reveal = new GameCutscene.CutsceneShot { onEnter = new UnityEvent() };
        reveal.onEnter.AddListener(office.RevealRoom);
        office.revealCutscene = Add<GameCutscene>("Reveal", c => c.shots = new[] { reveal });
        World.Frames(1);
        Assert.False(donut.gameObject.activeSelf || office.spotlights[0].spotlight.enabled);
        office.StartLightSequence();
        World.Frames(60);
        Assert.True(donut.gameObject.activeSelf && office.spotlights[0].spotlight.enabled);
        // y = -5 is below the hole, which stands for the hole taking the donut; two frames later
        // the hole is caged and cannot move.
        donut.transform.position = new Vector3(0, -5, 0);
        World.Frames(2);
        Assert.True(office.holeJail.gameObject.activeSelf && RM.holeMovement.GetDisableMovement());
        World.Until(() => GameCutscene.isPlaying, 150);
        World.Frames(30);
        Assert.Equal(MusicTrack.king_full, RM.musicManager.GetCurrentMusic());
        // The slat is a child of the blinds holder; 88 degrees is its opened angle after the
        // reveal.
        Assert.Equal(88f, slat.localEulerAngles.x, 1);
        // Material slot 1 of each monitor carries _Amount, which is expected to reach 1 once the
        // monitors are on.
        Assert.Equal(1f, monitor.mainMonitor.materials[1].GetFloat("_Amount"), 2);
        Assert.Equal(1f, monitor.extraMonitors[0].materials[1].GetFloat("_Amount"), 2);

        // The security TV: the biology channel's screen goes to static and off, and the level is over.
        HQSecurityTV tv = Add<HQSecurityTV>("Security TV", t =>
        {
            t.colorOff = Color.black;
            t.textureStatic = new Texture2D(2, 2);
            t.camHolder = Go("Cam Holder").transform;
            t.cutscene = Add<GameCutscene>("Security Cutscene");
            t.sceneLight = Add<Light>("TV Light");
            t.bg = Go("TV Room");
            foreach (HQSecurityTV.Channel c in new[] { HQSecurityTV.Channel.Outside, HQSecurityTV.Channel.Anthropology, HQSecurityTV.Channel.Biology })
            {
                // The channels are added in the order Outside, Anthropology, Biology, so cams[2]
                // is the biology camera, and each TV is spaced along x by its channel value.
                t.cams.Add(new HQSecurityCam { channel = c, tv = Rend(Go(c + " TV", null, (int)c * 3, 2, 30), 3), renderTexCam = Add<Camera>(c + " Cam") });
            }
        });
        World.Frames(1);
        // The third material of the biology TV starts tinted black and is the one whose texture
        // turns to static.
        Material bio = tv.cams[2].tv.materials[2];
        Assert.Equal(Color.black, bio.GetColor("_Tint"));
        Press("Biology Button", tv.SetChannelBio).Do();
        Assert.True(tv.cams[2].renderTexCam.enabled && tv.bg.activeSelf);
        Assert.Equal(new Vector3(9, 2, 30), tv.camHolder.position);
        World.Frames(110);
        Assert.Same(tv.textureStatic, bio.GetTexture("_Texture"));
        Assert.True(AudioController.IsPlaying("Static"));
        string level = UnitySceneManager.GetActiveScene().name;
        // The level ending is seen as a change of the active scene's name, bounded by 600.
        World.Until(() => UnitySceneManager.GetActiveScene().name != level, 600);
    }

    [Fact]
    public void HQ_ADelayedHoleTriggerFiresBothAnEnterAndAnExitWithinItsDelay()
    {
        World.Reset();
        int entered = 0, exited = 0;
        TriggerEvent pad = HoleTrigger("Switch", () => entered++, null, () => exited++);
        // The switch delays its events by 0.2; the exit follows the enter three frames later, well
        // inside that delay.
        pad.invokeDelay = 0.2f;
        Collider hole = Trigger(Go("Hole Top"));
        World.Frames(1);
        pad.SendMessage("OnTriggerEnter", hole);
        World.Frames(3);
        pad.SendMessage("OnTriggerExit", hole);
        World.Frames(30);
        // Both listeners fire exactly once by thirty frames later: the delayed enter is not
        // cancelled by the early exit.
        Assert.Equal(new[] { 1, 1 }, new[] { entered, exited });
    }

    [Fact]
    public void Claw_AWrongCodeKeepsTheVaultShutAndTheCodeRestartsOnItsFirstButton()
    {
        Level();
        HQVaultManager.secretUnlocked = false;
        Func<bool> opened = Vault("Vault", out _);
        ClawMachineManager claw = Claw(out FallState prize);
        World.Frames(3);
        // All five presses land in one frame; the claw is still travelling after up, so the other
        // four are dropped.
        foreach (Btn b in new[] { Btn.Up, Btn.Left, Btn.Down, Btn.Right, Btn.Grab }) claw.OnPressButton(b);
        World.Frames(200);
        Assert.False(opened() || HQVaultManager.secretUnlocked);
        // Moves pressed while the claw travels are dropped: only the first (up) was made; the grab there missed.
        Assert.Equal(new Vector3(2, 2, 5), claw.claw.position);
        Assert.True(prize.GetRigidbody().isKinematic);
        // A stray up, then the code from its first button: the code still opens the vault.
        foreach (Btn b in new[] { Btn.Up, Btn.Up, Btn.Left, Btn.Down, Btn.Left, Btn.Grab }) claw.OnPressButton(b);
        Assert.True(opened() && HQVaultManager.secretUnlocked);
        // The static flag is cleared so later tests start with the vault locked.
        HQVaultManager.secretUnlocked = false;
    }
}
