/*
 * Drives the camera rig, pointer buttons, dragging, the cursor and hover through simulated frames
 * and mouse input, then checks where things end up. Rig and RoundTests.Level both build a camera
 * setup, and each test points the static holder, mainCam and hudCam at that setup before using
 * them. View makes the disabled camera poses that the camera manager eases between, and
 * AssertOnView compares the holder and main camera against such a pose. Thing, Mouse and Label set
 * up objects to click, aim the pointer through the main camera and find the buttons that labels
 * create.
 */
using UnityEngine;
using Xunit;
using MoveType = ButtonToCam.CamMoveType;

/// <summary>Camera views, pressing things in the world, the cursor and dragging.</summary>
public class CameraTests
{
    /// <summary>
    /// Shared by all tests and overwritten by each Rig or level setup, so a test must set these
    /// before calling Mouse or AssertOnView, or it reads the previous test's objects.
    /// </summary>
    static Transform holder;
    static Camera mainCam, hudCam;

    /// <summary>A level's camera rig as the scenes hold it: the HUD's raycaster, bindings, rumble and HUD camera,
    /// the camera holder and main camera (each registered by RegisterCamera) and the CameraManager.</summary>
    static CameraManager Rig()
    {
        // Clears the previous test's objects first, so the rig's registrations start from an empty
        // world.
        World.Reset();
        Boot.Part<HolePositionRaycast>("HolePositionRaycast");
        Boot.Part<DCBindings>("Bindings");
        Boot.Part<OS1RumbleManager>("RumbleManager");
        hudCam = Boot.Part<Camera>("HUDCamera");
        hudCam.orthographic = true;
        hudCam.gameObject.AddComponent<RegisterCamera>().cameraType = CameraType.hudCam;
        holder = Boot.Node("CameraHolder").transform;
        holder.gameObject.AddComponent<RegisterCamera>().cameraType = CameraType.hold;
        mainCam = Boot.Part<Camera>("Main Camera", holder);
        mainCam.gameObject.AddComponent<RegisterCamera>().cameraType = CameraType.camera;
        CameraManager cm = Boot.Part<CameraManager>("_GameManager");
        // One frame lets the new components start and register before a test asks the manager to
        // move.
        World.Frames(1);
        return cm;
    }

    /// <summary>A view: a ButtonToCam with its disabled camera at pos looking at the origin.</summary>
    static ButtonToCam View(Vector3 pos, MoveType type = MoveType.ease, float fov = 40f)
    {
        ButtonToCam v = Boot.Part<ButtonToCam>("View");
        v.transform.position = pos;
        v.transform.LookAt(Vector3.zero);
        // The camera is disabled, so it renders nothing and only carries a pose and field of view
        // for the manager to copy.
        v.cam = v.gameObject.AddComponent<Camera>();
        v.cam.enabled = false;
        v.cam.fieldOfView = fov;
        v.type = type;
        v.easeSpeed = 0.5f;
        return v;
    }

    /// <summary>
    /// Checks that the view was reached exactly: holder position within 1e-4, rotation within 0.01
    /// degrees and the main camera's field of view to three decimals.
    /// </summary>
    static void AssertOnView(Transform view, float fov)
    {
        Assert.True(Vector3.Distance(view.position, holder.position) < 1e-4f, "at " + holder.position + " not " + view.position);
        Assert.True(Quaternion.Angle(view.rotation, holder.rotation) < 0.01f);
        Assert.Equal(fov, mainCam.fieldOfView, 3);
    }

    static CameraLabelUI Label(CameraLabelUI.LabelType type, Camera visibleOn, ButtonToCam to)
    {
        CameraLabelUI l = Boot.Part<CameraLabelUI>("Label " + type);
        l.type = type;
        l.labelText = type.ToString();
        l.visibleOnCamera = visibleOn;
        l.buttonToCam = to;
        return l;
    }

    static ButtonDeluxe LabelButton(CameraLabelUI.LabelType type)
    {
        // Builds the button name from the label type, so Circle finds
        // "CameraLabelCircleButton_CIRCLE" and Back finds "CameraLabelTextButton_BACK".
        return GameObject.Find("CameraLabel" + (type == CameraLabelUI.LabelType.Circle ? "Circle" : "Text") + "Button_" + type.ToString().ToUpper()).GetComponent<ButtonDeluxe>();
    }

    [Fact]
    public void LabelsAndTheBackButtonEaseTheCameraBetweenViewsAndShakeSettles()
    {
        RoundTests.Level();                              // a level: its camera rig, ground and camera bounds
        CameraManager cm = RM.cameraManager;
        // This test uses the level's own rig, so the shared fields are pointed at it rather than
        // at Rig's objects.
        holder = RM.mainCameraHolder;
        mainCam = RM.mainCamera;
        ButtonToCam front = View(new Vector3(0, 5, -10));
        ButtonToCam side = View(new Vector3(10, 5, 0), MoveType.ease, 55f);
        side.bringUpBackButton = true;
        side.backButtonCam = front;
        // The modifier on the side view sets the hole colour when that view is reached, which the
        // assert after the move reads back.
        LevelSettingsModifier mod = side.gameObject.AddComponent<LevelSettingsModifier>();
        mod.setHoleColor = true;
        mod.holeColor = Color.red;
        // The circle label shows only while front's camera is the view and moves to side; the back
        // label has no view of its own.
        Label(CameraLabelUI.LabelType.Circle, front.cam, side);
        Label(CameraLabelUI.LabelType.Back, null, null);
        World.Frames(1);

        front.Do();
        // 52 frames is enough for the ease to finish, so the view and a still manager are checked
        // together.
        World.Frames(52);
        AssertOnView(front.transform, 40f);
        Assert.False(cm.GetMoving());
        ButtonDeluxe toSide = LabelButton(CameraLabelUI.LabelType.Circle);
        Assert.True(toSide.enabled, "the label shows on its view");

        toSide.Do();
        World.Frames(12);
        Assert.True(cm.GetMoving());
        // Fraction of the front-to-side distance the holder has covered after 12 frames, for
        // example 5 of 10 units gives 0.5, so 0.2 to 0.8 means it is partway, neither jumped nor
        // stalled.
        float done = Vector3.Distance(holder.position, front.transform.position) / Vector3.Distance(side.transform.position, front.transform.position);
        Assert.InRange(done, 0.2f, 0.8f);
        // The field of view lies strictly between 40 and 55, so it eases along with the position.
        Assert.InRange(mainCam.fieldOfView, 41f, 54f);
        World.Frames(15);
        AssertOnView(side.transform, 55f);
        Assert.Same(side, cm.GetLastBTC());
        Assert.Equal(Color.red, RM.holeMovement.holeRenderer.material.GetColor("_BaseColor"));   // the view's hole colour stays
        Assert.False(toSide.enabled, "hidden away from its view");

        World.Frames(50);
        LabelButton(CameraLabelUI.LabelType.Back).Do();
        World.Frames(10);
        GameObject left = GameObject.Find("CameraBoundLeft"), near = GameObject.Find("CameraBoundNear");
        Assert.Equal(17, left.layer);                    // no collision while the camera moves
        World.Frames(20);
        AssertOnView(front.transform, 40f);
        Assert.Equal(16, left.layer);
        // Plane 0 from CalculateFrustumPlanes is the frustum's left plane; the left bound must lie
        // on it and face along its normal once the camera stops.
        Plane side0 = GeometryUtility.CalculateFrustumPlanes(mainCam)[0];
        Assert.True(Mathf.Abs(side0.GetDistanceToPoint(left.transform.position)) < 0.01f);
        Assert.True(Vector3.Angle(-left.transform.forward, side0.normal) < 0.5f);
        Assert.Equal(0f, near.transform.position.y, 3);   // the near side stands where the view meets the ground

        // The shake offsets the main camera inside the holder, so its local position is checked
        // while the holder keeps the view.
        cm.Shake();
        World.Frames(1);
        Assert.True(mainCam.transform.localPosition.y < -0.01f);
        World.Frames(100);
        // After 100 frames the offset has died back to under 1e-3.
        Assert.True(mainCam.transform.localPosition.magnitude < 1e-3f);
    }

    [Fact]
    public void AHoleEnteringATriggerSwitchesTheViewOnceTheCameraIsStill()
    {
        CameraManager cm = Rig();
        ButtonToCam front = View(new Vector3(0, 5, -10));
        ButtonToCam side = View(new Vector3(10, 5, 0));
        HoleTriggerCamera trigger = Boot.Part<HoleTriggerCamera>("Trigger");
        trigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        trigger.buttonToCam = side;
        // Only the front view may trigger the switch; the OnTriggerStay check at the end runs
        // while side is the view.
        trigger.triggerableFromCameras = new[] { front };
        GameObject hole = Boot.Node("PlayerHole");
        hole.tag = "hole";
        HoleScale scale = hole.AddComponent<HoleScale>();
        scale.holeMesh = Boot.Node("HoleMesh", hole.transform).transform;
        scale.startScale = 1f;
        RM.holeMovement = hole.AddComponent<HoleMovement>();
        RM.holeMovement.enabled = false;
        Collider holeCollider = hole.AddComponent<SphereCollider>();
        World.Frames(1);
        // The hole is opened before the trigger messages are sent.
        scale.ChangeScale(HoleScale.ScaleAction.open);

        front.Do();
        // Sent in the same frame as front.Do, while the camera is still moving, so the trigger is
        // ignored.
        trigger.SendMessage("OnTriggerEnter", holeCollider);
        Assert.Same(front, cm.GetLastBTC());            // not while the camera moves
        World.Frames(30);
        trigger.SendMessage("OnTriggerEnter", holeCollider);
        Assert.Same(side, cm.GetLastBTC());
        World.Frames(30);
        AssertOnView(side.transform, 40f);
        trigger.SendMessage("OnTriggerStay", holeCollider);
        Assert.False(cm.GetMoving(), "only from the views it lists");
    }

    [Fact]
    public void EveryMoveTypeEndsExactlyOnItsView()
    {
        CameraManager cm = Rig();
        ButtonToCam ease = View(new Vector3(0, 5, -10));
        ButtonToCam instant = View(new Vector3(-6, 4, -6), MoveType.instant, 50f);
        ButtonToCam cut = View(new Vector3(6, 8, -6), MoveType.cut, 30f);
        ButtonToCam end = View(new Vector3(10, 5, 0), MoveType.ease, 70f);
        end.gameObject.AddComponent<CamLookTarget>().dist = 5f;
        cut.gameObject.AddComponent<CamLookTarget>().dist = 5f;
        iTweenPath nodes = Boot.Part<iTweenPath>("Path");
        nodes.pathName = "swing";
        // The path runs from the cut view through one middle node to the end view, so the path
        // move starts where the cut left the camera.
        nodes.nodes.AddRange(new[] { cut.transform.position, new Vector3(9, 7, -4), end.transform.position });
        nodes.startCam = cut.gameObject;
        nodes.endCam = end.gameObject;
        ButtonToCam path = View(end.transform.position, MoveType.path);
        path.camPath = nodes.gameObject.AddComponent<CameraPath>();
        // The path view shares end's camera, so the final pose and field of view are those of end.
        path.cam = end.cam;
        path.pathTime = path.pathLookTime = 1f;
        World.Frames(1);

        // Ease and instant views are both still moving after 24 frames and land by 26, so even the
        // instant type spans frames here.
        foreach (ButtonToCam v in new[] { ease, instant })
        {
            v.Do();
            World.Frames(24);
            Assert.True(cm.GetMoving());
            World.Frames(2);
            AssertOnView(v.transform, v.cam.fieldOfView);
        }
        // A cut lands in the same call, with no frame between, and leaves the manager still.
        cut.Do();
        AssertOnView(cut.transform, 30f);
        Assert.False(cm.GetMoving());

        path.Do();
        World.Frames(30);
        Camera pathCam = path.camPath.GetCamera();
        // During a path move the manager's target is the path's own camera, not the view's camera.
        Assert.Same(pathCam, cm.GetCurrentTarget());     // the holder chases the path's own camera
        Assert.True(Vector3.Distance(pathCam.transform.position, cut.transform.position) > 3f, "under way along the path");
        Assert.True(cm.GetMoving());
        World.Frames(47);
        // Compared with the main camera's own field of view because end's 70 may not be what the
        // path leaves behind.
        AssertOnView(end.transform, mainCam.fieldOfView);
        Assert.False(cm.GetMoving());
    }

    /// <summary>Something to press: a box collider on the buttons layer (11) at pos.</summary>
    static GameObject Thing(string name, Vector3 pos, bool active = true)
    {
        GameObject go = Boot.Node(name);
        go.SetActive(active);
        // Layer 11 matches the cursor mask used later, so the same objects are found by the
        // raycast and the cursor.
        go.layer = 11;
        go.transform.position = pos;
        go.AddComponent<BoxCollider>();
        return go;
    }

    /// <summary>
    /// Places the pointer where the main camera sees the world point and sets the left button;
    /// calling it twice with down held reads as a hold, and a call with down false is a release.
    /// </summary>
    static void Mouse(Vector3 world, bool down)
    {
        Input.SetMousePosition(mainCam.WorldToScreenPoint(world));
        Input.SetMouseButton(0, down);
        World.Frames(1);
    }

    [Fact]
    public void PressHoldAndReleaseThroughTheRaycastWorkEveryButtonOnTheObject()
    {
        // Every button component on the box is attached while the box is inactive and only
        // activated once all fields are set.
        Rig();
        GameObject box = Thing("Box", new Vector3(2, 0, 6), false);
        Rigidbody body = box.AddComponent<Rigidbody>();
        ButtonAddPhysics push = box.AddComponent<ButtonAddPhysics>();
        push.rigid = body;
        push.addForce = true;
        push.forceDir = Vector3.up;
        push.forceAmt = 2f;
        ButtonTriggerEvent events = box.AddComponent<ButtonTriggerEvent>();
        int touched = 0, held = 0, released = 0;
        events.onTouch.AddListener(() => touched++);
        events.onHold.AddListener(() => held++);
        events.onRelease.AddListener(() => released++);
        box.AddComponent<Honker>();
        box.AddComponent<ButtonSendMessage>().function = "Honk";
        Animation anim = box.AddComponent<Animation>();
        anim.playAutomatically = false;
        anim.clip = new AnimationClip { name = "Wobble", length = 1f };
        box.AddComponent<ButtonPlayAnimation>().anim = anim;
        box.AddComponent<ButtonPlayParticles>().particles = Boot.Part<ParticleSystem>("Sparks", box.transform);
        box.AddComponent<ButtonPlaySound>().sound = "Ding";
        ButtonLauncher launcher = box.AddComponent<ButtonLauncher>();
        launcher.item = Boot.Prefab<SphereCollider>("Ball").gameObject;
        launcher.item.AddComponent<Rigidbody>();
        // Capacity 1 is spent by the first press, so the last press launches nothing.
        launcher.capacity = 1;
        launcher.launchPosition = Boot.Node("Muzzle").transform;
        // The muzzle sits 3 below the box, so the launched ball starts away from the box's
        // collider.
        launcher.launchPosition.position = new Vector3(2, -3, 6);
        launcher.forceMult = 4f;
        launcher.button = Boot.Node("Plunger", box.transform);
        box.SetActive(true);
        World.Frames(1);

        Mouse(box.transform.position, true);
        Assert.Equal(1, touched);
        // The push is expected to leave the body moving at forceAmt along forceDir: 2 × up gives
        // (0, 2, 0).
        Assert.Equal(new Vector3(0, 2, 0), body.velocity);
        Assert.True(box.transform.localScale.y < 0.9f, "honked");
        Assert.True(AudioController.IsPlaying("Pop") && AudioController.IsPlaying("Ding"));
        Assert.True(anim.isPlaying);
        Assert.True(launcher.GetComponentInChildren<ParticleSystem>().isPlaying);
        GameObject ball = GameObject.Find("Ball(Clone)");
        // The ball is expected to leave at forceMult along up, (0, 4, 0), with its collider off at
        // first.
        Assert.Equal(new Vector3(0, 4, 0), ball.GetComponent<Rigidbody>().velocity);
        Assert.False(ball.GetComponent<Collider>().enabled);
        Mouse(box.transform.position, true);
        Assert.Equal(1, held);
        Mouse(box.transform.position, false);
        Assert.Equal(1, released);
        World.Frames(25);
        Assert.True(ball.GetComponent<Collider>().enabled, "the ball's collider comes back after 0.5 s");

        Mouse(box.transform.position, true);
        // With the launcher empty the plunger stays pressed at half height.
        Assert.Equal(0.5f, launcher.button.transform.localScale.y);   // empty: the plunger stays down
        Assert.Single(Object.FindObjectsOfType<SphereCollider>());
    }

    [Fact]
    public void AMouseClickOnAHonkerInALevelSquashesIt()
    {
        RoundTests.Level();
        Honker honker = Boot.Part<BoxCollider>("Honker").gameObject.AddComponent<Honker>();
        honker.transform.position = new Vector3(-2f, 0.5f, -1f);
        World.Frames(1);
        // Uses Camera.main because the level's own main camera is not the shared mainCam.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(honker.transform.position));
        Input.SetMouseButton(0, true);
        World.Frames(1);
        Assert.True(honker.transform.localScale.y < 0.9f, "honked");
        Assert.True(AudioController.IsPlaying("Pop"));
    }

    [Fact]
    public void InputDragCarriesAGrabbedDraggableToThePointOnItsPlaneAndLetsGo()
    {
        Rig();
        InputDrag drag = Boot.Part<InputDrag>("InputDrag");
        drag.cam = mainCam;
        // The mask admits only layer 9, the drag plane's layer, so the knob itself is not taken as
        // the drag surface.
        drag.dragPlaneMask = 1 << 9;
        GameObject plane = Boot.Node("DragPlane");
        plane.layer = 9;
        plane.AddComponent<BoxCollider>().size = new Vector3(40, 40, 0.1f);
        // The plane is 0.1 thick at z 8, so its front face is at z 7.95, where the target point
        // lies.
        plane.transform.position = new Vector3(0, 0, 8);
        GameObject knob = Thing("Knob", new Vector3(0, 0, 6));
        Rigidbody body = knob.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.drag = 1f;
        Draggable d = knob.AddComponent<Draggable>();
        int grabs = 0, releases = 0;
        d.onGrab.AddListener(() => grabs++);
        d.onRelease.AddListener(() => releases++);
        World.Frames(1);

        Mouse(knob.transform.position, true);
        Assert.Equal(1, grabs);
        // Grabbing raises the body's drag from 1 to 5; releasing restores 1.
        Assert.Equal(5f, body.drag);
        Vector3 to = new Vector3(3, 2, 7.95f);
        Mouse(to, true);
        // One more frame lets the body reach the pointer's point on the plane.
        World.Frames(1);
        Assert.True(Vector3.Distance(to, body.position) < 1e-3f, "at " + body.position);
        Mouse(to, false);
        Assert.Equal(1, releases);
        Assert.Equal(1f, body.drag);
        World.Frames(2);
        Assert.True(Vector3.Distance(to, body.position) < 1e-3f, "stays where it was let go");
    }

    [Fact]
    public void TheCursorFollowsThePointerTakesAHotspotsTypeAndTurnsNormalOffIt()
    {
        Rig();
        // The cursor is read back through hudCam.ScreenToWorldPoint, so its position lives in the
        // HUD camera's space wherever that camera stands.
        hudCam.transform.position = new Vector3(0, -100, 0);
        GameObject f = Boot.Node("ScreenFade");
        f.SetActive(false);
        // The fade is built while its object is inactive so its fields are set before it starts.
        OS1ScreenFade fade = f.AddComponent<OS1ScreenFade>();
        fade._renderer = Boot.Visual("Fade", f.transform);
        fade.textTransitionHolder = Boot.Node("TextTransition", f.transform);
        f.SetActive(true);
        Boot.Part<SceneManager>("_SceneManager");
        CursorManager cursor = hudCam.gameObject.AddComponent<CursorManager>();
        cursor.cursorHolder = Boot.Node("Cursor", hudCam.transform).transform;
        cursor.cursorSquishHolder = Boot.Node("Squish", cursor.cursorHolder).transform;
        Renderer[] looks = new Renderer[5];
        for (int i = 0; i < 5; i++) looks[i] = Boot.Visual("Cursor" + i, cursor.cursorSquishHolder);
        cursor.cursorNormal = looks[0].transform;
        cursor.cursorAction = looks[1].transform;
        cursor.cursorCamera = looks[2].transform;
        cursor.cursorKey = looks[3].transform;
        cursor.cursorHole = looks[4].transform;
        // Layer 11 is the layer Thing gives the door, so the cursor sees it as a hotspot.
        cursor.mask = 1 << 11;
        GameObject door = Thing("Door", new Vector3(0, 0, 6));
        door.AddComponent<CursorHotspot>().type = CursorType.Action;
        World.Frames(1);

        Vector3 off = new Vector3(3, 2, 6);
        Mouse(off, false);
        World.Frames(1);
        // The expected cursor point is the main camera's screen position of off mapped into the
        // HUD camera's world, compared in x and y only.
        Vector3 at = hudCam.ScreenToWorldPoint(mainCam.WorldToScreenPoint(off));
        Assert.True(Vector2.Distance(at, cursor.cursorHolder.position) < 1e-3f);
        Assert.True(looks[0].enabled && !looks[1].enabled);
        Mouse(door.transform.position, false);
        World.Frames(1);
        Assert.True(looks[1].enabled && !looks[0].enabled, "the door's cursor");
        // Exactly one of the five cursor looks is on at a time.
        Assert.Single(System.Array.FindAll(looks, r => r.enabled));
        Mouse(off, false);
        World.Frames(1);
        Assert.True(looks[0].enabled && !looks[1].enabled, "normal again");
    }

    [Fact]
    public void TriggerEventsWaitTheirDelayFireOnceWhenAskedAndNothingWhileLocked()
    {
        World.Reset();
        ButtonTriggerEvent b = Boot.Part<ButtonTriggerEvent>("Button");
        b.delay = 0.1f;
        b.triggerOnceTouch = true;
        int touched = 0, held = 0, released = 0;
        b.onTouch.AddListener(() => touched++);
        b.onHold.AddListener(() => held++);
        b.onRelease.AddListener(() => released++);
        World.Frames(1);

        b.Do();
        // With a 0.1 s delay the touch has not fired after 4 frames but has after 6.
        World.Frames(4);
        Assert.Equal(0, touched);
        World.Frames(2);
        Assert.Equal(1, touched);
        b.Do();
        // Two Up calls give two releases, while the second Do adds no touch because
        // triggerOnceTouch is set.
        b.Up();
        b.Up();
        World.Frames(6);
        Assert.Equal(1, touched);                       // once
        Assert.Equal(2, released);                      // release is not once

        b.SetLock(true);
        // Hold returns false while locked, and Do and Up do nothing, leaving the counts at 1, 0,
        // 2.
        Assert.False(b.Hold());
        b.triggerOnceTouch = false;
        b.Do();
        b.Up();
        World.Frames(6);
        Assert.Equal(new[] { 1, 0, 2 }, new[] { touched, held, released });
        b.SetLock(false);
        // Unlocked, Hold returns true and counts one hold.
        Assert.True(b.Hold());
        Assert.Equal(1, held);
    }

    [Fact]
    public void HoverLastsWhileThePointerStaysAndEndsItsCooldownAfterEvenWhenPaused()
    {
        Rig();
        ButtonTriggerEvent b = Thing("Sign", new Vector3(0, 0, 6)).AddComponent<ButtonTriggerEvent>();
        World.Frames(1);
        Mouse(b.transform.position, false);
        World.Frames(20);
        Assert.True(b.GetIsHovering());
        // Time is stopped, so the hover cooldown must run on time that still passes when timeScale
        // is 0; two frames later it still hovers, and one more ends it.
        Time.timeScale = 0f;
        Mouse(new Vector3(3, 2, 6), false);
        World.Frames(2);
        Assert.True(b.GetIsHovering());                 // 0.085 s cooldown from the last hover
        World.Frames(1);
        Assert.False(b.GetIsHovering());
    }
}
