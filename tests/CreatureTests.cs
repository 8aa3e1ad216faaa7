/*
 * Exercises the creature components in a headless scene that World drives frame by frame. Each
 * test calls World.Reset, builds its objects from the static helpers, then advances time with
 * World.Frames or World.Until and checks state, physics values and events. Contacts are not left
 * to the physics step: Touch and SendMessage deliver OnCollisionEnter or OnTriggerEnter straight
 * to the component under test. Most scenes share the same layout, a flat ground slab whose top is
 * at y 0 with a unit critter resting at y 0.5, so distances and heights in the assertions can be
 * read directly from the positions given.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>Creatures (AIBehavior and the parts that rest on it).</summary>
public class CreatureTests
{
    /// <summary>
    /// Makes a named object with a cube BoxCollider scaled by size and the given tag, placed at
    /// pos; callers add a Rigidbody when the object must move.
    /// </summary>
    static GameObject Box(string name, Vector3 pos, float size = 1f, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        go.AddComponent<BoxCollider>().size = Vector3.one * size;
        go.tag = tag;
        return go;
    }

    /// <summary>
    /// The slab is 100 by 1 by 100 and centred at y -0.5, so its top face is y 0: a unit box at y
    /// 0.5 or a half-size food box at y 0.25 sits exactly on it.
    /// </summary>
    static GameObject Ground()
    {
        GameObject g = Box("Ground", new Vector3(0f, -0.5f, 0f));
        g.GetComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        return g;
    }

    /// <summary>
    /// A creature is a unit box with a Rigidbody and an AIBehavior; likes is copied to likesTag,
    /// and the empty default leaves it liking no tag.
    /// </summary>
    static AIBehavior Critter(Vector3 pos, string likes = "")
    {
        GameObject c = Box("Critter", pos);
        c.AddComponent<Rigidbody>();
        AIBehavior ai = c.AddComponent<AIBehavior>();
        ai.likesTag = likes;
        return ai;
    }

    /// <summary>
    /// Food is a half-size box with its own Rigidbody, tagged "donut" unless another tag is passed.
    /// </summary>
    static GameObject Food(Vector3 pos, string tag = "donut")
    {
        GameObject f = Box("Food", pos, 0.5f, tag);
        f.AddComponent<Rigidbody>();
        return f;
    }

    /// <summary>
    /// Delivers a collision with other's collider directly to who's OnCollisionEnter handlers, so
    /// eating can be tested without waiting for bodies to actually meet.
    /// </summary>
    static void Touch(Component who, GameObject other)
    {
        who.SendMessage("OnCollisionEnter", new Collision(other.GetComponent<Collider>(), Vector3.zero, Vector3.zero));
    }

    static float Dist(Component a, Component b)
    {
        return Vector3.Distance(a.transform.position, b.transform.position);
    }

    /// <summary>
    /// The donut starts at (5, 0.25, 3), about 5.8 units away; the critter must get within 1 unit
    /// by hopping, in at most 600 frames.
    /// </summary>
    [Fact]
    public void CreatureChasesALikedObjectHoppingAndEatsIt()
    {
        World.Reset();
        Ground();
        AIBehavior ai = Critter(new Vector3(0f, 0.5f, 0f), "donut");
        Eat eat = ai.gameObject.AddComponent<Eat>();
        eat.likesTags = new[] { "donut" };
        eat.scaleUpOnEat = true;
        eat.scaleAmount = 0.5f;
        eat.moveCameraOnEat = true;
        eat.moveCameraOnEatNumber = 1;
        eat.onEatCompleteEvent = new UnityEvent();
        int completed = 0;
        eat.onEatCompleteEvent.AddListener(() => completed++);
        GameObject donut = Food(new Vector3(5f, 0.25f, 3f));

        World.Until(() => Dist(ai, donut.transform) < 1f, 600);
        Assert.Equal(State.Chase, ai.currentState);
        Assert.Equal(donut.transform, ai.GetChaseGoal());
        // Vertical speed equal to jumpUpForce shows the critter is mid-hop at the moment it
        // arrives.
        Assert.Equal(ai.jumpUpForce, ai.GetRigidbody().velocity.y, 3);

        // Eating is triggered by the touch; the 30 frames give Eat time to destroy the donut,
        // scale the critter, fire the completion event and drop back to wandering.
        Touch(ai, donut);
        World.Frames(30);
        Assert.True(donut == null);
        Assert.Equal(1.35f, ai.GetRigidbody().mass, 3);
        // Scale grows from 1 by scaleAmount 0.5 to 1.5 on a single meal.
        Assert.Equal(1.5f, ai.transform.localScale.x, 2);
        // The listener counts calls, so exactly one completion event is expected for one donut.
        Assert.Equal(1, completed);
        Assert.Equal(State.Wander, ai.currentState);
    }

    [Fact]
    public void CreatureDoesNotChaseWhatAWallHides()
    {
        World.Reset();
        Ground();
        // Freezing the body keeps the critter in place, so only what it can see decides the state.
        AIBehavior ai = Critter(new Vector3(0f, 0.5f, 0f), "donut");
        ai.GetRigidbody().isKinematic = true;
        GameObject donut = Food(new Vector3(4f, 0.25f, 0f));
        // A 2-unit box centred at x 2 spans x 1 to 3 and y 0 to 2, blocking the straight line from
        // the critter to the donut at x 4.
        GameObject wall = Box("Wall", new Vector3(2f, 1f, 0f), 2f);

        World.Frames(5);
        Assert.Equal(State.Wander, ai.currentState);
        // Once the wall is switched off, a single frame is enough for the donut to become the
        // chase goal.
        wall.SetActive(false);
        World.Frames(1);
        Assert.Equal(donut.transform, ai.GetChaseGoal());
    }

    [Fact]
    public void CreatureIgnoresTagsItDoesNotLikeAndLikedThingsOutOfReach()
    {
        World.Reset();
        Ground();
        AIBehavior ai = Critter(new Vector3(0f, 0.5f, 0f), "donut");
        ai.GetRigidbody().isKinematic = true;
        // A "rock" only 1 unit away is closer than anything else but has the wrong tag, so it must
        // not be chased.
        Food(new Vector3(0f, 0.25f, 1f), "rock");
        GameObject far = Food(new Vector3(Globals.chaseDist + 1f, 0.25f, 0f));

        World.Frames(5);
        Assert.Equal(State.Wander, ai.currentState);
        Assert.Null(ai.GetChaseGoal());
        // Moving the liked object 1 unit inside chaseDist turns the critter to Chase within one
        // frame.
        far.transform.position = new Vector3(Globals.chaseDist - 1f, 0.25f, 0f);
        World.Frames(1);
        Assert.Equal(State.Chase, ai.currentState);
    }

    [Fact]
    public void CreatureHopsOnlyFromTheGroundAndNotWhileFrozen()
    {
        World.Reset();
        // There is no ground here: the critter starts at y 3 in the air with food in sight, so it
        // chases but must not move sideways while falling.
        AIBehavior ai = Critter(new Vector3(0f, 3f, 0f), "donut");
        Food(new Vector3(3f, 3f, 0f));
        World.Frames(60);
        Assert.Equal(State.Chase, ai.currentState);
        Assert.Equal(0f, ai.transform.position.x, 3);

        // The ledge is a unit box at y 2 whose top is y 2.5, level with the bottom of the critter
        // as placed, so the critter now stands on something.
        Box("Ledge", new Vector3(0f, 2f, 0f));
        // Kinematic stands for frozen: even on the ledge, x must not change for 60 frames.
        ai.GetRigidbody().isKinematic = true;
        World.Frames(60);
        Assert.Equal(0f, ai.transform.position.x, 3);

        // Unfrozen and on the ledge, hops carry it more than half a unit towards the food within
        // 30 frames.
        ai.GetRigidbody().isKinematic = false;
        World.Frames(30);
        Assert.True(ai.transform.position.x > 0.5f);
    }

    [Fact]
    public void CreatureChasesTheClosestTargetThenTheNextWhenItIsGone()
    {
        World.Reset();
        Ground();
        AIBehavior ai = Critter(new Vector3(0f, 0.5f, 0f), "donut");
        ai.GetRigidbody().isKinematic = true;
        // The far donut is 5 units away and the near one 3, so the nearer must be picked first.
        GameObject far = Food(new Vector3(-5f, 0.25f, 0f));
        GameObject near = Food(new Vector3(0f, 0.25f, 3f));

        World.Frames(1);
        Assert.Equal(near.transform, ai.GetChaseGoal());
        // Object.Destroy takes effect at the end of the frame, hence two frames before the goal is
        // re-checked.
        Object.Destroy(near);
        World.Frames(2);
        Assert.Equal(far.transform, ai.GetChaseGoal());
    }

    [Fact]
    public void GeckoFleesTheHoleUncamouflagedAndHidesInTheGroundColourAgain()
    {
        World.Reset();
        GameObject ground = Ground();
        // The ground's layer and green material give the gecko a surface colour to copy into its
        // camouflage.
        ground.layer = 8;
        ground.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { color = Color.green };
        GameObject hole = new GameObject("Hole");
        hole.transform.position = new Vector3(1.5f, 0f, 0f);
        RM.hole = hole.transform;
        AIBehavior ai = Critter(new Vector3(0f, 0.5f, 0f));
        // The hole at x 1.5 is inside escapeDist 3 from the critter at the origin, so the gecko
        // must flee from the start.
        ai.escapeDist = 3f;
        GeckoBehavior gecko = ai.gameObject.AddComponent<GeckoBehavior>();
        gecko.anim = ai.gameObject.AddComponent<Animator>();
        gecko.camoChangeTime = 0.5f;
        MeshRenderer skin = new GameObject("Skin").AddComponent<MeshRenderer>();
        skin.transform.SetParent(ai.transform, false);
        skin.material = new Material(Shader.Find("Standard"));
        // The gecko drives its camouflage through the skin renderer's materials, read back below
        // through skin.materials[0].
        gecko.mats = new[] { new GeckoBehavior.GeckoMaterial { _r = skin } };

        World.Frames(1);
        Material m = skin.materials[0];
        // After one frame the camouflage colour matches the green ground and _Amount 1 means fully
        // camouflaged.
        Assert.Equal(Color.green, m.GetColor("_ColorCamo"));
        Assert.Equal(1f, m.GetFloat("_Amount"));
        World.Frames(60);
        Assert.True(gecko.anim.GetBool("Running"));
        Assert.Equal(0f, m.GetFloat("_Amount"));
        // While fleeing it runs, drops camouflage to 0 and moves away from the hole, which lies on
        // the +x side.
        Assert.True(ai.transform.position.x < -0.5f);

        // With the hole 50 units away the threat is gone; 60 frames cover the 0.5 s camoChangeTime
        // back to full camouflage.
        hole.transform.position = new Vector3(50f, 0f, 0f);
        World.Frames(60);
        Assert.False(gecko.anim.GetBool("Running"));
        Assert.Equal(1f, m.GetFloat("_Amount"));
    }

    [Fact]
    public void FrogTongueCatchesTaggedPreyAndLetsGoOnceItIsEaten()
    {
        World.Reset();
        Ground();
        AIBehavior ai = Critter(new Vector3(0f, 0.5f, 0f));
        GameObject frog = ai.gameObject;
        frog.AddComponent<FallState>().hasShadow = false;
        Animation anim = frog.AddComponent<Animation>();
        // BunnyAnimator gets clips named Front, Back and Idle, each one second long, added to the
        // Animation component.
        foreach (string clip in new[] { "Front", "Back", "Idle" }) anim.AddClip(new AnimationClip { length = 1f }, clip);
        frog.AddComponent<BunnyAnimator>();
        frog.AddComponent<Eat>().likesTags = new[] { "fly" };
        FrogBehavior fb = frog.AddComponent<FrogBehavior>();
        fb.frog = frog.transform;
        // The fly at (2, 1, 0) is about 2.06 units from the frog's centre, inside maxDistance 4.
        fb.maxDistance = 4f;
        fb.likesTags = new[] { "fly" };
        fb.tongueSource = new GameObject("Mouth").transform;
        fb.tongueSource.SetParent(frog.transform, false);
        fb.tongueTip = new GameObject("Tip").transform;
        fb.tongueTip.SetParent(frog.transform, false);
        fb.tongueTipGraphic = new GameObject("TipGraphic");
        fb.tongueHolder = new GameObject("Tongue");
        fb.tongueRenderer = fb.tongueHolder.AddComponent<LineRenderer>();
        // One particle system is shared by all three effect fields, as the test only needs them to
        // exist.
        fb.croakParticles = fb.frogSpitParticles = fb.tongueAttachParticles = new GameObject("Fx").AddComponent<ParticleSystem>();
        GameObject fly = Food(new Vector3(2f, 1f, 0f), "fly");
        fly.AddComponent<FallState>().hasShadow = false;

        World.Until(() => frog.GetComponent<SpringJoint>() != null, 20);   // its first step reads as a takeoff: the launch cooldown first
        SpringJoint tongue = frog.GetComponent<SpringJoint>();
        // The tongue is a SpringJoint on the frog connected to the fly's Rigidbody, with the tip
        // placed on the fly.
        Assert.Equal(fly.GetComponent<Rigidbody>(), tongue.connectedBody);
        Assert.True(fb.tongueHolder.activeSelf);
        Assert.True(Dist(fly.transform, fb.tongueTip) < 1e-4f);

        // Eating the caught fly must destroy it, remove the joint and hide the tongue within 45
        // frames.
        Touch(frog.transform, fly);
        World.Frames(45);
        Assert.True(fly == null);
        Assert.Null(frog.GetComponent<SpringJoint>());
        Assert.False(fb.tongueHolder.activeSelf);
    }

    [Fact]
    public void StunnedTurtleHidesAndItsAIStopsUntilItComesOut()
    {
        World.Reset();
        Ground();
        AIBehavior ai = Critter(new Vector3(0f, 0.5f, 0f));
        GameObject t = ai.gameObject;
        t.AddComponent<HoverStabilizer>();
        t.AddComponent<FallState>().hasShadow = false;
        GameObject limbs = new GameObject("limbs");
        limbs.transform.SetParent(t.transform, false);
        TurtleBehavior turtle = t.AddComponent<TurtleBehavior>();
        Stunnable stun = t.AddComponent<Stunnable>();
        stun.onStun = new UnityEvent();
        // Wiring stun.onStun to turtle.OnStun makes the stun event start the turtle's hiding.
        stun.onStun.AddListener(turtle.OnStun);
        World.Frames(1);

        stun.OnStun();
        Vector3 at = t.transform.position;
        // After 100 frames the turtle is hidden: AI off, limbs hidden and the shell held in place.
        World.Frames(100);
        Assert.True(turtle.isHiding && stun.GetIsStunned());
        Assert.False(ai.enabled || limbs.activeSelf);
        Assert.Equal(at, t.transform.position);

        // Between 100 and 130 frames after the stun the turtle comes out, turning its AI and limbs
        // back on.
        World.Frames(30);
        Assert.False(turtle.isHiding);
        Assert.True(ai.enabled && limbs.activeSelf);
        // The AI then moves it off the spot where it hid within 80 frames.
        World.Frames(80);
        Assert.NotEqual(at, t.transform.position);
    }

    [Fact]
    public void CoiledSnakeRisesAtTheHoleThenSlithersAtItsGoal()
    {
        World.Reset();
        Ground();
        // The hole starts 30 units away, so the coiled snake stays asleep with its AI off.
        RM.holePos = new Vector3(30f, 0f, 0f);
        GameObject s = new GameObject("Snake");
        s.AddComponent<Rigidbody>();
        AIBehavior ai = s.AddComponent<AIBehavior>();
        ai.likesTag = "donut";
        Snake snake = s.AddComponent<Snake>();
        snake.ai = ai;
        snake.mode = Snake.SnakeMode.Coiled;
        snake.startMusicOnAlert = false;
        snake.alertSearchlightsOnWake = new Searchlight[0];
        snake.torqueApplicationCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
        // Five jointed boxes laid back along -z form the body; index 0 is the joint that jumps and
        // index 4 the one that rattles.
        snake.snakeJoints = new ConfigurableJoint[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject j = Box("Joint" + i, new Vector3(0f, 0.2f, -0.3f * i), 0.25f);
            j.AddComponent<Rigidbody>();
            snake.snakeJoints[i] = j.AddComponent<ConfigurableJoint>();
        }
        GameObject donut = Food(new Vector3(3f, 0.25f, 0f));

        World.Frames(10);
        Assert.False(ai.enabled);
        // While coiled, the last joint spins at coiledRattleZ around z.
        Assert.Equal(snake.coiledRattleZ, snake.snakeJoints[4].targetAngularVelocity.z);

        // Putting the hole right on the rattling joint wakes the snake.
        RM.holePos = snake.snakeJoints[4].transform.position;
        World.Frames(25);
        // Waking lifts the first joint with alertJumpForce, switches to Slither and turns the AI
        // on, which aims at the liked donut.
        Assert.Equal(snake.alertJumpForce, snake.snakeJoints[0].GetComponent<Rigidbody>().velocity.y, 3);
        Assert.Equal(Snake.SnakeMode.Slither, snake.mode);
        Assert.True(ai.enabled);
        Assert.Equal(donut.transform.position, snake.lookPosition);
    }

    [Fact]
    public void RabidDogChasesTheHouseRavagesItAndBustsOutWithTheStar()
    {
        World.Reset();
        Ground();
        GameObject dog = Box("Dog", new Vector3(0f, 0.5f, 0f));
        dog.AddComponent<Rigidbody>();
        dog.AddComponent<Wander>();
        Chase chase = dog.AddComponent<Chase>();
        chase.likesTags = new[] { "house" };
        ParticleSystem rabies = new GameObject("Particle Rabies").AddComponent<ParticleSystem>();
        rabies.transform.SetParent(dog.transform, false);
        rabies.Play();
        GameObject house = Box("House", new Vector3(20f, 1f, 0f), 2f, "house");
        house.AddComponent<Rigidbody>();
        // A 4-unit trigger around the house marks the yard that the dog must enter.
        GameObject trigger = Box("Yard", house.transform.position, 4f);
        trigger.GetComponent<Collider>().isTrigger = true;
        RabidDogTrigger rabid = trigger.AddComponent<RabidDogTrigger>();
        rabid.dog = dog.transform;
        rabid.house = house.transform;
        rabid.window = new GameObject("Window").transform;
        rabid.window.position = new Vector3(18f, 1f, 0f);
        rabid.star = Food(house.transform.position, "star").transform;
        rabid.glassParticles = new GameObject("Glass").AddComponent<ParticleSystem>();
        // DropEverythingAndChase sets the house as the chase target at once, whatever the dog was
        // doing.
        chase.DropEverythingAndChase(house.transform);

        World.Frames(60);
        Assert.Equal(house.transform, chase.target);
        Assert.True(dog.transform.position.x > 1f);

        // Entering the yard sends the dog below y -100 and kicks the house upward.
        trigger.SendMessage("OnTriggerEnter", dog.GetComponent<Collider>());
        World.Frames(20);
        Assert.True(dog.transform.position.y < -100f);
        Assert.True(house.GetComponent<Rigidbody>().velocity.y > 0f);
        // After 200 more frames the star has been moved to the window, the yard trigger is
        // destroyed and the glass effect plays.
        World.Frames(200);
        Assert.Equal(rabid.window.position, rabid.star.position);
        Assert.True(trigger == null && rabid.glassParticles.isPlaying);
    }

    [Fact]
    public void PushLaunchesLikedObjectsItsAIControllerNames()
    {
        World.Reset();
        GameObject body = Box("Bull", Vector3.zero);
        body.AddComponent<Rigidbody>();
        GameObject horns = new GameObject("Horns");
        horns.transform.SetParent(body.transform, false);
        // Push reads which tags it likes from the AIController on the same object, here "ball"
        // only.
        horns.AddComponent<AIController>().likesTags = new[] { "ball" };
        horns.AddComponent<Push>();
        GameObject ball = Food(Vector3.forward, "ball");
        ball.AddComponent<FallState>().detailObject = false;
        ball.GetComponent<FallState>().hasShadow = false;
        GameObject rock = Food(Vector3.back, "rock");
        rock.AddComponent<FallState>().detailObject = false;
        rock.GetComponent<FallState>().hasShadow = false;
        World.Frames(1);

        // The rock is sent first and is not liked, so its velocity stays zero; the liked ball
        // ahead of the bull on +z is thrown back along -z faster than 4 while the bull's body
        // moves forward faster than 3.
        horns.SendMessage("OnTriggerEnter", rock.GetComponent<Collider>());
        horns.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
        Assert.Equal(Vector3.zero, rock.GetComponent<Rigidbody>().velocity);
        Assert.True(ball.GetComponent<Rigidbody>().velocity.z < -4f);
        Assert.True(body.GetComponent<Rigidbody>().velocity.z > 3f);
    }
}
