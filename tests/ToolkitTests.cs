using UnityEngine;
using Xunit;

/// <summary>The physics toolkit (001_part): triggers and their actions, explosions through a force manager,
/// and the rigidbody helpers.</summary>
public class ToolkitTests
{
    /// <summary>The script a SendMessageTriggerAction's target holds in the scene.</summary>
    public class Receiver : MonoBehaviour
    {
        /// <summary>
        /// Incremented once per OnForceTrigger message, so the tests count how many times a
        /// SendMessageTriggerAction has fired.
        /// </summary>
        public int count;
        void OnForceTrigger() { count++; }
    }

    /// <summary>An inactive object: its components get Awake once it is activated, after their fields are set,
    /// as a loaded scene's components do.</summary>
    static GameObject Off(string name, Vector3 position = default(Vector3))
    {
        // The object is deactivated right after creation, so every component added afterwards
        // waits for SetActive(true) before it wakes.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Built on Off, so the body stays asleep until the caller activates its object.
    /// </summary>
    static Rigidbody Body(string name, Vector3 position)
    {
        return Off(name, position).AddComponent<Rigidbody>();
    }

    /// <summary>
    /// Adds the action to the holder, which may differ from the target; the target is the object
    /// whose scripts receive the message.
    /// </summary>
    static SendMessageTriggerAction Send(GameObject holder, GameObject target, SendMessageTriggerAction.MessageModes mode)
    {
        SendMessageTriggerAction send = holder.AddComponent<SendMessageTriggerAction>();
        send.MessageTarget = target;
        send.MessageMode = mode;
        return send;
    }

    /// <summary>
    /// playOnAwake is off and emission is disabled, so isPlaying turns true only when a trigger
    /// action plays the system.
    /// </summary>
    static ParticleSystem Particles(GameObject go)
    {
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = ps.main;
        main.playOnAwake = false;
        ParticleSystem.EmissionModule emission = ps.emission;
        emission.enabled = false;
        return ps;
    }

    /// <summary>
    /// The clip is 441000 samples at 44100 Hz, ten seconds long, so a started sound is still
    /// playing when the test checks it a few frames later.
    /// </summary>
    static AudioSource Sound(GameObject go)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = AudioClip.Create("clip", 441000, 1, 44100, false);
        return source;
    }

    // ---- triggers run their actions ----

    [Fact]
    public void VelocityTrigger_ReachingRange_SendsMessageAndExplosionPushesNearbyBody()
    {
        // Every test starts from a reset world because all tests share one static scene.
        World.Reset();
        Receiver receiver = Off("target").AddComponent<Receiver>();
        Rigidbody ball = Body("ball", Vector3.zero);
        Rigidbody crate = Body("crate", new Vector3(2, 0, 0));
        VelocityTrigger trigger = ball.gameObject.AddComponent<VelocityTrigger>();
        trigger.UseMinVelocity = true;
        trigger.MinVelocity = 5;
        SpawnExplosionTriggerAction explosion = ball.gameObject.AddComponent<SpawnExplosionTriggerAction>();
        explosion.SpawnPoint = ball.transform;
        // The message goes out first and the explosion second, in array order; the explosion is
        // spawned at the ball's own transform.
        trigger.TriggerActions = new TriggerAction[] { Send(ball.gameObject, receiver.gameObject, SendMessageTriggerAction.MessageModes.SendMessage), explosion };
        foreach (GameObject go in new[] { receiver.gameObject, ball.gameObject, crate.gameObject }) go.SetActive(true);

        // At rest the speed is below MinVelocity 5, so no message is sent and no PointForce exists
        // yet.
        World.Frames(3);
        Assert.Equal(0, receiver.count);
        Assert.Null(Object.FindObjectOfType<PointForce>());

        // A speed of 6 reaches the minimum; the trigger fires once over the three frames, not once
        // per frame.
        ball.velocity = new Vector3(0, 6, 0);
        World.Frames(3);
        Assert.Equal(1, receiver.count);
        // The crate, 2 units along +x from the blast point, is pushed outward, so its x velocity
        // becomes positive.
        Assert.True(crate.velocity.x > 0.5f, "pushed away from the blast: " + crate.velocity);
        // The ball sits at the spawn point and keeps its own velocity of exactly 6.
        Assert.Equal(6f, ball.velocity.y);
    }

    [Fact]
    public void VelocityTrigger_BoundsAreExclusive_FiresOncePerEntry_OrEveryFrameWhenContinual()
    {
        World.Reset();
        GameObject parent = Off("parent");
        // The child is created active but under a parent still inactive, so BroadcastMessage on
        // the parent must reach it once the parent is switched on.
        Receiver receiver = new GameObject("child").AddComponent<Receiver>();
        receiver.transform.SetParent(parent.transform);
        Rigidbody ball = Body("ball", Vector3.zero);
        VelocityTrigger trigger = ball.gameObject.AddComponent<VelocityTrigger>();
        trigger.UseMinVelocity = trigger.UseMaxVelocity = true;
        trigger.MinVelocity = 2;
        trigger.MaxVelocity = 5;
        trigger.TriggerActions = new TriggerAction[] { Send(ball.gameObject, parent, SendMessageTriggerAction.MessageModes.BroadcastMessage) };
        parent.SetActive(true);
        ball.gameObject.SetActive(true);

        // A speed of exactly 2 equals MinVelocity, and the bound is exclusive, so nothing fires.
        ball.velocity = new Vector3(2, 0, 0);
        World.Frames(1);
        Assert.Equal(0, receiver.count);
        ball.velocity = new Vector3(3, 0, 0);
        // A speed of 3 lies inside (2, 5); three frames still give one message, because the
        // trigger fires once for each entry into the range.
        World.Frames(3);
        Assert.Equal(1, receiver.count);
        // Exactly 5 is at the exclusive maximum, so the trigger leaves its range and IsTriggered
        // clears.
        ball.velocity = new Vector3(5, 0, 0);
        World.Frames(1);
        Assert.False(trigger.IsTriggered);
        // The vector's length is used, not its x component: (0, 4, 0) has speed 4, which re-enters
        // the range and fires a second time.
        ball.velocity = new Vector3(0, 4, 0);
        World.Frames(1);
        Assert.Equal(2, receiver.count);

        // With ContinuallyTrigger set, the trigger fires on every frame in range, so three frames
        // add three messages: 2 + 3 = 5.
        trigger.ContinuallyTrigger = true;
        World.Frames(3);
        Assert.Equal(5, receiver.count);
    }

    [Fact]
    public void AngularVelocityTrigger_BoundsAreInclusive_TriggerOnceStopsChecking()
    {
        World.Reset();
        // Created active, so the receiver wakes at once; only the wheel waits to be activated.
        Receiver receiver = new GameObject("target").AddComponent<Receiver>();
        Rigidbody wheel = Body("wheel", Vector3.zero);
        AngularVelocityTrigger trigger = wheel.gameObject.AddComponent<AngularVelocityTrigger>();
        trigger.UseMinAngularVelocity = trigger.UseMaxAngularVelocity = true;
        trigger.MinAngularVelocity = 2;
        trigger.MaxAngularVelocity = 5;
        trigger.TriggerActions = new TriggerAction[] { Send(wheel.gameObject, receiver.gameObject, SendMessageTriggerAction.MessageModes.SendMessage) };
        wheel.gameObject.SetActive(true);

        World.Frames(1);
        Assert.Equal(0, receiver.count);
        // An angular speed of exactly 2 meets the inclusive minimum and fires.
        wheel.angularVelocity = new Vector3(0, 2, 0);
        World.Frames(2);
        Assert.Equal(1, receiver.count);
        // A speed of 5.5 is above the maximum and leaves the range; (5, 0, 0) then sits exactly on
        // the inclusive maximum and fires again, for a count of 2.
        wheel.angularVelocity = new Vector3(0, 5.5f, 0);
        World.Frames(1);
        wheel.angularVelocity = new Vector3(5, 0, 0);
        World.Frames(1);
        Assert.Equal(2, receiver.count);

        // Once TriggerOnce is set, the trigger stops checking: leaving the range at 6 and
        // re-entering at 3 sends nothing, and IsTriggered stays true.
        trigger.TriggerOnce = true;
        wheel.angularVelocity = new Vector3(0, 6, 0);
        World.Frames(1);
        wheel.angularVelocity = new Vector3(0, 3, 0);
        World.Frames(2);
        Assert.Equal(2, receiver.count);
        Assert.True(trigger.IsTriggered);
    }

    [Fact]
    public void CollisionCountTrigger_CountsContacts_PlaysParticlesAndSound_DisablesThenDestroysObject()
    {
        World.Reset();
        Rigidbody crate = Body("crate", Vector3.zero);
        GameObject go = crate.gameObject;
        BoxCollider box = go.AddComponent<BoxCollider>();
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        ParticleSystem ps = Particles(go);
        AudioSource sound = Sound(go);
        CollisionCountTrigger trigger = go.AddComponent<CollisionCountTrigger>();
        trigger.UseMinTriggerCount = trigger.UseMaxTriggerCount = true;
        trigger.MinTriggerCount = 2;
        trigger.MaxTriggerCount = 3;
        PlayParticlesTriggerAction play = go.AddComponent<PlayParticlesTriggerAction>();
        play.Particles = ps;
        PlaySoundTriggerAction playSound = go.AddComponent<PlaySoundTriggerAction>();
        playSound.Sound = sound;
        DisableObjectTriggerAction disable = go.AddComponent<DisableObjectTriggerAction>();
        disable.TriggerRenderer = renderer;
        disable.TriggerRigidBody = crate;
        disable.TriggerCollider = box;
        disable.DestroyGameObject = go;
        disable.DestroyDelay = 0.1f;
        // The actions run in this order: particles, sound, then disabling the renderer, collider
        // and body before the delayed destroy.
        trigger.TriggerActions = new TriggerAction[] { play, playSound, disable };
        Collider floor = new GameObject("floor").AddComponent<BoxCollider>();
        go.SetActive(true);
        // One Collision value is reused for every contact message below.
        Collision hit = new Collision(floor, Vector3.down, Vector3.up);

        // The first contact makes a count of 1, below MinTriggerCount 2, so no action runs yet.
        go.SendMessage("OnCollisionEnter", hit);
        World.Frames(1);
        Assert.False(ps.isPlaying || sound.isPlaying || crate.isKinematic);
        // The second contact reaches the minimum. The particles and sound start, the renderer and
        // box collider are switched off, and the body is made kinematic.
        go.SendMessage("OnCollisionEnter", hit);
        World.Frames(1);
        Assert.Equal(2, trigger.CollisionCount);
        Assert.True(ps.isPlaying && sound.isPlaying);
        Assert.False(renderer.enabled || box.enabled);
        Assert.True(crate.isKinematic);

        // The count only goes up (no OnCollisionExit): past the max the trigger leaves its range.
        go.SendMessage("OnCollisionExit", hit, SendMessageOptions.DontRequireReceiver);
        // Two more contacts give a count of 4, above MaxTriggerCount 3, so IsTriggered clears.
        go.SendMessage("OnCollisionEnter", hit);
        go.SendMessage("OnCollisionEnter", hit);
        World.Frames(1);
        Assert.Equal(4, trigger.CollisionCount);
        Assert.False(trigger.IsTriggered);
        // The object still exists right after firing; it is destroyed within the next five frames,
        // once DestroyDelay 0.1 has passed.
        Assert.True(go != null);
        World.Frames(5);
        Assert.True(go == null);
    }

    [Fact]
    public void VelocityChangeTrigger_MeasuresChangeAcrossItsWindow_AfterWarmUp_ExclusiveBound()
    {
        World.Reset();
        Rigidbody car = Body("car", Vector3.zero);
        GameObject go = car.gameObject;
        ParticleSystem ps = Particles(go);
        AudioSource sound = Sound(go);
        VelocityChangeTrigger trigger = go.AddComponent<VelocityChangeTrigger>();
        // The window holds CalculationSpan samples, one per fixed step, and the change is measured
        // between its oldest and newest entries.
        trigger.CalculationSpan = 5;
        trigger.UseMinVelocityChange = true;
        // The minimum is exclusive: a change of exactly 3 will not fire.
        trigger.MinVelocityChange = 3;
        StopParticlesTriggerAction stop = go.AddComponent<StopParticlesTriggerAction>();
        stop.Particles = ps;
        StopSoundTriggerAction stopSound = go.AddComponent<StopSoundTriggerAction>();
        stopSound.Sound = sound;
        trigger.TriggerActions = new TriggerAction[] { stop, stopSound };
        go.SetActive(true);
        ps.Play();
        sound.Play();

        // A jump during the warm-up (span fixed steps) is logged but fires nothing.
        car.velocity = new Vector3(10, 0, 0);
        World.Frames(1);
        // The jump from 0 to 10 is recorded in MaxLoggedVDiff while the window is still filling.
        Assert.Equal(10f, trigger.MaxLoggedVDiff);
        // After seven steady frames at 10 the window holds equal speeds, so the change is 0 and
        // the actions have not run.
        World.Frames(6);
        Assert.Equal(0f, trigger.VelocityDifference);
        Assert.True(ps.isPlaying && sound.isPlaying);

        // Speeding up by 1 a step: the change over the window (4 steps) reaches 3, then 4.
        for (int k = 1; k <= 3; k++)
        {
            car.velocity = new Vector3(10 + k, 0, 0);
            World.Frames(1);
        }
        // After speeds 11, 12 and 13, the window runs from 10 to 13, a change of 3. This equals
        // the exclusive minimum, so the particles and sound keep playing.
        Assert.Equal(3f, trigger.VelocityDifference);
        Assert.True(ps.isPlaying && sound.isPlaying);
        // At 14 the window runs from 10 to 14, a change of 4. This is above 3, so both stop
        // actions run.
        car.velocity = new Vector3(14, 0, 0);
        World.Frames(1);
        Assert.False(ps.isPlaying || sound.isPlaying);
        Assert.True(trigger.IsTriggered);
        car.velocity = new Vector3(15, 0, 0);
        World.Frames(1);
        // At 15 the oldest sample is 11, so the change is still 4.
        Assert.Equal(4f, trigger.VelocityDifference);

        // Four more steps at 15 fill the window with equal speeds; the change drops to 0 and the
        // trigger leaves its range.
        World.Frames(4);
        Assert.Equal(0f, trigger.VelocityDifference);
        Assert.False(trigger.IsTriggered);
    }

    [Fact]
    public void VelocityChangeTrigger_WithTheDefaultSpan_RunsAsSpanOne_AndFiresWhenItsRuleHolds()
    {
        World.Reset();
        Rigidbody car = Body("car", Vector3.zero);
        GameObject go = car.gameObject;
        ParticleSystem ps = Particles(go);
        // CalculationSpan is left at its default here, which the trigger treats as a span of one.
        VelocityChangeTrigger trigger = go.AddComponent<VelocityChangeTrigger>();
        trigger.UseMaxVelocityChange = true;
        trigger.MaxVelocityChange = 1;
        StopParticlesTriggerAction stop = go.AddComponent<StopParticlesTriggerAction>();
        stop.Particles = ps;
        trigger.TriggerActions = new TriggerAction[] { stop };
        go.SetActive(true);
        ps.Play();

        // A span of one compares the newest sample with itself: no change, under the max, so it fires.
        car.velocity = new Vector3(5, 0, 0);
        // The difference stays 0 whatever the speed, and 0 is under MaxVelocityChange 1, so the
        // stop action runs.
        World.Frames(5);
        Assert.Equal(0f, trigger.VelocityDifference);
        Assert.True(trigger.IsTriggered);
        Assert.False(ps.isPlaying);
    }

    // ---- the force manager: falloff, masks, the explosion's fade ----

    [Fact]
    public void TornadoForceManager_AppliesFalloff_HonoursMaskAndDisabledGenerators()
    {
        World.Reset();
        // RM.holeScale is given a HoleScale before the tornado wakes.
        RM.holeScale = new GameObject("hole").AddComponent<HoleScale>();
        GameObject tornadoGo = Off("tornado");
        tornadoGo.AddComponent<ForceManager>();
        GameObject force = Boot.Node("force", tornadoGo.transform);
        PointForce pull = force.AddComponent<PointForce>();
        pull.Magnitude = 10;
        pull.FalloffMin = 1;
        pull.FalloffMax = 5;
        ForceMask mask = force.AddComponent<ForceMask>();
        // Bodies closer than 0.5 to the force object are masked out from the force.
        mask.Radius = 0.5f;
        Tornado tornado = tornadoGo.AddComponent<Tornado>();
        tornado.force = force;
        tornado.forceGens = new ForceGenerator[] { pull };
        tornado.forceMasks = new ForceMask[] { mask };
        tornado.mesh = Boot.Node("mesh", tornadoGo.transform).transform;
        tornado.dirtParticles = Particles(tornadoGo);
        tornado.preTornadoObject = Boot.Node("pre", tornadoGo.transform);
        tornado.duringTornadoObject = Boot.Node("during", tornadoGo.transform);
        // The masked body is at 0.3, inside the mask radius. The near body is at 0.8, inside
        // FalloffMin 1. The mid body is at 3, halfway between 1 and 5, and the far body at 6 is
        // beyond FalloffMax 5.
        Rigidbody masked = Body("masked", new Vector3(0.3f, 0, 0));
        Rigidbody near = Body("near", new Vector3(0, 0, 0.8f));
        Rigidbody mid = Body("mid", new Vector3(3, 0, 0));
        Rigidbody far = Body("far", new Vector3(6, 0, 0));
        foreach (Rigidbody rb in new[] { masked, near, mid, far }) rb.gameObject.SetActive(true);
        tornadoGo.SetActive(true);
        Assert.Same(tornadoGo.GetComponent<ForceManager>(), RM.forceManager);

        // The near body gets -0.2 toward the centre and the mid body half that, -0.1. The test
        // thus expects full strength within FalloffMin, shrinking to none at FalloffMax. The
        // masked and far bodies stay still.
        World.Frames(1);
        Assert.Equal(Vector3.zero, masked.velocity);
        Assert.Equal(-0.2f, near.velocity.z, 4);
        Assert.Equal(-0.1f, mid.velocity.x, 4);
        Assert.Equal(Vector3.zero, far.velocity);

        // Once inverted, the mask lets force act only inside its radius. The masked body gains
        // -0.2 along x, while the near and mid bodies keep their first-frame speeds instead of
        // gaining more.
        mask.Invert = true;
        World.Frames(1);
        Assert.Equal(-0.2f, masked.velocity.x, 4);
        Assert.Equal(-0.2f, near.velocity.z, 4);
        Assert.Equal(-0.1f, mid.velocity.x, 4);

        // A disabled generator adds nothing, so the masked body keeps exactly -0.2.
        pull.enabled = false;
        World.Frames(1);
        Assert.Equal(-0.2f, masked.velocity.x, 4);
    }

    [Fact]
    public void SpawnExplosion_FadesOverItsDuration_ThenIsRemoved()
    {
        World.Reset();
        // Created active, unlike in the trigger tests, so the action and the crate wake
        // immediately; the frame before ExecuteAction lets that start-up run first.
        SpawnExplosionTriggerAction explosion = new GameObject("bomb").AddComponent<SpawnExplosionTriggerAction>();
        explosion.SpawnPoint = explosion.transform;
        Rigidbody crate = new GameObject("crate").AddComponent<Rigidbody>();
        crate.transform.position = new Vector3(0, 0, 2);
        World.Frames(1);

        explosion.ExecuteAction();
        PointForce blast = Object.FindObjectOfType<PointForce>();
        // The spawned PointForce starts at -50; the negative magnitude pushes bodies away, where
        // the tornado's positive one pulls them in.
        Assert.Equal(-50f, blast.Magnitude);
        World.Frames(5);
        // After five frames a quarter of the strength has faded: -50 to -37.5.
        Assert.Equal(-37.5f, blast.Magnitude, 3);
        World.Frames(7);
        // By the twelfth frame the blast has removed itself. The crate, 2 units along +z, has been
        // pushed outward.
        Assert.True(blast == null);
        Vector3 v = crate.velocity;
        Assert.True(v.z > 0.75f, "pushed away from the blast: " + v);
        World.Frames(2);
        // With no blast left, the crate's velocity no longer changes.
        Assert.Equal(v, crate.velocity);
    }

    // ---- rigidbody helpers ----

    [Fact]
    public void LimitVelocity_ClampsFastBody_OrEasesOffPartOfTheExcess()
    {
        World.Reset();
        Rigidbody rb = new GameObject("fast").AddComponent<Rigidbody>();
        LimitVelocity limit = rb.gameObject.AddComponent<LimitVelocity>();
        limit.MaxVelocity = 5;
        rb.velocity = new Vector3(6, 8, 0);
        World.Frames(1);
        // The clamp mode scales the vector to the limit and keeps its direction: speed 10 becomes
        // 5, so (6, 8, 0) becomes (3, 4, 0).
        Assert.Equal(new Vector3(3, 4, 0), rb.velocity);

        // Ease mode removes EaseAmount of the excess each frame. From -10 with a limit of 4, the
        // excess is 6; half comes off, giving -7. Next frame the excess is 3, giving -5.5.
        limit.LimitMode = LimitVelocityModes.Ease;
        limit.MaxVelocity = 4;
        limit.EaseAmount = 0.5f;
        rb.velocity = new Vector3(0, 0, -10);
        World.Frames(1);
        Assert.Equal(-7f, rb.velocity.z, 4);
        World.Frames(1);
        Assert.Equal(-5.5f, rb.velocity.z, 4);
    }

    [Fact]
    public void OrientToVelocity_FacesItsMotion_PausesWhileInContact()
    {
        World.Reset();
        Rigidbody rb = new GameObject("dart").AddComponent<Rigidbody>();
        rb.gameObject.AddComponent<OrientToVelocity>();
        rb.velocity = new Vector3(3, 0, 0);
        World.Frames(1);
        // The dart is turned so its forward axis matches the velocity direction, +x.
        Assert.True(Vector3.Distance(Vector3.right, rb.transform.forward) < 1e-4f);

        Collision hit = new Collision(new GameObject("wall").AddComponent<BoxCollider>(), Vector3.zero, Vector3.zero);
        // While a contact is open, the orientation is frozen: the new velocity along -z is ignored
        // and the dart keeps facing +x.
        rb.gameObject.SendMessage("OnCollisionEnter", hit);
        rb.velocity = new Vector3(0, 0, -2);
        World.Frames(1);
        Assert.True(Vector3.Distance(Vector3.right, rb.transform.forward) < 1e-4f);
        // After OnCollisionExit, turning resumes and the dart faces -z, the direction of the
        // velocity set during the contact.
        rb.gameObject.SendMessage("OnCollisionExit", hit);
        World.Frames(1);
        Assert.True(Vector3.Distance(Vector3.back, rb.transform.forward) < 1e-4f);
    }

    [Fact]
    public void RigidbodyHelper_SetsStartingMotion_RestoresItAfterAKinematicSpell()
    {
        World.Reset();
        GameObject go = Off("thrown");
        Rigidbody rb = go.AddComponent<Rigidbody>();
        RigidbodyHelper helper = go.AddComponent<RigidbodyHelper>();
        // The helper's fields are set while the object is inactive, so they are applied when it
        // wakes at SetActive.
        helper.Velocity = new Vector3(1, 2, 0);
        helper.AngularVelocity = new Vector3(0, 180, 0);
        helper.CenterOfMass = new Vector3(0, -0.5f, 0);
        go.SetActive(true);
        Assert.Equal(new Vector3(1, 2, 0), rb.velocity);
        // AngularVelocity is given in degrees per second: 180 becomes π radians per second on the
        // body.
        Assert.Equal(Mathf.PI, rb.angularVelocity.y, 4);
        Assert.Equal(new Vector3(0, -0.5f, 0), rb.centerOfMass);
        World.Frames(1);

        // The body is made kinematic and its motion zeroed for two frames; once it is dynamic
        // again, the helper puts back the starting velocity and angular velocity.
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        World.Frames(2);
        rb.isKinematic = false;
        World.Frames(1);
        Assert.Equal(new Vector3(1, 2, 0), rb.velocity);
        Assert.Equal(Mathf.PI, rb.angularVelocity.y, 4);
    }

    [Fact]
    public void TriggerChangeGravity_GivesFallingBodiesOneAlternateGravity()
    {
        World.Reset();
        TriggerChangeGravity zone = new GameObject("zone").AddComponent<TriggerChangeGravity>();
        zone.gravity = new Vector3(0, 0, -20);
        GameObject faller = Off("faller");
        Rigidbody rb = faller.AddComponent<Rigidbody>();
        rb.mass = 3;
        Collider fallerCollider = faller.AddComponent<BoxCollider>();
        // The faller has a FallState; the still body has none and gets no alternate gravity.
        faller.AddComponent<FallState>().hasShadow = false;
        faller.SetActive(true);
        Collider still = new GameObject("still").AddComponent<BoxCollider>();
        still.gameObject.AddComponent<Rigidbody>();

        zone.gameObject.SendMessage("OnTriggerEnter", still);
        // Entering twice still leaves a single AlternateGravity, so duplicates are not added.
        zone.gameObject.SendMessage("OnTriggerEnter", fallerCollider);
        zone.gameObject.SendMessage("OnTriggerEnter", fallerCollider);
        Assert.Null(still.GetComponent<AlternateGravity>());
        Assert.Single(faller.GetComponents<AlternateGravity>());
        // The body's own gravity is turned off, so only the alternate gravity moves it.
        Assert.False(rb.useGravity);
        World.Frames(1);
        // One frame under (0, 0, -20) gives -0.4 along z, the same for a mass of 3: the gravity
        // acts as an acceleration, not as a force divided by mass.
        Assert.Equal(-0.4f, rb.velocity.z, 4);
    }

    [Fact]
    public void JointHelper_BreaksWhenStretchedOrDropped()
    {
        World.Reset();
        Rigidbody anchor = new GameObject("anchor").AddComponent<Rigidbody>();
        GameObject sign = new GameObject("sign");
        FixedJoint joint = sign.AddComponent<FixedJoint>();
        joint.connectedBody = anchor;
        GameObject rope = new GameObject("rope");
        JointHelper helper = sign.AddComponent<JointHelper>();
        helper._joint = joint;
        helper.breakDistance = 2;
        helper.destroyOnBreak = new[] { rope };

        sign.transform.position = new Vector3(1.5f, 0, 0);
        // At 1.5 from the anchor, within breakDistance 2, the joint and the rope are both kept.
        World.Frames(2);
        Assert.True(joint != null && rope != null);
        sign.transform.position = new Vector3(2.5f, 0, 0);
        // At 2.5 the joint breaks; the joint and every object in destroyOnBreak are destroyed.
        World.Frames(1);
        Assert.True(joint == null && rope == null);

        // The helper keeps working after a break once it is given a new joint through _joint.
        FixedJoint second = sign.AddComponent<FixedJoint>();
        second.connectedBody = anchor;
        helper._joint = second;
        sign.transform.position = new Vector3(0, -0.5f, 0);
        // At only 0.5 from the anchor, inside breakDistance, the joint still breaks, so distance
        // is not the helper's only rule for breaking.
        World.Frames(1);
        Assert.True(second == null);
    }
}
