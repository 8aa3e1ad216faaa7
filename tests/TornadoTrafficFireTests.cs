/*
 * Builds the tornado, traffic, fire and fireworks set pieces in code, loads them and checks them
 * frame by frame through World, by positions, velocities, flags, playing audio and captured log
 * text. Scene plays the first delivery level until play has begun, unless told not to, and then
 * loads the pieces beside it. Small factory helpers give each piece the rigidbodies, colliders,
 * FallStates and child transforms it needs. The tornado tests share the static tornado and
 * completed fields. TornadoLevel fills them only when its Scene callback runs, so they are read
 * only after Scene returns.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Object = UnityEngine.Object;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>The tornado, traffic, fire and fireworks levels.</summary>
public class TornadoTrafficFireTests
{
    /// <summary>The first delivery's level played until the hole is open (the round's own start), then the set
    /// pieces of build loaded beside it, every field set before Awake as a scene holds them. Without a level,
    /// build is the only scene.</summary>
    static void Scene(Action build, bool inLevel = true)
    {
        World.Reset();
        // build is not run here; it runs when "setpieces" is loaded further down, so locals a test
        // assigns inside it stay null until Scene's load has run.
        EngineHost.RegisterScene("setpieces", build);
        if (inLevel)
        {
            UnitySceneManager.LoadScene(Boot.DeliveryScenes[0]);
            // Waits up to 200 frames for the calendar's location holder to show before pressing
            // its button; pressing earlier would find no calendar.
            World.Until(() => RM.calendar != null && RM.calendar.locationHolder.activeSelf, 200);
            RM.calendar.calendarButton.Do();
            // Up to 300 frames for play to start and the camera to stop moving, so the set pieces
            // load into a settled round.
            World.Until(() => RM.levelSettings.GetIsPlaying() && !RM.cameraManager.GetMoving(), 300);
        }
        // Additive keeps the level's hole and cameras loaded next to the pieces; without a level,
        // Single makes the pieces the whole world.
        UnitySceneManager.LoadScene("setpieces", inLevel ? UnityEngine.SceneManagement.LoadSceneMode.Additive : UnityEngine.SceneManagement.LoadSceneMode.Single);
        // One frame lets the freshly loaded objects start up before any assertion reads them.
        World.Frames(1);
    }

    static void MoveHole(Vector3 to)
    {
        RM.holeMovement.TeleportTo(to);
        // A frame after the teleport lets anything tracking the hole see its new position.
        World.Frames(1);
    }

    /// <summary>The hole swallows f: the test plays the fall that the stand-in has no solver for.</summary>
    static void Swallow(FallState f)
    {
        // Eight units straight under the hole, moving down, so the next frame treats the object as
        // having fallen in.
        f.transform.position = RM.holePos + Vector3.down * 8;
        f.GetRigidbody().velocity = Vector3.down;
        World.Frames(1);
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPos = default(Vector3))
    {
        GameObject g = new GameObject(name);
        // worldPositionStays false keeps local values, so localPos is measured from the parent.
        g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = localPos;
        return g;
    }

    static Rigidbody Rb(Component c) { return c.GetComponent<Rigidbody>(); }
    static Rigidbody Rb(GameObject g) { return g.GetComponent<Rigidbody>(); }

    static GameObject Body(string name, Vector3 pos, GameObject parent = null)
    {
        // Child leaves g at its parent's origin; the world position set next overrides that, so
        // pos is world space with or without a parent.
        GameObject g = parent == null ? new GameObject(name) : Child(parent, name);
        g.transform.position = pos;
        g.AddComponent<Rigidbody>();
        g.AddComponent<BoxCollider>();
        return g;
    }

    /// <summary>A level object: rigidbody, collider and FallState (frozen until that camera when given).</summary>
    static FallState Prop(string name, Vector3 pos, GameObject parent = null, bool shadow = false, int freezeUntilCamera = 0)
    {
        FallState f = Body(name, pos, parent).AddComponent<FallState>();
        f.hasShadow = shadow;
        f.freezeUntilCamera = freezeUntilCamera;
        return f;
    }

    // ---- Tornado ----

    static Tornado tornado;
    /// <summary>
    /// Counts firings of the tornado's onCompleteEvent; TornadoLevel zeroes it, and the tests
    /// expect 0 until the end, then exactly 1.
    /// </summary>
    static int completed;

    static TornadoDestructable Destructable(string name, Vector3 pos, TornadoDestructable.RampTime react)
    {
        GameObject g = new GameObject(name);
        g.transform.position = pos;
        TornadoDestructable d = g.AddComponent<TornadoDestructable>();
        d.reactTime = react;
        d.onDestructEvent = new UnityEvent();
        // The piece sits one unit above the destructable and is parented to it; tests read its
        // rigidbody to see whether destruction released and launched it.
        d.destructedFallStates.Add(Prop(name + " Piece", pos + Vector3.up, g));
        return d;
    }

    /// <summary>The tornado level's set piece: the tornado (its ForceManager on the same object, a pull toward its
    /// force point, disabled until the sequence), its camera controller, the destructables of both stages, and
    /// the level's light manager.</summary>
    static void TornadoLevel(float maxTime, TornadoDestructable.RampTime react)
    {
        completed = 0;
        LightManager light = new GameObject("Lights").AddComponent<LightManager>();
        light.skyRenderers = new Renderer[0];
        light.fogProfiles.Add(new FogProfile { type = LightManager.FogType.TornadoAction });
        GameObject t = new GameObject("Tornado");
        t.AddComponent<ForceManager>();
        tornado = t.AddComponent<Tornado>();
        tornado.maxTornadoTime = maxTime;
        tornado.mesh = Child(t, "Mesh").transform;
        tornado.mesh.localScale = new Vector3(2, 8, 2);
        // The force point sits one unit above the tornado root; the pull acts from there.
        tornado.force = Child(t, "Force", Vector3.up);
        PointForce pull = tornado.force.AddComponent<PointForce>();
        pull.Magnitude = 20;
        pull.FalloffMax = 30;
        // The pull starts disabled, which is why the cow is expected to rest until the rotors are
        // collected.
        pull.enabled = false;
        // The pull is the only generator, and no masks are given.
        tornado.forceGens = new ForceGenerator[] { pull };
        tornado.forceMasks = new ForceMask[0];
        tornado.dirtParticles = Child(t, "Dirt").AddComponent<ParticleSystem>();
        tornado.onCompleteEvent = new UnityEvent();
        tornado.onCompleteEvent.AddListener(() => completed++);
        tornado.preTornadoObject = Child(t, "Pre");
        tornado.duringTornadoObject = Child(t, "During");
        tornado.tornadoEffect = new GameObject("Tornado Effect").AddComponent<TornadoEffect>();
        tornado.tornadoEffect.followsHole = true;
        tornado.tornadoEffect.mat = new Material(Shader.Find("Tornado"));
        TornadoCameraController cc = Child(t, "Cam Controller").AddComponent<TornadoCameraController>();
        cc.holder = Child(cc.gameObject, "Holder").transform;
        cc.cam = Child(cc.holder.gameObject, "Cam").AddComponent<Camera>();
        cc.cam.gameObject.AddComponent<HandheldCamera>();
        cc.rotSpring = new SpringFloat();
        cc.backBTC = new GameObject("Back View").AddComponent<ButtonToCam>();
        cc.backBTC.cam = cc.backBTC.gameObject.AddComponent<Camera>();
        tornado.camController = cc;
        tornado.destructableStageOne = new[] { Destructable("Barn", new Vector3(10, 0, 0), react) };
        tornado.destructableStageTwo = new[] { Destructable("Silo", new Vector3(-10, 0, 0), react) };
    }

    /// <summary>The hole swallows the rotors (HoleContents calls OnCollectRotor for each).</summary>
    static void CollectRotors()
    {
        // One OnCollectRotor call per required rotor, then a frame for activation to take effect;
        // with zero required, nothing is called.
        for (int i = 0; i < tornado.numRotorsRequired; i++) tornado.OnCollectRotor();
        World.Frames(1);
    }

    [Fact]
    public void TornadoFollowsTheHolePullsBodiesAndEndsWhenTheDestructablesAreGone()
    {
        Rigidbody cow = null;
        Scene(() =>
        {
            TornadoLevel(18, TornadoDestructable.RampTime.Short);
            cow = Body("Cow", new Vector3(0, 0, 8)).GetComponent<Rigidbody>();
        });
        World.Frames(2);
        // Two frames in and no rotors collected, the disabled pull leaves the cow untouched.
        Assert.Equal(Vector3.zero, cow.velocity);

        CollectRotors();
        Assert.True(tornado.GetActivated());
        Assert.True(AudioController.IsPlaying("mus_rapideyemovement"));
        Assert.Single(Object.FindObjectsOfType<AudioObject>(), o => o.audioID == "Tornado" && o.IsPlaying());
        // Activation is expected to switch to camera index 1.
        Assert.Equal(1, RM.cameraManager.GetIndex());
        World.Frames(3);
        // The cow starts at z = 8, on the +z side of the force point, so a pull toward it gives a
        // negative z velocity.
        Assert.True(cow.velocity.z < 0, "the tornado's generator pulls the cow toward it");

        // World.Log returns the log text written while the action runs; the hole moves onto the
        // barn at x = 10 and 20 frames pass.
        string log = World.Log(() => { MoveHole(new Vector3(10, 0, 0)); World.Frames(20); });
        Assert.True(Vector3.Distance(tornado.transform.position, RM.holePos) < 0.5f, "the tornado follows the hole");
        Assert.Contains("Barn Destructed!", log);
        Rigidbody barnPiece = tornado.destructableStageOne[0].destructedFallStates[0].GetRigidbody();
        Assert.False(barnPiece.isKinematic);
        Assert.True(barnPiece.velocity.x < 0, "the piece is launched toward the hole");
        World.Frames(30);
        Assert.Equal(0, completed);
        // After stage one falls, the current camera target is expected to be the back view's
        // camera.
        Assert.Same(tornado.camController.backBTC.cam, RM.cameraManager.GetCurrentTarget());

        // The hole moves to the silo at x = -10; 60 frames give the tornado time to follow and
        // break it.
        log = World.Log(() => { MoveHole(new Vector3(-10, 0, 0)); World.Frames(60); });
        Assert.Contains("Silo Destructed!", log);
        Assert.Equal(1, completed);
        Assert.False(tornado.GetActivated());
        Assert.False(AudioController.IsPlaying("mus_rapideyemovement"));
        Assert.False(tornado.duringTornadoObject.activeSelf);
        Assert.True(RM.holeScale.GetIsHidden());
        // Finishing the tornado is expected to record the boss-fight achievement as 1.
        Assert.Equal(1, DataManager.GetAchievement("WIN_BOSS_FIGHT"));
    }

    [Fact]
    public void ATrailThatStartsActiveFadesOutBeforeItEverHadASound()
    {
        Scene(() => { TornadoLevel(18, TornadoDestructable.RampTime.Short); tornado.tornadoEffect.startActive = true; });
        tornado.tornadoEffect.SetTrail(false);
        World.Frames(150);                               // trailFadeTime is 2 s
        // After the fade, the trail material's _Amount is expected at exactly zero.
        Assert.Equal(0f, tornado.tornadoEffect.mat.GetFloat("_Amount"));
    }

    [Fact]
    public void TornadoForcesStuckDestructablesAfterTheFailsafeAndEndsWhenTimeRunsOut()
    {
        Scene(() => TornadoLevel(80, TornadoDestructable.RampTime.Infinite));
        // Game time runs ten times faster, so the 60 s failsafe and the 80 s limit come within a
        // few hundred frames.
        Time.timeScale = 10;
        TornadoDestructable barn = tornado.destructableStageOne[0];
        CollectRotors();
        MoveHole(barn.transform.position);
        // 290 frames land just short of the failsafe; the 15 frames that follow cross it, so the
        // pair brackets the moment it fires.
        World.Frames(290);
        Assert.False(barn.GetDestructed(), "an Infinite destructable never breaks on its own");

        World.Frames(15);
        Assert.True(barn.GetDestructed(), "after 60 s the stage-one failsafe forces it");
        Assert.True(barn.destructedFallStates[0].GetRigidbody().velocity.y > 8, "a forced piece gets the extra lift");
        Assert.Same(tornado.camController.backBTC.cam, RM.cameraManager.GetCurrentTarget());
        Assert.Equal(0, completed);

        // 110 more frames pass the 80 s maxTornadoTime; the tornado must complete once with the
        // silo still standing.
        string log = World.Log(() => World.Frames(110));
        Assert.Contains("Tornado ran out of time", log);
        Assert.Equal(1, completed);
        Assert.False(tornado.destructableStageTwo[0].GetDestructed());
    }

    [Fact]
    public void AnInstantContainerReleasesItsPiecesWhenTheTornadoReachesIt()
    {
        Scene(() =>
        {
            TornadoLevel(18, TornadoDestructable.RampTime.Instant);
            // A Container destructable with Instant timing is expected to break as soon as the
            // tornado reaches it.
            tornado.destructableStageOne[0].type = TornadoDestructable.DestructionType.Container;
        });
        TornadoDestructable barn = tornado.destructableStageOne[0];
        CollectRotors();
        string log = World.Log(() => { MoveHole(barn.transform.position); World.Frames(5); });
        Assert.Contains("Barn Destructed!", log);
        Assert.False(barn.destructedFallStates[0].GetRigidbody().isKinematic, "the container's piece is released");
    }

    // ---- Traffic ----

    /// <summary>A car at x on a straight lane from x = -10 to 10, at a steady speed of 1.</summary>
    static TrafficCarSimple LaneCar(float x)
    {
        // The car is frozen until camera 99; height 0.5 puts it above the lane line at y = 0.
        TrafficCarSimple car = Prop("Car", new Vector3(x, 0.5f, 0), null, false, 99).gameObject.AddComponent<TrafficCarSimple>();
        car.laneSpline = new GameObject("Lane").AddComponent<Spline>();
        // Linear interpolation between two nodes makes the lane the straight segment from x = -10
        // to x = 10.
        car.laneSpline.interpolationMode = Spline.InterpolationMode.Linear;
        car.laneSpline.AddSplineNode().transform.position = new Vector3(-10, 0, 0);
        car.laneSpline.AddSplineNode().transform.position = new Vector3(10, 0, 0);
        car._data = ScriptableObject.CreateInstance<TrafficCarData>();
        // A flat curve of 1 across 0 to 1 keeps the speed factor constant along the whole lane.
        car._data.splineSpeedCurve = AnimationCurve.Linear(0, 1, 1, 1);
        car._data.baseSpeed = 1;
        return car;
    }

    static TrafficCarManager Rush(TrafficCarSimple car)
    {
        TrafficCarManager rush = new GameObject("Traffic").AddComponent<TrafficCarManager>();
        rush.trafficCars = new[] { car };
        // The manager waits 0.5 s before it sends its cars.
        rush.delay = 0.5f;
        return rush;
    }


    static Scooter MakeScooter(Vector3 pos, GameObject payload)
    {
        GameObject g = Prop("Scooter", pos).gameObject;
        Scooter s = g.AddComponent<Scooter>();
        s.frontWheel = Child(g, "Front Wheel", new Vector3(0, 0, 0.5f)).transform;
        s.frontWheel.gameObject.AddComponent<WheelCollider>();
        s.backWheel = Child(g, "Back Wheel", new Vector3(0, 0, -0.5f)).transform;
        s.backWheel.gameObject.AddComponent<WheelCollider>();
        // One transform serves as centre of mass, steering case and wheel case.
        s.centerOfMass = s.steeringCase = s.wheelCase = Child(g, "Case").transform;
        s.stabilizer = g.AddComponent<HoverStabilizer>();
        s.accCurve = AnimationCurve.Linear(0, 1, 1, 1);
        s.characterAnimator = Child(g, "Rider").AddComponent<Animator>();
        // Without a payload the scooter gets an empty array rather than null.
        s.payload = payload == null ? new GameObject[0] : new[] { payload };
        return s;
    }

    [Fact]
    public void TrafficRushesTheLanesScootersRideTheBalloonComesDownAndTheTruckSpills()
    {
        TrafficCarSimple car = null;
        ScooterTrafficAI rider = null;
        GameObject box = null, balloon = null, cop = null;
        TrafficTruckJack truck = null;
        TrafficCarManager rush = null;
        Scene(() =>
        {
            car = LaneCar(0f);
            // Push-off force 3 matches the later check that the car leaves the lane end faster
            // than 2.9 along x.
            car._data.pushOffEndOfSplineForce = 3;
            rush = Rush(car);

            box = Prop("Pizza Box", new Vector3(0, 0.8f, 5)).gameObject;
            Scooter scooter = MakeScooter(new Vector3(0, 0.3f, 5), box);
            // true keeps the box's world position while it rides on the scooter; the flip is
            // expected to unparent it.
            box.transform.SetParent(scooter.transform, true);
            rider = scooter.gameObject.AddComponent<ScooterTrafficAI>();
            rider.startX = -10;
            rider.endX = 10;
            rush.gameObject.AddComponent<TrafficLevelManager>().scooter = scooter.gameObject;

            balloon = Body("Balloon", new Vector3(20, 3, 0));
            balloon.AddComponent<ConfigurableJoint>();
            TrafficHotAirBalloon b = balloon.AddComponent<TrafficHotAirBalloon>();
            b.balloonRigidbody = Rb(balloon);
            // The grab point is 2.5 below the balloon centre at y = 3, so at world y = 0.5, one
            // unit above the cop at y = -0.5.
            b.grabPoints = new[] { new TrafficHotAirBalloonGrabPoint { pointTransform = Child(balloon, "Grab Point", new Vector3(0, -2.5f, 0)).transform } };
            Child(b.grabPoints[0].pointTransform.gameObject, "Grab Handle");
            cop = Prop("Raccoon Cop", new Vector3(20, -0.5f, 0)).gameObject;
            cop.AddComponent<Stunnable>();
            Child(cop, "Model").AddComponent<Animator>();
            cop.AddComponent<RaccoonCopGrabber>();
            QuadcopterBigBoy boss = new GameObject("Big Boy").AddComponent<QuadcopterBigBoy>();
            boss._q = Child(boss.gameObject, "Drone").AddComponent<QuadcopterBehavior>();
            boss._q.enabled = false; // the drone's flight is another issue's; here the boss only waits idle
            // Idle and hovering targets are the same transform, so the boss holds still whichever
            // state it is in.
            boss.idlePositionTarget = boss.hoveringPositionTarget = boss.transform;

            truck = new GameObject("Donut Truck").AddComponent<TrafficTruckJack>();
            truck.truckAnimator = truck.gameObject.AddComponent<Animator>();
            truck.jack = Body("Jack", new Vector3(30, 0.5f, 0)).transform;
            truck.contentsLauncher = truck.gameObject.AddComponent<Launcher>();
            truck.contentsLauncher.launchPoint = Child(truck.gameObject, "Launch Point", Vector3.up).transform;
            truck.contentsLauncher.additionalLaunchPoints = new Transform[0];
            truck.contentsLauncher.soundEffect = "";
            // The donut is a child of the truck and is cloned for each launch; the clones are
            // counted as "Donut(Clone)".
            truck.objectToLaunch = Body("Donut", new Vector3(30, 1, 0), truck.gameObject);
            truck.numToLaunch = 3;
            // Both ends are 0.1 s, so launches are evenly spaced; launch force ranges from 2 to 4,
            // hence the later speed floor of 2.
            truck.timeBetweenLaunch = new Vector2(0.1f, 0.1f);
            truck.launchForce = new Vector2(2, 4);
            truck.heroDonut = Body("Hero Donut", new Vector3(30, 1, 0), truck.gameObject);
        });

        // Collecting the balloon starts the rush and its music.
        rush.OnCollectHotAirBalloon();
        World.Frames(1);
        Assert.True(AudioController.IsPlaying("mus_rapideyemovement"));
        World.Frames(30);
        Assert.True(car.GetIsDriving());
        // Waits up to 200 frames: from x = 0 to x = 10 at speed 1 is about 10 s of game time.
        World.Until(() => !car.GetIsDriving(), 200);
        Assert.True(car.transform.position.x > 9.9f, "the car ran to the lane's end");
        Assert.False(Rb(car).isKinematic);
        Assert.True(Rb(car).velocity.x > 2.9f, "then it is pushed off the end");
        World.Frames(1);
        Assert.False(AudioController.IsPlaying("mus_rapideyemovement"));

        // The scooter starts inactive and is expected to appear only once the camera moves on.
        Assert.False(rider.gameObject.activeSelf);
        RM.cameraManager.NextCamera();
        World.Frames(5);
        Assert.True(rider.gameObject.activeSelf, "camera 1 brings the scooter in");
        Assert.True(Rb(rider).velocity.z > 0, "its AI gives it gas");
        // x = 11 is past endX 10, so the AI is expected to wrap the scooter back to startX -10 on
        // the next frame.
        rider.transform.position = new Vector3(11, 0.3f, 5);
        World.Frames(1);
        Assert.Equal(-10, rider.transform.position.x);
        // SendMessage calls OnTriggerEnter directly with the hole's top trigger, as a real contact
        // with the hole would.
        string log = World.Log(() => rider.SendMessage("OnTriggerEnter", RM.holeTriggerTop.GetComponent<Collider>()));
        Assert.Contains("Scooter flipped!", log);
        Assert.True(Rb(rider).velocity.y > 0);
        Assert.Null(box.transform.parent);

        // At startup the cop is expected to be fixed-jointed to the balloon's rigidbody.
        Assert.Same(Rb(balloon), cop.GetComponent<FixedJoint>().connectedBody);
        // Lowering the balloon to y = 0.5 brings its grab point to y = -2, below the cop.
        balloon.transform.position = new Vector3(20, 0.5f, 0);
        log = World.Log(() => World.Frames(2));
        Assert.Contains("Balloon was successfully pulled down", log);
        // == null uses Unity's overloaded equality, which is true for a destroyed component.
        Assert.True(balloon.GetComponent<ConfigurableJoint>() == null);

        // Lowering the jack from 0.5 to 0 should trip the truck's fall.
        truck.jack.position = new Vector3(30, 0, 0);
        World.Frames(1);
        Assert.True(truck.truckAnimator.GetBool("Fall"));
        truck.SendMessage("OnFallAnimationEvent"); // the fall animation's event
        World.Frames(20);
        // All three clones must be moving at least 2, the low end of launchForce.
        Assert.Equal(3, Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == "Donut(Clone)" && r.velocity.magnitude >= 2));
        Assert.True(Rb(truck.heroDonut).velocity.magnitude >= 2, "the hero donut goes last");
    }

    [Fact]
    public void ALaneCarAtTheLaneStartAlsoRunsToTheEndAndTheRushEnds()
    {
        TrafficCarSimple car = null;
        TrafficCarManager rush = null;
        Scene(() =>
        {
            car = LaneCar(-10f);
            rush = Rush(car);
        });
        // A car placed at the lane's first node is expected to start at spline position 0.
        Assert.Equal(0, car.currentSplinePos);
        rush.OnCollectHotAirBalloon();
        World.Frames(30);
        Assert.True(car.GetIsDriving());
        // 400 frames here against 200 in the earlier test, since the car covers 20 units of lane
        // instead of 10.
        World.Until(() => !car.GetIsDriving(), 400);
        Assert.True(car.transform.position.x > 9.9f, "the car ran to the lane's end");
        World.Frames(1);
        Assert.False(AudioController.IsPlaying("mus_rapideyemovement"));
    }

    [Fact]
    public void CarsStopForTheOneAheadOrWhenTheHoleLeavesAndAScooterBacksOffAWall()
    {
        TrafficCarAI back = null, front = null;
        Scooter scooter = null;
        TrafficCar van = null;
        Scene(() =>
        {
            back = Body("Back Car", new Vector3(0, 0.5f, 0)).AddComponent<TrafficCarAI>();
            front = Body("Front Car", new Vector3(-1.5f, 0.5f, 0)).AddComponent<TrafficCarAI>();
            back.checkToPullForward = front.checkToPullForward = true;
            scooter = MakeScooter(new Vector3(0, 0.3f, 10), null);
            scooter.gameObject.AddComponent<ScooterAI>().mode = ScooterAI.AIMode.AI;
            Body("Wall", new Vector3(0, 0.3f, 11));
            van = Body("Van", new Vector3(0, 0.5f, -10)).AddComponent<TrafficCar>();
            van.carModel = Child(van.gameObject, "Model").transform;
            van.holeCausesDrive = true;
            van.driveAccelerationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        }, false);
        // The hole sits 0.5 along x from the van, close enough to count as touching it.
        RM.holePos = new Vector3(0.5f, 0, -10);
        World.Frames(2);
        // The front car is only 1.5 away along -x, too close, so the back car stays put.
        Assert.Equal(Vector3.zero, Rb(back).velocity);
        Assert.True(Rb(front).velocity.x < 0, "the front car pulls forward (-right)");
        Assert.True(Rb(scooter).velocity.z < 0, "a wall close ahead makes the scooter reverse");

        // Moving the front car to x = -5 widens the gap from 1.5 to 5, which is expected to let
        // the back car pull forward.
        front.transform.position = new Vector3(-5, 0.5f, 0);
        World.Frames(1);
        Assert.True(Rb(back).velocity.x < 0, "with the way clear it goes");

        World.Frames(20);
        Rigidbody vanBody = Rb(van);
        // With the hole at +x of the van, driving away means a negative x velocity.
        Assert.True(vanBody.velocity.x < 0, "the hole touching the van makes it drive away from it");
        // The hole moves 10 units off the van; afterwards the velocity must not change over five
        // frames, so the van coasts.
        RM.holePos = new Vector3(10, 0, -10);
        World.Frames(10);
        Vector3 coasting = vanBody.velocity;
        World.Frames(5);
        Assert.Equal(coasting, vanBody.velocity);
    }

    // ---- Fire and fireworks ----

    /// <summary>The flare the hole throws up: it reaches what stands over the hole on the "Fall" layer.</summary>
    static FireFlare Flare()
    {
        FireFlare flare = new GameObject("Fire Flare").AddComponent<FireFlare>();
        flare.flare = Child(flare.gameObject, "Flare").transform;
        flare.flareHeightCurve = AnimationCurve.Linear(0, 1, 1, 1);
        // The mask has only the "Fall" layer's bit set, so objects put on that layer are the ones
        // the flare reaches.
        flare.flareRaycastMask = 1 << LayerMask.NameToLayer("Fall");
        return flare;
    }

    static GameObject Conductor(string name, Vector3 pos)
    {
        // The "conductor" tag marks the objects a LightningStrike can jump to.
        GameObject g = new GameObject(name) { tag = "conductor" };
        g.transform.position = pos;
        return g;
    }

    [Fact]
    public void AFlareSetsTheTreeBurningFireSpreadsRocketsFlyAndTheGiftShopForcesTheWin()
    {
        FallState tree = null, torch = null, kindling = null, shopState = null;
        GameObject[] leaves = new GameObject[2];
        Rocket rocket = null;
        FlameTrigger flame = null;
        GameObject crow = null, chunk = null, platform = null, corn = null, near = null, next = null, far = null;
        FireworksCrowTrigger crows = null;
        FireworksOverlook overlook = null;
        LightningStrike bolt = null;
        Scene(() =>
        {
            Flare();
            tree = Prop("Joshua Tree", new Vector3(0, 1, 0));
            tree.gameObject.layer = LayerMask.NameToLayer("Fall");
            tree.gameObject.AddComponent<JoshuaTree>().leaves = leaves;
            // Two leaves at x = -1 and x = 1, y = 2, parented to the tree and frozen until camera
            // 99; burning is expected to detach them.
            for (int i = 0; i < 2; i++) leaves[i] = Prop("Leaf " + i, new Vector3(i * 2 - 1, 2, 0), tree.gameObject, false, 99).gameObject;
            FlammableObjectDispenser fruit = tree.gameObject.AddComponent<FlammableObjectDispenser>();
            fruit.obj = Body("Burning Fruit", new Vector3(0, 3, 0));
            fruit.spawnPosition = Child(tree.gameObject, "Spawn", Vector3.up * 2).transform;
            fruit.anim = tree.gameObject.AddComponent<Animation>();
            torch = Prop("Torch", new Vector3(5, 0.5f, 5));
            // The "fire" tag makes the torch set the hole on fire when swallowed.
            torch.tag = "fire";
            kindling = Prop("Kindling", new Vector3(-5, 0.5f, 5));
            // "flammable" marks the kindling as fuel for the burning hole.
            kindling.tag = "flammable";

            rocket = Body("Rocket", new Vector3(10, 0.5f, 0)).AddComponent<Rocket>();
            rocket.fuseTime = 0.5f;
            rocket.fuseParticles = Child(rocket.gameObject, "Fuse").AddComponent<ParticleSystem>();
            rocket.onRocketExplode = new UnityEvent();
            flame = Body("Match Flame", new Vector3(10, 0.5f, 0)).AddComponent<FlameTrigger>();
            crows = Body("Crow Ledge", new Vector3(10, 8, 0)).AddComponent<FireworksCrowTrigger>();
            FallState perched = Prop("Crow", new Vector3(10, 8.5f, 0), null, false, 99);
            // A pinned, frozen crow stays on its ledge until the firework scares it.
            perched.isPinned = true;
            crow = perched.gameObject;
            Animation anim = crow.AddComponent<Animation>();
            // Empty clips stand under each name the crow's animation might play.
            foreach (string clip in new[] { "Front", "Back", "Idle", "BirdKick" }) anim.AddClip(new AnimationClip(), clip);
            crow.AddComponent<BunnyAnimator>().idleAnimName = "";
            crows.crows = new[] { crow };

            overlook = new GameObject("Overlook").AddComponent<FireworksOverlook>();
            platform = overlook.platform = Prop("Platform", new Vector3(-10, 5, 0), null, true, 99).gameObject;
            chunk = overlook.chunk1 = Prop("Chunk 1", new Vector3(-10, 5, 1), null, true, 99).gameObject;
            overlook.chunk2 = Prop("Chunk 2", new Vector3(-10, 5, -1), null, true, 99).gameObject;
            overlook.overlookProps = new[] { Prop("Nest", new Vector3(-10, 5.5f, 0), null, true, 99).gameObject };
            overlook.seagAnim = overlook.gameObject.AddComponent<Animator>();
            overlook.fakeShadow = Child(overlook.gameObject, "Fake Shadow");
            corn = overlook.eatingCorn = Prop("Corn", new Vector3(-10, 5.5f, 0.5f), null, true, 99).gameObject;

            shopState = Prop("Gift Shop", new Vector3(0, 0.5f, 15));
            shopState.onCollected = new UnityEvent();
            Giftshop shop = shopState.gameObject.AddComponent<Giftshop>();
            // Collecting the shop's FallState calls Giftshop.OnCollect through this listener.
            shopState.onCollected.AddListener(shop.OnCollect);
            shop.door = Child(shop.gameObject, "Door").transform;
            shop.firework = EngineHost.CreatePrefab("Firework");
            shop.firework.AddComponent<Rigidbody>();
            shop.fireworkSpawnPoint = Child(shop.gameObject, "Chimney", Vector3.up * 2).transform;
            shop.fireParticles = Child(shop.gameObject, "Match Fire").AddComponent<ParticleSystem>();
            shop.matchArm = Child(shop.gameObject, "Match Arm");

            bolt = new GameObject("Lightning").AddComponent<LightningStrike>();
            bolt.transform.position = new Vector3(20, 0, 20);
            // Distances from the bolt at x = 20: the fence post is 1 away, the vane 1.2 beyond the
            // post, and the mailbox 2.8 beyond the vane.
            near = Conductor("Fence Post", new Vector3(21, 0, 20));
            next = Conductor("Weather Vane", new Vector3(22.2f, 0, 20));
            far = Conductor("Mailbox", new Vector3(25, 0, 20));
        });
        // The nearest conductor, the fence post at distance 1, is the first target.
        Assert.Same(near.transform, bolt.GetTarget());
        World.Frames(3);
        Assert.NotNull(next.GetComponent<LightningStrike>());
        // The strike is expected to jump from post to vane (1.2) but not on to the mailbox (2.8).
        Assert.Null(far.GetComponent<LightningStrike>());

        // Swallowing the "fire"-tagged torch sets the hole's fire flag.
        Swallow(torch);
        Assert.True(RM.holeContents.GetFire());
        Swallow(kindling);
        World.Frames(2);
        // Fire plus kindling is expected to flare the tree, which stands over the hole on the Fall
        // layer, and set it burning.
        Assert.NotNull(tree.GetComponent<Burning>());
        ParticleSystem flames = tree.GetComponentInChildren<ParticleSystem>();
        // The tree's flame emission rate is expected to fall between 37 and 38.
        Assert.InRange(flames.emission.rateOverTime.constant, 37f, 38f);
        World.Frames(80);
        Assert.NotNull(leaves[0].GetComponent<Burning>());
        Assert.Null(leaves[0].transform.parent);
        // Exactly one burning fruit clone is expected after 80 frames.
        Assert.Equal(1, Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == "Burning Fruit(Clone)"));
        // == null uses Unity's overloaded equality, so a destroyed bolt compares equal to null.
        Assert.True(bolt == null, "a one-time bolt goes after its second");

        // Calls the flame's OnTriggerEnter with the rocket's collider, as if the rocket had
        // touched the match.
        flame.SendMessage("OnTriggerEnter", rocket.GetComponent<Collider>());
        Assert.True(rocket.GetLit());
        // Waits up to 40 frames for the 0.5 s fuse to burn down and the projectile to spawn.
        World.Until(() => Object.FindObjectOfType<RocketProjectile>() != null, 40);
        RocketProjectile shot = Object.FindObjectOfType<RocketProjectile>();
        World.Frames(5);
        Assert.True(shot.transform.position.y > 0.6f, "the projectile climbs");
        string log = World.Log(() => shot.SendMessage("OnTriggerEnter", crows.GetComponent<Collider>()));
        Assert.Contains("Crows heard firework", log);
        // The scared crow is unpinned and is expected to jump up at 2 or more.
        Assert.False(Rb(crow).isKinematic);
        Assert.True(Rb(crow).velocity.y >= 2);
        Assert.Equal(1, RM.cameraManager.GetIndex());

        World.Frames(10);
        // The chunk is still kinematic after 10 frames, so the overlook waits for its hits.
        Assert.True(Rb(chunk).isKinematic);
        for (int i = 0; i < 3; i++) overlook.OnHit(); // as rockets hit it once the camera is past 1
        // After three hits the chunk is expected to be thrown up faster than 5, the platform freed
        // and the corn unparented.
        Assert.True(Rb(chunk).velocity.y > 5);
        Assert.False(Rb(platform).isKinematic);
        Assert.Null(corn.transform.parent);

        World.Until(() => GameObject.Find("Firework(Clone)") != null, 60);
        // The shop's firework is expected to leave its chimney rising faster than 1.9.
        Assert.True(GameObject.Find("Firework(Clone)").GetComponent<Rigidbody>().velocity.y > 1.9f);
        Swallow(shopState);
        // 290 frames after the shop is swallowed the hole is still shown; the 20 frames after that
        // bring the win, which hides it and logs the next scene.
        World.Frames(290);
        Assert.False(RM.holeScale.GetIsHidden());
        log = World.Log(() => World.Frames(20));
        Assert.True(RM.holeScale.GetIsHidden(), "the win hides the hole");
        Assert.Contains("Next scene:", log);
    }

    [Fact]
    public void WhatIsNotFlammableDoesNotBurnButItsFlareTriggerFlaresAndAnUnlitRocketStaysUnlit()
    {
        FireFlare flare = null;
        FallState rock = null;
        Rocket rocket = null;
        GameObject stone = null, straw = null;
        Scene(() =>
        {
            flare = Flare();
            rock = Prop("Rock", new Vector3(0, 1, 0));
            rock.gameObject.layer = LayerMask.NameToLayer("Fall");
            // canCatchFire false keeps the flare from setting the rock alight, while its
            // FlareTrigger still reacts.
            rock.canCatchFire = false;
            rock.gameObject.AddComponent<FlareTrigger>();
            rocket = Body("Rocket", new Vector3(10, 0.5f, 0)).AddComponent<Rocket>();
            rocket.fuseParticles = Child(rocket.gameObject, "Fuse").AddComponent<ParticleSystem>();
            stone = Body("Stone", new Vector3(10, 0, 0));
            straw = Body("Straw", new Vector3(10, 0, 1));
            straw.tag = "flammable";
        });
        flare.OnFlare(); // as the hole does when it swallows a "forceflare" object
        // The flare takes longer than 40 frames to reach the rock; the next 15 frames must log
        // "Flared!".
        string log = World.Log(() => World.Frames(40));
        Assert.Null(rock.GetComponent<Burning>());
        Assert.DoesNotContain("Flared!", log);
        log = World.Log(() => World.Frames(15));
        Assert.Contains("Flared!", log);
        Assert.Null(rock.GetComponent<Burning>());

        // A hit from the untagged stone leaves the fuse unlit; the hit from the "flammable" straw
        // is what lights it.
        rocket.SendMessage("OnCollisionEnter", new Collision(stone.GetComponent<Collider>(), Vector3.left, Vector3.zero));
        Assert.False(rocket.GetLit());
        rocket.SendMessage("OnCollisionEnter", new Collision(straw.GetComponent<Collider>(), Vector3.left, Vector3.zero));
        Assert.True(rocket.GetLit());
    }
}
