/*
 * Exercises props and level helpers in the same World-driven headless scene: breakables, launchers
 * and the loading truck, an object pool, the light manager with fog and sky, per-frame visual
 * effects, and baked collision walls with hover, spring, rope and path movers. Tests build their
 * objects from shared static helpers, run frames through World, and compare positions, velocities,
 * render settings and property blocks with values worked out from the setup. Timing assertions
 * treat a frame as 0.02 s: 25 frames equal the 0.5 s that turns a 90 degrees per second fan by 45
 * degrees. Contacts are sent directly with SendMessage and a built Collision, so impact speeds are
 * exact.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>Breakables, launchers and pools, lighting and visual motion, level collision and physics helpers.</summary>
public class PropTests
{
    /// <summary>
    /// Parents the object before placing it, so pos is a world position even under a parent; every
    /// body has a BoxCollider and a Rigidbody.
    /// </summary>
    static GameObject Body(string name, Vector3 pos, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = pos;
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>();
        return go;
    }

    /// <summary>A collectible as levels place them (no fake shadow prefab in these scenes).</summary>
    static FallState Item(string name, Vector3 pos, Transform parent = null)
    {
        // The object is switched off while FallState is added, which holds back the component's
        // Awake until it is switched on again, so hasShadow is already false when that runs.
        GameObject go = Body(name, pos, parent);
        go.SetActive(false);
        FallState f = go.AddComponent<FallState>();
        f.hasShadow = false;
        go.SetActive(true);
        return f;
    }

    /// <summary>The level's main camera, as its RegisterCamera registers it.</summary>
    static Camera MainCamera(Vector3 pos)
    {
        // Both the Camera and its transform are stored in RM, for code that reads either one.
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.transform.position = pos;
        RM.mainCamera = cam;
        RM.camera = cam.transform;
        return cam;
    }

    static void Near(Color expected, Color actual)
    {
        // Sums the absolute red, green and blue differences and ignores alpha, which avoids exact
        // float equality for blended colours.
        Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 1e-4f, expected + " != " + actual);
    }

    static Collision Hit(GameObject other, Vector3 relativeVelocity)
    {
        Collider c = other.GetComponent<Collider>();
        // The single contact sits at the other collider's position with an upward normal;
        // relativeVelocity is the impact that breakables measure.
        return new Collision(c, relativeVelocity, Vector3.zero, new ContactPoint(c.transform.position, Vector3.up, null, c));
    }

    [Fact]
    public void CrateHitFromBelowBreaksAndReleasesContentsDebrisAndEvent()
    {
        World.Reset();
        GameObject crateGo = Body("Crate", new Vector3(0, 1, 0));
        FallState toy = Item("Toy", new Vector3(0, 1, 0), crateGo.transform);
        // The plank is under a separate Debris object so that it is not part of the crate; the
        // crate uses it as the template for debris pieces.
        GameObject plank = Body("Plank", new Vector3(0, 1, 0), new GameObject("Debris").transform);
        ParticleSystem dust = new GameObject("Dust").AddComponent<ParticleSystem>();
        dust.transform.parent = crateGo.transform;
        Crate crate = crateGo.AddComponent<Crate>();
        crate.contents = new[] { toy.transform };
        crate.debris = plank.transform;
        crate.breakParticles = dust;
        int broke = 0;
        crate.invokeOnBreak.AddListener(() => broke++);
        // After one frame the crate has switched off both its contents and the debris template.
        World.Frames(1);
        Assert.False(toy.gameObject.activeSelf);
        Assert.False(plank.activeSelf);

        // The crate's sideways speed of 2 is what the released toy must inherit, shown later by
        // its positive x velocity.
        crateGo.GetComponent<Rigidbody>().velocity = new Vector3(2, 0, 0);
        World.Frames(1);
        // An upward impact of 11 breaks the crate, while the next test shows 9 upward does not.
        crateGo.SendMessage("OnCollisionEnter", Hit(plank, new Vector3(0, 11, 0)));

        Assert.False(crateGo.activeSelf);
        Assert.Equal(1, broke);
        Assert.True(AudioController.IsPlaying("Wood Break"));
        Assert.True(toy.gameObject.activeSelf);
        Assert.Null(toy.transform.parent);
        Rigidbody toyBody = toy.GetComponent<Rigidbody>();
        Assert.False(toyBody.isKinematic);
        Assert.True(toyBody.velocity.y > 0 && toyBody.velocity.x > 0);
        // Six plank clones must be flying out with no downward speed.
        Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<Rigidbody>().Count(b => b.name == "Plank(Clone)" && b.velocity.y >= 0));
        // The break burst emits 12 particles, and the dust is unparented so it outlives the
        // switched-off crate.
        Assert.Equal(12, dust.particleCount);
        Assert.Null(dust.transform.parent);
        // 101 frames is just over 2 s, after which the detached dust has been destroyed.
        World.Frames(101);
        Assert.True(dust == null);
    }

    [Fact]
    public void BreakableHitBelowItsThresholdStaysWhole()
    {
        World.Reset();
        RM.holePos = Vector3.zero;
        MainCamera(new Vector3(0, 5, -10));
        GameObject ground = Body("Ground", Vector3.zero);
        ground.layer = LayerMask.NameToLayer("Ground");
        GameObject wall = Body("Wall", Vector3.zero);
        GameObject crateGo = Body("Crate", new Vector3(0, 1, 0));
        crateGo.AddComponent<Crate>();
        FallState mug = Item("Mug", new Vector3(3, 1, 0));
        mug.gameObject.AddComponent<CoffeeMug>().breakParticles = new GameObject("Splash").AddComponent<ParticleSystem>();
        World.Frames(1);

        // Only the upward part of the impact counts: a hard side or top hit leaves the crate whole.
        crateGo.SendMessage("OnCollisionEnter", Hit(wall, new Vector3(30, 0, 0)));
        crateGo.SendMessage("OnCollisionEnter", Hit(wall, new Vector3(0, -30, 0)));
        crateGo.SendMessage("OnCollisionEnter", Hit(wall, new Vector3(0, 9, 0)));
        Assert.True(crateGo.activeSelf);

        // The mug can't break in its first second, then 7 m/s is below the wall tolerance (9) but above the ground's (5).
        mug.SendMessage("OnCollisionEnter", Hit(ground, new Vector3(0, 20, 0)));
        // 51 frames pass the 1 s window after creation; the first hit of 20 happened inside it and
        // did not break the mug.
        World.Frames(51);
        mug.SendMessage("OnCollisionEnter", Hit(wall, new Vector3(0, 7, 0)));
        // After one frame the mug is still there, since 7 is below the wall tolerance.
        World.Frames(1);
        Assert.True(mug != null);
        mug.SendMessage("OnCollisionEnter", Hit(ground, new Vector3(0, 7, 0)));
        World.Frames(1);
        // The same 7 against the Ground-layer object breaks it, and the destroyed object compares
        // equal to null.
        Assert.True(mug == null);
    }

    [Fact]
    public void LaunchersFireByForceInSequenceAndToAPointAndTheTruckThrowsItsCargo()
    {
        World.Reset();
        Launcher launcher = new GameObject("Cannon").AddComponent<Launcher>();
        launcher.soundEffect = "Cannon";
        launcher.launchPoint = new GameObject("Muzzle").transform;
        launcher.launchPoint.position = new Vector3(0, 2, 0);
        // Turning the muzzle 90 degrees around y points its forward along +x, so a force of 4
        // gives velocity (4, 0, 0).
        launcher.launchPoint.rotation = Quaternion.Euler(0, 90, 0);
        GameObject ball = Body("Ball", new Vector3(9, 9, 9));
        ball.SetActive(false);
        launcher.Launch(ball, 4f);
        // Launch switches the inactive ball on and moves it to the muzzle before setting its
        // velocity.
        Assert.True(ball.activeSelf && ball.transform.position == new Vector3(0, 2, 0));
        Assert.True(Vector3.Distance(new Vector3(4, 0, 0), ball.GetComponent<Rigidbody>().velocity) < 1e-4f);
        Assert.True(AudioController.IsPlaying("Cannon"));

        bool done = false;
        // Three duplicates of the ball are fired with force 5 and a 0.1 s gap (5 frames), and the
        // callback sets done after the last.
        launcher.LaunchSequenceWithDuplicates(ball, 3, new Vector2(0.1f, 0.1f), 5f, -1f, () => done = true);
        Func<int> fired = () => UnityEngine.Object.FindObjectsOfType<Rigidbody>().Count(b => b.name == "Ball(Clone)" && b.velocity.x > 4.9f);
        // The first copy is fired at once, the second within 6 frames, and the sequence ends
        // between frames 8 and 10.
        Assert.Equal(1, fired());
        World.Frames(6);
        Assert.Equal(2, fired());
        Assert.InRange(World.Until(() => done), 8, 10);
        Assert.Equal(3, fired());

        // LauncherUnique throws its one object so that it lands on the mark after the flight time.
        LauncherUnique unique = new GameObject("Slingshot").AddComponent<LauncherUnique>();
        unique.launchPoint = launcher.launchPoint;
        unique.type = LauncherUnique.LaunchType.LaunchToPosition;
        unique.landingPosition = new GameObject("Mark").transform;
        unique.landingPosition.position = new Vector3(6, 0, 8);
        // Flight time is 2 s; the landing formula below is start + v·t + ½·g·t², and with t = 2
        // the ½·t² term is 2, written as gravity times 2.
        unique.launchToPositionAirtime = new Vector2(2f, -1f);
        unique.objectToLaunch = Body("Melon", Vector3.zero);
        unique.LaunchUnique();
        Vector3 v = unique.objectToLaunch.GetComponent<Rigidbody>().velocity;
        Vector3 landing = new Vector3(0, 2, 0) + v * 2f + Physics.gravity * 2f;
        Assert.True(Vector3.Distance(new Vector3(6, 0, 8), landing) < 1e-3f);

        // The loading truck holds its cargo still, then throws it last first from its throw point.
        GameObject box = Body("Box", new Vector3(0, 1, 0)), barrel = Body("Barrel", new Vector3(0, 1, 0));
        // Cargo comes from the helper's list; the barrel is last, so it is thrown first.
        Truck(box, barrel);
        World.Frames(1);
        Assert.False(box.GetComponent<Collider>().enabled);
        Assert.True(box.GetComponent<Rigidbody>().isKinematic);
        // The throw point faces -z and throwForce is 6, so a thrown item has z velocity -6; the
        // first throw comes after the 0.2 s delay, about 10 frames.
        Assert.InRange(World.Until(() => barrel.GetComponent<Rigidbody>().velocity.z < -5.9f), 9, 11);
        Assert.True(barrel.GetComponent<Collider>().enabled);
        Assert.Equal(new Vector3(0, 2, -1), barrel.transform.position);
        // The box is still held, then goes 0.1 s (5 frames) later with the same -z speed.
        Assert.True(box.GetComponent<Rigidbody>().isKinematic);
        World.Frames(5);
        Assert.True(box.GetComponent<Rigidbody>().velocity.z < -5.9f);
    }

    [Fact]
    public void ExhaustedPoolHandsOutNothingUntilOneIsTakenBack()
    {
        World.Reset();
        Transform holder = new GameObject("Pool").transform;
        GameObject template = new GameObject("Confetti");
        template.transform.parent = holder;
        PoolableGameObject poolable = template.AddComponent<PoolableGameObject>();
        // A handed-out object becomes usable again 0.5 s, 25 frames, after OnReusable.
        poolable.reusableTimer = 0.5f;
        GameObjectPool pool = holder.gameObject.AddComponent<GameObjectPool>();
        pool.objectTemplate = poolable;
        pool.poolSize = 2;
        World.Frames(1);
        int resets = 0;
        // Listeners are attached to every poolable under the holder, inactive ones included, so
        // each hand-out's reset is counted.
        foreach (PoolableGameObject p in holder.GetComponentsInChildren<PoolableGameObject>(true)) p.onReset.AddListener(() => resets++);
        // The template itself is switched off and does not count as a usable copy.
        Assert.False(template.activeSelf);
        GameObject a = pool.GetUsableObject(), b = pool.GetUsableObject();
        Assert.True(a != null && b != null && a != b);
        // With poolSize 2 the third request returns null, and the two hand-outs fired two resets.
        Assert.Null(pool.GetUsableObject());
        Assert.Equal(2, resets);
        a.SetActive(true);
        a.GetComponent<PoolableGameObject>().OnReusable();
        // 24 frames, 0.48 s, is short of the 0.5 s timer; two more frames pass it and the same
        // object comes back.
        World.Frames(24);
        Assert.Null(pool.GetUsableObject());
        World.Frames(2);
        Assert.Same(a, pool.GetUsableObject());
    }

    /// <summary>A loading truck: a body with the loader (trigger, throw and launch points) under it. Only the camera
    /// manager's index is read here, so the rig's manager is left switched off.</summary>
    static LoadingTruck Truck(params GameObject[] cargo)
    {
        CameraManager cams = new GameObject("Cameras").AddComponent<CameraManager>();
        cams.enabled = false;
        RM.cameraManager = cams;
        GameObject body = Body("Truck", Vector3.zero);
        LoadingTruck truck = new GameObject("Loader").AddComponent<LoadingTruck>();
        truck.transform.parent = body.transform;
        truck.throwPoint = new GameObject("Throw").transform;
        truck.throwPoint.position = new Vector3(0, 2, -1);
        // Turning the throw point 180 degrees around y makes its forward -z.
        truck.throwPoint.rotation = Quaternion.Euler(0, 180, 0);
        truck.throwForce = 6f;
        truck.launchPoint = new GameObject("Launch").transform;
        truck.launchPoint.position = new Vector3(0, 1, 2);
        // Cargo is stored in order; the throw sequence starts from the end of the list.
        truck.objsToThrow.AddRange(cargo);
        truck.delayBeforeThrowSequence = 0.2f;
        truck.timeBetweenThrow = 0.1f;
        return truck;
    }

    [Fact]
    public void EmptyLauncherStaysReadyAndCompletesAtOnce()
    {
        World.Reset();
        bool done = false;
        Launcher launcher = new GameObject("Cannon").AddComponent<Launcher>();
        // The empty sequence calls its callback before StartCoroutine returns, since the coroutine
        // finishes without yielding.
        launcher.StartCoroutine(launcher.LaunchSequence(new GameObject[0], new Vector2(1, 1), 5f, -1f, () => done = true));
        Assert.True(done);

        // A truck with nothing stored ignores its speed and stays ready: the bus that enters is taken in at once,
        // then launched 0.1 s later; during the cooldown that follows, another bus is not taken in.
        LoadingTruck truck = Truck();
        // The truck body moves at 3 along z; the launched bus leaves at the same 3 along the
        // launch point's forward.
        truck.transform.parent.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 3);
        World.Frames(110);
        GameObject bus = Body("Bus", new Vector3(5, 0, 0)), bus2 = Body("Bus 2", new Vector3(5, 0, 0));
        bus.tag = bus2.tag = "bus";
        truck.SendMessage("OnTriggerEnter", bus.GetComponent<Collider>());
        Assert.False(bus.activeSelf);
        // A bus entering the trigger is switched off and put at the launch point, then shows again
        // on the next frame.
        Assert.Equal(truck.launchPoint.position, bus.transform.position);
        World.Frames(1);
        Assert.True(bus.activeSelf);
        truck.SendMessage("OnTriggerEnter", bus2.GetComponent<Collider>());
        // bus2 arrives during the cooldown and is not taken, so it stays active.
        Assert.True(bus2.activeSelf);
        World.Frames(5);
        Assert.Equal(truck.launchPoint.forward * 3f, bus.GetComponent<Rigidbody>().velocity);
    }

    /// <summary>
    /// The two sunset colours; Dawn is the ambient light and Dusk the sky colour of the Sunset
    /// profile.
    /// </summary>
    static readonly Color Dawn = new Color(1f, 0.6f, 0.2f, 1f), Dusk = new Color(0.2f, 0.2f, 0.6f, 1f);

    /// <summary>The level's light manager with its sky dome and profiles as the inspector holds them.</summary>
    static LightManager Lights(out Renderer sky)
    {
        sky = new GameObject("Sky").AddComponent<MeshRenderer>();
        // Cyan is the sky dome's own colour, which comes back when a profile does not change the
        // sky.
        sky.sharedMaterial = new Material(Shader.Find("Sky")) { color = Color.cyan };
        LightManager lights = new GameObject("Lights").AddComponent<LightManager>();
        lights.skyRenderers = new[] { sky };
        lights.startSetting = LightManager.LightType.On;
        lights.startFog = LightManager.FogType.Office;
        // Only On and Sunset have light profiles and only Office and Tornado have fog profiles, so
        // other types show the missing-profile cases.
        lights.lightProfiles.Add(new AmbientLightProfile { type = LightManager.LightType.On, lightColor = Color.white });
        lights.lightProfiles.Add(new AmbientLightProfile { type = LightManager.LightType.Sunset, lightColor = Dawn, changeSkyColor = true, skyColor = Dusk });
        lights.fogProfiles.Add(new FogProfile { type = LightManager.FogType.Office, fogBaseColor = Color.grey, fogDistance = new Vector2(10, 50) });
        lights.fogProfiles.Add(new FogProfile { type = LightManager.FogType.Tornado, fogBaseColor = Color.black, fogDistance = new Vector2(2, 10) });
        return lights;
    }

    [Fact]
    public void FadedLightProfileIsThreeQuartersThereAtItsMidpointAndOffOrMissingProfilesKeepOrClear()
    {
        World.Reset();
        Renderer sky;
        LightManager lights = Lights(out sky);
        World.Frames(1);
        // The true arguments make both changes fade; the fog fade is given 1 s, 50 frames.
        lights.SetAmbientSunset(true);
        lights.SetFog(LightManager.FogType.Tornado, true, 1f);
        // 25 frames is half the fade, and fog end goes from Office's 50 towards Tornado's 10.
        World.Frames(25);
        // EaseOutQuad at half time is 0.75 of the way.
        Near(Color.Lerp(Color.white, Dawn, 0.75f), RenderSettings.ambientLight);
        Near(Color.Lerp(Color.cyan, Dusk, 0.75f), sky.material.color);
        Assert.Equal(Mathf.Lerp(50f, 10f, 0.75f), RenderSettings.fogEndDistance, 3);
        // After 51 frames in all the fade is done: Dawn light and Tornado's fog start of 2.
        World.Frames(26);
        Assert.Equal(Dawn, RenderSettings.ambientLight);
        Assert.Equal(2f, RenderSettings.fogStartDistance);

        // A profile that leaves the sky alone puts back the sky's own colour; Off keeps the light as it is.
        lights.SetAmbientOn(false);
        Assert.Equal(Color.cyan, sky.material.color);
        lights.SetAmbientOff(false);
        Assert.Equal(Color.white, RenderSettings.ambientLight);
        // A fog type with no profile turns the fog off.
        lights.SetFogOverview();
        Assert.False(RenderSettings.fog);
        // A light type with no profile (Night) keeps the current light.
        lights.SetAmbientNight(true);
        World.Frames(5);
        Assert.Equal(Color.white, RenderSettings.ambientLight);
    }

    [Fact]
    public void LightProfilesSwitchAtOnceAndHalosFlickerScrollColoursSquashAndMotionChangeEachFrame()
    {
        World.Reset();
        MainCamera(new Vector3(0, 0, -10));
        Renderer sky;
        LightManager lights = Lights(out sky);
        Light lamp = new GameObject("Lamp").AddComponent<Light>();
        LightFlicker flicker = lamp.gameObject.AddComponent<LightFlicker>();
        // The test expects range to be baseRange + brightScale · sin(time · xScale), checked
        // against Time.time below.
        flicker._light = lamp;
        flicker.baseRange = 5f;
        flicker.brightScale = 2f;
        flicker.xScale = 3f;

        GameObject halo = new GameObject("Halo");
        halo.transform.position = new Vector3(0, 0, 5);
        Renderer quad = new GameObject("Quad").AddComponent<MeshRenderer>();
        quad.transform.parent = halo.transform;
        quad.transform.localPosition = Vector3.zero;
        LightHalo lightHalo = halo.AddComponent<LightHalo>();
        lightHalo.quad = quad.transform;
        lightHalo.scale = 2f;
        // The halo sits at z 5 in front of the camera at z -10, so it should face the camera fully
        // at scale 2.
        lightHalo.lightColor = Color.red;

        Renderer screen = new GameObject("Screen").AddComponent<MeshRenderer>();
        screen.sharedMaterial = new Material(Shader.Find("Unlit"));
        // The texture offset moves at 0.25 per second on y, so after 0.5 s it is 0.125.
        screen.gameObject.AddComponent<ScrollUVs>().uvAnimationRate = new Vector2(0.5f, 0.25f);
        RandomColorSet set = ScriptableObject.CreateInstance<RandomColorSet>();
        set.colors = new[] { Color.magenta };
        screen.gameObject.AddComponent<RandomColor>().colorSet = set;

        Rotate fan = new GameObject("Fan").AddComponent<Rotate>();
        fan.speed = 90f;
        fan.flyShake = fan.startRandomRot = false;
        SineUpDown buoy = new GameObject("Buoy").AddComponent<SineUpDown>();
        buoy.dist = 1f;
        buoy.time = 0.5f;

        GameObject ball = Body("Ball", Vector3.zero);
        Transform mesh = new GameObject("Mesh").transform;
        mesh.parent = ball.transform;
        FauxSquashStretch squash = ball.AddComponent<FauxSquashStretch>();
        squash.meshTransform = mesh;
        squash.velocityRange = new Vector2(0, 100);
        // Speed 20 lies inside velocityRange 0 to 100, which sets the stretch measured at the end.
        ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 20, 0);

        World.Frames(25);
        Assert.Same(lights, RM.lightManager);
        Assert.Equal(Color.white, RenderSettings.ambientLight);
        // With no change asked for, the start settings apply: On light and Office fog ending at
        // 50.
        Assert.True(RenderSettings.fog && RenderSettings.fogEndDistance == 50f);
        // With false the Sunset light and sky take effect at once.
        lights.SetAmbientSunset(false);
        Assert.Equal(Dawn, RenderSettings.ambientLight);
        Assert.Equal(Dusk, sky.material.color);

        Assert.Equal(5f + 2f * Mathf.Sin(Time.time * 3f), lamp.range, 4);
        Assert.Equal(Vector3.one * 2f, quad.transform.localScale);
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        quad.GetPropertyBlock(block);
        Assert.Equal(Color.red, block.GetColor("_Color"));
        Assert.Equal(1f, block.GetFloat("_Alpha"), 3);
        Assert.True(Vector3.Dot(quad.transform.forward, Vector3.forward) > 0.999f);
        // 0.5 s at 0.25 per second gives a y offset of 0.125.
        Assert.Equal(0.125f, screen.material.GetTextureOffset("_MainTex").y, 4);
        screen.GetPropertyBlock(block);
        Assert.Equal(Color.magenta, block.GetColor("_Color"));
        // At 90 degrees per second the fan reaches 45 degrees after 0.5 s and 90 after 1 s.
        Assert.Equal(45f, fan.transform.eulerAngles.y, 2);
        Assert.Equal(1f, buoy.transform.localPosition.y, 2);

        // The halo fades out when the camera is behind it.
        RM.camera.position = new Vector3(0, 0, 20);
        World.Frames(25);
        quad.GetPropertyBlock(block);
        Assert.True(block.GetFloat("_Alpha") < 0.01f);
        Assert.Equal(90f, fan.transform.eulerAngles.y, 2);
        Assert.Equal(0f, buoy.transform.localPosition.y, 2);
        // A fast ball is stretched along its motion to the squash ratio, and thinned to match.
        Assert.Equal(1.35f, mesh.parent.localScale.y, 2);
        Assert.Equal(0.65f, mesh.parent.localScale.x, 2);
    }

    /// <summary>The collision materials, as the start registers them.</summary>
    static Material[] CollisionMaterials()
    {
        // Both are loaded from the project's Resources folder: index 0 for outer walls, index 1
        // for camera walls.
        return new[] { Resources.Load<Material>("Materials/Collision"), Resources.Load<Material>("Materials/CollisionCamera") };
    }

    [Fact]
    public void CollisionSplineBakesWallsAndHoverSpringsRopeHookAndPathMoveWhatTheyDrive()
    {
        World.Reset();
        Material outer = CollisionMaterials()[0];
        CollisionSpline walls = new GameObject("Walls").AddComponent<CollisionSpline>();
        // The new component's spline has its first two nodes set, giving one segment to bake.
        SplineNode[] nodes = walls.CreateCollisionSplineComponent().GetComponent<Spline>().SplineNodes;
        nodes[0].Position = new Vector3(0, 2, 0);
        nodes[1].Position = new Vector3(3, 5, 4);
        walls.BakeAllComponents();
        // After the rebake the check still finds a single outer wall, not one per bake.
        walls.BakeAllComponents(); // a rebake replaces the walls

        Assert.Equal("OuterCollision", walls.name);
        CollisionWall wall = walls.GetComponentsInChildren<CollisionWall>().Single(w => w.name == "CollisionWall Outer");
        // The nodes (0,2,0) and (3,5,4) meet the ground plane as (0,0) and (3,4); the wall is
        // centred at their midpoint (1.5, 0, 2) with its height dropped.
        Assert.Equal(new Vector3(1.5f, 0, 2), wall.transform.position);
        // Its forward is the segment direction (3,4) divided by the length 5, which gives (0.6, 0,
        // 0.8), and the z scale of 5 is that same length.
        Assert.True(Vector3.Distance(new Vector3(0.6f, 0, 0.8f), wall.transform.forward) < 1e-4f);
        Assert.True(Vector3.Distance(new Vector3(0.4f, 80, 5), wall.transform.localScale) < 1e-4f);
        Assert.Equal((int)CollisionSplineComponent.CollisionLayer.HoleBlocker, wall.gameObject.layer);
        Assert.Same(outer, wall.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.NotNull(wall.GetComponent<BoxCollider>());
        GameObject sky = GameObject.Find("CollisionSky");
        Assert.Equal(new Vector3(0, 40, 0), sky.transform.position);
        Assert.Equal((int)CollisionSplineComponent.CollisionLayer.Sky, sky.layer);

        Rigidbody low = Body("Low Drone", Vector3.zero).GetComponent<Rigidbody>(), high = Body("High Drone", new Vector3(0, 4, 0)).GetComponent<Rigidbody>();
        foreach (Rigidbody r in new[] { low, high })
        {
            Hover h = r.gameObject.AddComponent<Hover>();
            h.hoverHeight = 2f;
            // With heightWobble 0 the target height is exactly 2: the drone at y 0 is below it and
            // the one at y 4 above it.
            h.heightWobble = 0f;
        }
        // Only the high drone is tilted 30 degrees on z and has the stabilizer that must turn it
        // back.
        high.rotation = Quaternion.Euler(0, 0, 30);
        high.gameObject.AddComponent<HoverStabilizer>();

        Transform root = new GameObject("Bag").transform, flap = new GameObject("Flap").transform;
        flap.parent = root;
        flap.localPosition = Vector3.up;
        SpringJoints jiggle = root.gameObject.AddComponent<SpringJoints>();
        jiggle.root = root;
        // One spring joint holds the flap at its local offset of one unit above the root.
        jiggle.joints = new[] { new SpringJointTransform { joint = flap, spring = new SpringVector3() } };

        Transform start = new GameObject("Rod").transform, end = new GameObject("Lure").transform;
        start.position = new Vector3(0, 5, 0);
        end.position = new Vector3(2, 5, 0);
        SimpleRope rope = new GameObject("Line").AddComponent<SimpleRope>();
        rope.startPoint = start;
        rope.endPoint = end;
        FishingHook hook = rope.gameObject.AddComponent<FishingHook>();
        hook.rope = rope;
        hook.target = new GameObject("Fish");
        // The fish starts on the lure's position at the end of the rope.
        hook.target.transform.position = new Vector3(2, 5, 0);

        Spline path = new GameObject("Path").AddComponent<Spline>();
        path.interpolationMode = Spline.InterpolationMode.Linear;
        path.AddSplineNode();
        path.AddSplineNode().transform.position = new Vector3(10, 0, 0);
        FollowPath car = new GameObject("Car").AddComponent<FollowPath>();
        car.path = path;
        car.speed = 50f;
        // The path is a straight line from the origin to (10,0,0), and the car starts moving on
        // Awake.
        car.moveOnAwake = true;

        World.Frames(1);
        // Below its height the spring lifts, above it pushes down; a tilted body is turned back upright.
        Assert.True(low.velocity.y > 3f);
        Assert.True(high.velocity.y < -3f);
        Assert.True(high.angularVelocity.z < -0.2f);
        World.Frames(49);
        Assert.True(Vector3.Distance(new Vector3(0, 1, 0), flap.position) < 0.01f);
        Transform mid = rope.transform.Find("Line Midpoint");
        // The rope runs from (0,5) to (2,5), so its midpoint is at x 1 and sags 1.5 below the ends
        // to y 3.5.
        Assert.True(Vector3.Distance(new Vector3(1, 3.5f, 0), mid.position) < 0.01f);
        LineRenderer line = rope.GetComponent<LineRenderer>();
        Assert.Equal(start.position, line.GetPosition(0));
        // The line has ten points, 0 through 9, with the ends on the rod and the lure.
        Assert.Equal(end.position, line.GetPosition(9));
        Assert.True(line.GetPosition(4).y < 4f);
        Assert.True(Vector3.Distance(new Vector3(5, 0, 0), car.transform.position) < 0.01f);
        Assert.True(Vector3.Dot(car.transform.forward, Vector3.right) > 0.999f);

        // The jiggle lags a moved root by at most half the gap; the hook's line follows the fish until it is pulled under.
        root.position = new Vector3(5, 0, 0);
        hook.target.transform.position = new Vector3(3, 0, 0);
        World.Frames(1);
        Assert.InRange(flap.position.x, 2f, 3f);
        Assert.Equal(new Vector3(3, 0, 0), end.position);
        // Lowering the fish to y -2 pulls it under, and the lure end then goes back to the rod.
        hook.target.transform.position = new Vector3(3, -2, 0);
        World.Frames(1);
        Assert.Equal(start.position, end.position);
    }

    [Fact]
    public void CameraCollisionSplineIsNamedForItsCamerasAndBuildsABufferWall()
    {
        World.Reset();
        Material camera = CollisionMaterials()[1];
        CollisionSpline camWalls = new GameObject("Camera Walls").AddComponent<CollisionSpline>();
        camWalls.CameraCollision = camWalls.gameObject.AddComponent<SetCollisionOnCameraMove>();
        // Cameras 0 and 2 are switched on, and the baked object is named from those indices as
        // "02Collision".
        camWalls.CameraCollision.cameras = new[] { true, false, true };
        camWalls.CreateCollisionSplineComponent();
        camWalls.BakeAllComponents();
        Assert.Equal("02Collision", camWalls.name);
        // Only the buffer wall is exterior; it is put on layer 0 and uses the camera collision
        // material.
        CollisionWall buffer = camWalls.GetComponentsInChildren<CollisionWall>().Single(w => w.IsExterior);
        Assert.Equal("CollisionWall CameraBuffer", buffer.name);
        Assert.Equal(new Vector3(0.4f, 0, 1), buffer.transform.position);
        Assert.Equal(0, buffer.gameObject.layer);
        Assert.Same(camera, buffer.GetComponent<MeshRenderer>().sharedMaterial);
    }
}
