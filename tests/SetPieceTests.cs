using System;
using UnityEngine;
using Xunit;

/// <summary>The level set pieces (chickens, the dark house, balloons, golf and the rest).</summary>
public class SetPieceTests
{
    static GameObject Go(string name, Transform parent = null, Vector3 pos = default)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = pos;
        return g;
    }

    static T With<T>(string name, Transform parent = null, Vector3 pos = default) where T : Component { return Go(name, parent, pos).AddComponent<T>(); }

    /// <summary>A component whose inspector fields are set before it wakes, as a loaded scene has it.</summary>
    static T Add<T>(string name, Action<T> set, Transform parent = null, Vector3 pos = default) where T : Component
    {
        GameObject g = Go(name, parent, pos);
        g.SetActive(false);
        T c = g.AddComponent<T>();
        set(c);
        g.SetActive(true);
        return c;
    }

    static GameObject Body(string name, Vector3 pos, Transform parent = null)
    {
        GameObject g = Go(name, parent, pos);
        g.AddComponent<BoxCollider>();
        g.AddComponent<Rigidbody>();
        return g;
    }

    /// <summary>A loose prop the hole can swallow (its shadow left out: that prefab is the round's).</summary>
    static FallState Prop(string name, Vector3 pos, Transform parent = null, int freezeUntilCamera = 0)
    {
        GameObject g = Body(name, pos, parent);
        g.SetActive(false);
        FallState f = g.AddComponent<FallState>();
        f.hasShadow = false;
        f.freezeUntilCamera = freezeUntilCamera;
        g.SetActive(true);
        return f;
    }

    /// <summary>A mesh with its material, as the scene draws it.</summary>
    static MeshRenderer Lit(string name, Transform parent = null)
    {
        MeshRenderer r = With<MeshRenderer>(name, parent);
        r.material = new Material(Shader.Find("Standard"));
        return r;
    }

    static void MoveHole(Vector3 p) { RM.holeMovement.TeleportTo(p); RM.holePos = p; }

    // ---- the chicken goes into the barn and the eggs come out ----

    [Fact]
    public void ChickenBarn_TakesTheChickenAndLaunchesPooledEggs()
    {
        RoundTests.Level();
        GameObject egg = Prop("Egg", new Vector3(0, -5, 0)).gameObject;
        egg.AddComponent<Crate>();
        egg.AddComponent<PoolableGameObject>();
        ChickenBarn barn = Add<ChickenBarn>("Barn", b =>
        {
            Transform t = b.transform;
            b.door = Go("Door", t).transform;
            b.door.gameObject.AddComponent<BoxCollider>();
            b.lever = Go("Lever", t).transform;
            b.eggLever = Go("Egg Lever", t).transform;
            b.eggDoor = Go("Egg Door", t);
            b.eggDoorParticles = With<ParticleSystem>("Egg Door Dust", t);
            b.topLight = Lit("Top Light", t).gameObject.AddComponent<IndicatorLight>();
            b.bottomLight = Lit("Bottom Light", t).gameObject.AddComponent<IndicatorLight>();
            b.collectedChickenPos = Go("Roost", t, new Vector3(0, 1, 0)).transform;
            b.eggLauncher = With<Launcher>("Egg Chute", t, new Vector3(2, 1, 0));
            b.eggLauncher.launchPoint = b.eggLauncher.transform;
            b.eggLauncher.soundEffect = "Pop";
            b.eggPool = Add<GameObjectPool>("Egg Pool", p => { p.objectTemplate = egg.GetComponent<PoolableGameObject>(); p.poolSize = 3; }, t);
            b.numberOfEggsToSpawn = 1;
        }, null, new Vector3(10, 0, 0));
        barn.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        GameObject chicken = Body("Chicken", new Vector3(8, 0, 0));
        chicken.tag = "chicken";
        chicken.AddComponent<AIBehavior>();
        World.Frames(2);

        string log = World.Log(() =>
        {
            barn.SendMessage("OnTriggerEnter", chicken.GetComponent<Collider>());
            World.Frames(5);
        });
        Assert.Contains("Got Chicken in trigger!", log);
        Assert.True(chicken.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(1, RM.cameraManager.GetIndex());
        World.Frames(50);
        Assert.False(chicken.activeSelf);
        Assert.True((chicken.transform.position - barn.collectedChickenPos.position).magnitude < 0.1f);
        // Two seconds later the egg door opens and pooled eggs fly out of the chute every 0.5 s; in this fast
        // mode one egg at a time is the catapultable one, the rest are detail.
        World.Frames(130);
        Assert.True(barn.eggDoorParticles.isPlaying);
        FallState[] eggs = Array.FindAll(UnityEngine.Object.FindObjectsOfType<FallState>(), f => f.name == "Egg(Clone)");
        Assert.Equal(2, eggs.Length);
        foreach (FallState e in eggs)
        {
            Assert.Equal(barn.eggLauncher.launchPoint.position, e.transform.position);
            Assert.InRange(e.GetRigidbody().velocity.z, 2f, 4f);
        }
        Assert.Single(eggs, e => !e.detailObject);
    }

    // ---- the dark house ----

    class DarkHouse { public Flashlight light; public DarknessCat cat; public DrawBlinds blinds; public FridgeBehavior fridge; }

    static LightMask Mask() { return new LightMask { mat = new Material(Shader.Find("Unlit")) }; }

    /// <summary>The dark house as its level holds it: the flashlight with its battery, the hiding cat with one
    /// spot, the blinds with their drawstring hanging at (5, 1, 0), and the fridge up on its shelf.</summary>
    static DarkHouse House(bool timer)
    {
        DarkHouse h = new DarkHouse();
        GameObject battery = Prop("Battery", new Vector3(0, -9, 0)).gameObject;
        h.light = Add<Flashlight>("Flashlight", f =>
        {
            f.cone = Lit("Cone", f.transform).transform;
            f.upOffset = 1;
            f.lightMat = new Material(Shader.Find("Unlit"));
            f.lightCurve = AnimationCurve.Linear(0, 0, 1, 1);
            f.battery = battery;
            f.batteryRespawnPosition = Go("Battery Shelf", f.transform, new Vector3(-3, 1, 0)).transform;
            f.batteryRespawnFinalPosition = Go("Window Sill", f.transform, new Vector3(5, 1, 0)).transform;
            f.usesTimer = timer;
            f.timePerBattery = 1;
            f.batteryWaitTime = 0.5f;
        });
        h.cat = Add<DarknessCat>("Cat Hideout", c =>
        {
            c.cat = Body("Cat", Vector3.zero, c.transform);
            c.cat.AddComponent<AIBehavior>();
            c.mask = Body("Mask", Vector3.zero, c.transform);
            c.catSpots = new[] { new DarknessCat.CatSpot { spot = Go("Under Table", c.transform, new Vector3(-2, 0, 2)).transform,
                junk = new[] { Body("Chair", new Vector3(-2, 0, 3)).transform }, explosionPoint = Go("Blast", c.transform, new Vector3(-2, 0, 2)).transform, explosionForce = 4 } };
            c.maskMask = Mask();
            c.lightbulbMask = Mask();
            c.revealSpot = Go("Lamp Top", c.transform, new Vector3(0, 3, 0)).transform;
            c.minTimeBeforeNewSpot = 0.2f;
            c.maxTimeBeforeNewSpot = 0.3f;
        });
        h.blinds = Add<DrawBlinds>("Blinds", b =>
        {
            b.drawstring = Add<Drawstring>("Drawstring", d =>
            {
                d.handle = Body("Handle", new Vector3(5, 1, 0), d.transform).transform;
                d.spring = d.gameObject.AddComponent<SpringJoint>();
                d.idleMaxY = 0.5f;
                d.activeMaxY = 3;
                d.state = DrawstringState.Disabled;
            }, b.transform);
            b.lightShaftMask = Mask();
            b.lightShaft = new[] { Go("Light Shaft", b.transform) };
            b.blindsHintMask = Mask();
            b.blindsHintTransform = b.drawstring.handle;
            b.holeSizeBeforeRelease = 1.1f;
        });
        h.fridge = Add<FridgeBehavior>("Fridge", f =>
        {
            f.door = Go("Fridge Door", f.transform).transform;
            f.lightPane = Go("Light Pane", f.transform);
            f.openRot = 90;
            f.mustFallBeforeEnabled = new Transform[0];
            f.glowMask = Mask();
            f.lightPaneMask = Mask();
        }, null, new Vector3(-5, 1, 0));
        World.Frames(1);
        return h;
    }

    [Fact]
    public void DarkHouse_BlindsUnlockWithTheHoleAndTheirDrawstringLetsLightIn()
    {
        RoundTests.Level();
        DarkHouse h = House(false);
        h.light.OnCollectBattery();
        World.Frames(2);
        // The cone lights the hole's spot; the fridge switched on at once (nothing to knock down) and let the cat out.
        Assert.Equal(RM.holePos + Vector3.up, h.light.cone.position);
        Assert.True(h.light.cone.GetComponent<Renderer>().enabled);

        // The cat settles under the table; the lit hole staying by it scares it: its junk flies, the light
        // goes off, and with every spot scared it is revealed (hidden up on the lamp).
        MoveHole(new Vector3(-2, 0, 2));
        Assert.Contains("Cat scared with light", World.Log(() => World.Frames(160)));
        Assert.Equal(4f, h.cat.catSpots[0].junk[0].GetComponent<Rigidbody>().velocity.z, 3);
        Assert.False(h.light.turnedOn);
        Assert.False(h.cat.cat.activeSelf);
        Assert.Equal(h.cat.revealSpot.position, h.cat.cat.transform.position);

        // The hole grows past the release size: the drawstring wakes, goes active with the hole by it, and
        // pulled down opens the blinds: light shaft in, flashlight off for good, the last battery on the sill.
        h.light.OnCollectBattery();
        Assert.Equal(DrawstringState.Disabled, h.blinds.drawstring.GetState());

        RM.holeScale.startTiny = false;
        RM.holeScale.ChangeScale(HoleScale.ScaleAction.open);
        RM.holeScale.ChangeScale(HoleScale.ScaleAction.up);
        World.Frames(1);
        Assert.True(h.blinds.unlocked);
        Assert.Equal(DrawstringState.Idle, h.blinds.drawstring.GetState());
        MoveHole(new Vector3(5, 0, 0));
        World.Frames(1);
        Assert.Equal(DrawstringState.Active, h.blinds.drawstring.GetState());
        Assert.Equal(3f, h.blinds.drawstring.spring.maxDistance);
        h.blinds.drawstring.handle.position = new Vector3(5, -0.5f, 0);
        World.Frames(1);
        Assert.True(h.blinds.GetOpen());
        Assert.False(h.light.turnedOn);
        Assert.Equal(h.light.batteryRespawnFinalPosition.position, h.light.battery.transform.position);
        World.Frames(40);
        Assert.Equal(Color.white, h.blinds.lightShaftMask.mat.color);
    }

    [Fact]
    public void Flashlight_OnATimerItsBatteryRunsOutAndANewOneRespawns()
    {
        RoundTests.Level();
        DarkHouse h = House(true);
        h.light.OnCollectBattery();
        World.Frames(45);
        Assert.True(h.light.cone.GetComponent<Renderer>().enabled);
        // Past one battery's second the light clicks off and dims to black; half a second later the battery
        // is back on the shelf, out of the hole and collectable again.
        string log = World.Log(() => World.Frames(40));
        Assert.False(h.light.turnedOn);
        Assert.False(h.light.cone.GetComponent<Renderer>().enabled);
        Assert.Equal(Color.black, h.light.lightMat.color);
        Assert.Contains("Respawning Battery", log);
        Assert.Equal(h.light.batteryRespawnPosition.position, h.light.battery.transform.position);
        Assert.Equal("battery", h.light.battery.tag);
    }

    // ---- the other levels ----

    [Fact]
    public void Balloon_HeatedByTheFieryHoleBreaksItsPanelsAndFliesOffAlongItsSpline()
    {
        RoundTests.Level();
        Spline path = With<Spline>("Fly Path");
        path.AddSplineNode().transform.position = new Vector3(0, 4, 0);
        path.AddSplineNode().transform.position = new Vector3(0, 14, 0);
        path.AddSplineNode().transform.position = new Vector3(0, 24, 10);
        BalloonManager balloon = Add<BalloonManager>("Balloon", b =>
        {
            b.balloonHolder = Go("Balloon Holder", b.transform, new Vector3(0, 4, 0)).transform;
            b.inflationAnimName = "Inflate";
            b.inflationAnim = b.balloonHolder.gameObject.AddComponent<Animation>();
            b.inflationAnim.AddClip(new AnimationClip { length = 1 }, "Inflate");
            b.inflationTime = 1;
            b.breakTime = 0.5f;
            b.rampUpTime = 5;
            b.balloonFlyTime = 1;
            b.balloonFlameParticles = With<ParticleSystem>("Flame", b.transform);
            b.balloonFlameSparkParticles = With<ParticleSystem>("Sparks", b.transform);
            b.heightOffsetApplicationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            b.basketRenderer = Lit("Basket", b.balloonHolder);
            b.cam = With<Camera>("Balloon Cam", b.transform, new Vector3(0, 2, -8));
            b.balloonFlyPath = path;
            b.pup = Go("Pup", b.balloonHolder);
            GameObject panel = Prop("Hook Panel", new Vector3(1, 0, 0), b.transform, 99).gameObject;
            b.panels = new[] { new HookPanel { hookPanel = panel.transform, attachedCollider = panel.GetComponent<Collider>(),
                dustParticles = With<ParticleSystem>("Dust", panel.transform), sparkParticles = With<ParticleSystem>("Panel Sparks", panel.transform),
                rope = Add<SimpleRope>("Rope", r => { r.startPoint = b.balloonHolder; r.endPoint = panel.transform; }, b.transform), debrisObjects = new GameObject[0] } };
        }, null, new Vector3(1, 0, 0));
        World.Frames(2);
        // Without fire the balloon stays cold; with the hole on fire beside it the flame heats and inflates it.
        Assert.Equal(0f, balloon.inflationAnim["Inflate"].normalizedTime);
        RM.holeContents.SetFire(true);
        World.Frames(25);
        Assert.True(balloon.balloonFlameSparkParticles.isPlaying);
        Assert.True(balloon.inflationAnim["Inflate"].normalizedTime > 0.2f);
        Rigidbody panelBody = balloon.panels[0].hookPanel.GetComponent<Rigidbody>();
        Assert.True(panelBody.isKinematic);
        // Held at 90% for the break time it breaks: the panel tears loose on its rope's end and the balloon
        // flies off up its path while the camera moves on.
        string log = World.Log(() => World.Frames(120));
        Assert.Contains("path complete", log);
        Assert.False(panelBody.isKinematic);
        Assert.False(balloon.panels[0].rope.gameObject.activeSelf);
        Assert.Equal(1, RM.cameraManager.GetIndex());
        Assert.True(balloon.balloonHolder.position.y > 20f);
    }

    [Fact]
    public void Drawstring_PulledWhileTheBlindsAreLockedDoesNothing()
    {
        RoundTests.Level();
        DarkHouse h = House(false);
        RM.holeScale.startTiny = false;
        RM.holeScale.ChangeScale(HoleScale.ScaleAction.open);
        MoveHole(new Vector3(5, 0, 0));
        h.blinds.drawstring.handle.position = new Vector3(5, -0.5f, 0);
        World.Frames(3);
        // At 1.1 the hole is not past the release size: the string stays disabled, its reach grown with the hole.
        Assert.False(h.blinds.unlocked);
        Assert.Equal(DrawstringState.Disabled, h.blinds.drawstring.GetState());
        Assert.False(h.blinds.drawstring.IsPulled());
        Assert.False(h.blinds.GetOpen());
        Assert.Equal(2.3f * 0.5f / 1.1f, h.blinds.drawstring.spring.maxDistance, 4);
    }

    [Fact]
    public void Golf_KickedBallWinsOnlyWhileTheHoleIsUnderTheCup()
    {
        RoundTests.Level();
        FallState ball = Prop("Golf Ball", new Vector3(0, 0.2f, -3));
        ball.tag = "golfball";
        ButtonGolfBallLaunch tee = With<ButtonGolfBallLaunch>("Tee");
        tee.ball = ball.transform;
        tee.forceDir = Vector3.forward;
        tee.forceMult = 4;
        GolfHoleTrigger cup = Add<GolfHoleTrigger>("Cup", c => { c.flag = Go("Flag", c.transform).transform; c.flagMaxHeight = 2; c.flagRaiseTime = 0.5f; }, null, new Vector3(0, 0, 3));
        cup.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        World.Frames(1);
        tee.Do();
        Assert.Equal(4f, ball.GetRigidbody().velocity.z);

        // The ball drops in the cup with the hole elsewhere: a miss.
        Collider ballCol = ball.GetComponent<Collider>();
        cup.SendMessage("OnTriggerStay", ballCol);
        Assert.False(ball.winOnCollected);

        // The hole comes under the cup: it holds the cup as solid, the flag rises and the ball now wins.
        Collider top = RM.holeTriggerTop.GetComponent<Collider>();
        cup.SendMessage("OnTriggerEnter", top);
        Assert.True(RM.holeTriggerTop.hittingSolid);
        string log = World.Log(() => World.Frames(30));
        Assert.Contains("done", log);
        Assert.Equal(2f, cup.flag.localPosition.y, 3);
        cup.SendMessage("OnTriggerStay", ballCol);
        Assert.True(ball.winOnCollected);

        // The hole moves off: the flag goes back down and the ball no longer counts.
        cup.SendMessage("OnTriggerExit", top);
        Assert.False(RM.holeTriggerTop.hittingSolid);
        World.Frames(30);
        Assert.Equal(0f, cup.flag.localPosition.y, 3);
        cup.SendMessage("OnTriggerStay", ballCol);
        Assert.False(ball.winOnCollected);
    }
}
