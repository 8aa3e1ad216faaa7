/*
 * Loads delivery levels, presses their banners and plays the hole through swallowing, growing,
 * shrinking, launching and winning. Level brings a delivery to the point where the hole is open
 * and the camera still, and other test classes reuse it. Swallow feeds the hole's top trigger the
 * enter and exit messages an object would raise falling through, and Glide moves the hole's
 * rigidbody by hand each frame. Tests then read counts, scales and scene changes from the shared
 * RM references.
 */
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>The round and the hole (the start's level scenes, Boot.Round.cs).</summary>
public class RoundTests
{
    /// <summary>A delivery's level, opened directly as Unity plays the open scene, its location banner pressed,
    /// played until the hole is open and the camera has reached its first view.</summary>
    internal static void Level(int delivery = 0)
    {
        // Resets first so objects from an earlier test or level do not remain when a second Level
        // call loads another delivery.
        World.Reset();
        UnitySceneManager.LoadScene(Boot.DeliveryScenes[delivery]);
        // Waits up to 200 frames for the location banner, then presses it to start the round.
        World.Until(() => RM.calendar != null && RM.calendar.locationHolder.activeSelf, 200);
        RM.calendar.calendarButton.Do();
        World.Until(() => RM.levelSettings.GetIsPlaying() && !RM.cameraManager.GetMoving(), 300);
    }

    /// <summary>
    /// Crates are found by their scene names, "Crate 1" to "Crate 3".
    /// </summary>
    static FallState Crate(int n) { return GameObject.Find("Crate " + n).GetComponent<FallState>(); }

    /// <summary>Plays the physics for an object that fits: it enters the hole's top trigger, drops through the
    /// ground (leaving the trigger) and falls on below the collect height.</summary>
    static void Swallow(FallState f)
    {
        Collider c = f.GetComponent<Collider>();
        // The object is moved to each point before the matching message, so the hole sees it at
        // the hole, 2 below after leaving the trigger and 8 below falling at 5 per second.
        f.transform.position = RM.holePos;
        RM.holeTriggerTop.SendMessage("OnTriggerEnter", c);
        f.transform.position = RM.holePos + Vector3.down * 2f;
        RM.holeTriggerTop.SendMessage("OnTriggerExit", c);
        f.transform.position = RM.holePos + Vector3.down * 8f;
        f.GetRigidbody().velocity = Vector3.down * 5f;
        // One frame lets the hole act on the messages and the fall.
        World.Frames(1);
    }

    /// <summary>Plays the physics the stand-in lacks for the hole's mover: drag, then it moves by its velocity.</summary>
    static void Glide(int frames)
    {
        Rigidbody mover = RM.holeMovement.GetRigidbody();
        for (int i = 0; i < frames; i++)
        {
            World.Frames(1);
            // Applies drag as a per-frame factor and then moves by the velocity; with drag 5 and a
            // 0.02 s frame the velocity keeps 90 percent each frame.
            mover.velocity *= 1f - mover.drag * Time.deltaTime;
            mover.position += mover.velocity * Time.deltaTime;
        }
    }

    [Fact]
    public void ALevelOpensWhenItsBannerIsDismissedAndIsWonWhenEveryCountedObjectIsSwallowed()
    {
        World.Reset();
        UnitySceneManager.LoadScene(Boot.DeliveryScenes[0]);
        World.Frames(1);
        // The scene already holds the setup, manager, hole and the water and substance manager as
        // children of the hole after one frame.
        Assert.NotNull(GameObject.Find("_Setup"));
        Assert.NotNull(GameObject.Find("_GameManager"));
        Assert.Equal("PlayerHole", RM.hole.name);
        Assert.Same(RM.water.transform.parent, RM.hole);
        Assert.Same(RM.substanceManager.transform.parent, RM.hole);
        World.Frames(150);
        Assert.True(RM.calendar.locationHolder.activeSelf);
        Assert.True(Crate(1).GetRigidbody().isKinematic);
        // Before the banner is pressed the crates are frozen and the hole has zero size.
        Assert.Equal(0f, RM.hole.localScale.x);

        RM.calendar.calendarButton.Do();
        World.Until(() => RM.levelSettings.GetIsPlaying() && !RM.cameraManager.GetMoving(), 300);
        World.Frames(30);
        Assert.False(Crate(1).GetRigidbody().isKinematic);
        // Once playing, the crates are released and the hole opens to 0.6.
        Assert.Equal(0.6f, RM.hole.localScale.x, 2);

        for (int n = 1; n <= 3; n++) Swallow(Crate(n));
        // Swallowing all three counted crates wins and loads the results scene, advancing the
        // delivery to 1.
        World.Until(() => UnitySceneManager.GetActiveScene().name == "results", 300);
        Assert.Equal(1, DataManager.GetCurrentDelivery());
    }

    [Fact]
    public void AnObjectFallingIntoTheHoleWhereItOpenedIsKeptInsideIt()
    {
        Level();
        Vector2 open = RM.levelSettings.holeOpenPosition;
        // The level's 2D open position maps to x and z on the ground.
        Assert.True(Vector3.Distance(new Vector3(open.x, 0f, open.y), RM.holePos) < 0.01f);
        FallState crate = Crate(1);
        crate.transform.position = RM.holePos + new Vector3(1f, -2f, 0f);   // below the ground, off the hole's centre
        crate.GetRigidbody().velocity = Vector3.down;
        World.Frames(2);                                                    // let go (no longer frozen), then held
        Vector3 off = crate.transform.position - RM.holePos;
        // The crate ends less than 0.8 times the hole's scale from the centre, so the hole pulls
        // it inward.
        Assert.True(new Vector2(off.x, off.z).magnitude < 0.8f * RM.hole.localScale.x, "held inside the hole");
    }

    [Fact]
    public void TheMouseOverTheGroundAndTheStickMoveTheHole()
    {
        Level();
        // Stopped first so only the mouse input moves the hole.
        RM.holeMovement.GetRigidbody().velocity = Vector3.zero;   // at rest where the hole opened
        Vector3 target = new Vector3(-4f, 0f, 3f);
        Input.SetMousePosition(RM.mainCamera.WorldToScreenPoint(target));
        // One frame of mouse motion switches the control scheme to mouse; the hole then glides 80
        // frames to the pointer's ground point.
        Input.SetAxis("mouse x", 1f);
        Glide(1);
        Input.SetAxis("mouse x", 0f);
        Glide(80);
        Assert.Equal(HolePositionRaycast.ControlScheme.Mouse, RM.raycast.scheme);
        Assert.True(Vector3.Distance(target, RM.holePos) < 0.1f);

        InputDevice pad = new InputDevice("Pad");
        InputManager.AttachDevice(pad);
        pad.SetControl(InputControlType.LeftStickRight, 1f);
        Glide(50);
        Assert.Equal(HolePositionRaycast.ControlScheme.Gamepad, RM.raycast.scheme);
        Assert.True(RM.holePos.x > target.x + 0.5f);      // the camera looks along +z: right is +x
        // Stick right moves the hole in x only; z stays at the mouse target to one decimal.
        Assert.Equal(target.z, RM.holePos.z, 1);
    }

    [Fact]
    public void TheHoleSwallowsAnObjectGrowsAndLaunchesItBackOut()
    {
        // Delivery 1 permits launching, so swallowing a crate unlocks the launch.
        Level(1);
        FallState crate = Crate(3);
        Swallow(crate);
        Assert.Equal(1, RM.holeContents.GetCount());
        Assert.Same(crate.gameObject, RM.holeContents.GetTopObject());
        Assert.Equal(1, RM.game.numCollected);
        Assert.True(RM.abilitiesManager.launchUnlocked);
        World.Frames(30);
        Assert.Equal(1.1f, RM.hole.localScale.x, 2);      // 0.6 + one step of 0.5

        Input.SetMouseButton(0, true);                           // interact, released: launch
        World.Frames(1);
        Input.SetMouseButton(0, false);
        // A press and release of the button launches the top object.
        World.Frames(2);
        Assert.Equal(0, RM.holeContents.GetCount());
        Assert.Equal(RM.holePos.x, crate.transform.position.x, 3);     // put 3 up from the hole, flying up
        // The crate reappears 2.6 to 3 above the hole, going up at 16, and the hole drops back to
        // 0.6 with the count and unlock undone.
        Assert.InRange(crate.transform.position.y - RM.holePos.y, 2.6f, 3f);
        Assert.Equal(16f, crate.GetRigidbody().velocity.y, 1);
        Assert.Equal(0.6f, RM.holeScale.GetScale(), 2);
        Assert.Equal(0, RM.game.numCollected);
        Assert.False(RM.abilitiesManager.launchUnlocked);
        // The launch gear's crank is set spinning at 20.
        Assert.Equal(20f, RM.launchGear.crankRigidbody.angularVelocity.magnitude, 2);
    }

    [Fact]
    public void ALaunchGearThatStartsBeforeTheHoleShakeRegistersStillSetsUpItsCrank()
    {
        Level();
        // Clearing the registration reproduces the gear starting before a hole shake exists; the
        // crank must still get its 2000 limit.
        RM.holeShake = null;                             // the hole's HoleShake registers in its own Start, after the gear's
        HoleLaunchGear gear = Utils.CreateObjectFromResources("holeLaunchGear", "HoleLaunchGear").GetComponent<HoleLaunchGear>();
        new GameObject("Hole Shake").AddComponent<HoleShake>();
        World.Frames(2);
        Assert.Same(gear, RM.launchGear);
        Assert.Equal(2000f, gear.crankRigidbody.maxAngularVelocity);
    }

    [Fact]
    public void AnObjectiveSetCompletesWhenItsObjectsAreInAndBunnySetsAreCountedOut()
    {
        Level();
        // The first objective set on the level settings needs crates 1 and 2, and completes only
        // on the second.
        FallStateSet set = RM.levelSettings.GetComponent<FallStateSetManager>().fallStateSets[0];
        int completed = 0;
        set.eventOnComplete.AddListener(() => completed++);
        Swallow(Crate(1));
        Assert.Equal(0, completed);
        Swallow(Crate(2));
        Assert.Equal(1, completed);
        // Completing the set moves the camera to view index 1 and starts its music.
        Assert.Equal(1, RM.cameraManager.GetIndex());
        Assert.True(RM.cameraManager.GetMoving());
        Assert.True(AudioController.IsPlaying("mus_dustclears"));

        GameObject[] bunnies = Enumerable.Range(0, 3).Select(i => new GameObject("Bunny " + i)).ToArray();
        CheckForNumberOfBunnies check = new GameObject("Bunnies").AddComponent<CheckForNumberOfBunnies>();
        check.kidBunnies = new GameObject[0];
        check.bunnySets = new[] { new BunnySet { bunnies = new[] { bunnies[0], bunnies[1] } }, new BunnySet { bunnies = new[] { bunnies[2] } } };
        World.Frames(2);
        // No set is counted out until bunnies move; -1 means none.
        Assert.Equal(-1, check.GetCurrentBunnySetIndex());
        bunnies[0].transform.position = Vector3.down * 4f;
        // Bunnies at -4 and at +900 count as gone, which completes set 0.
        bunnies[1].transform.position = Vector3.up * 900f;
        World.Frames(1);
        Assert.Equal(0, check.GetCurrentBunnySetIndex());
        Assert.Same(check.bunnySets[0], check.GetCurrentBunnySet());
        // A bunny at -3.9 does not count as gone, so the index stays at 0.
        bunnies[2].transform.position = Vector3.down * 3.9f;
        World.Frames(2);
        Assert.Equal(0, check.GetCurrentBunnySetIndex());
    }

    [Fact]
    public void TheWinWaitsForVisibleObjectsBelowMinus4AndUnseenOnesOutsideHeights5To800()
    {
        Level();
        // Crate 1 is destroyed and not scanned; crate 2 goes out of view at height 10 and crate 3
        // in view at -3.9.
        Object.Destroy(Crate(1).gameObject);                          // destroyed: skipped
        FallState unseen = Crate(2), seen = Crate(3);
        unseen.transform.position = new Vector3(300f, 10f, 0f);       // out of the camera's view
        seen.transform.position = new Vector3(0f, -3.9f, 0f);
        // Setting the collected count to the total starts the end-of-level scan without swallowing
        // anything.
        RM.game.numCollected = RM.game.GetNumCollectibles();          // as if all were swallowed: the scan runs
        string log = World.Log(() => World.Frames(2));
        Assert.Contains("out of sight and above 5f y: Crate 2", log);
        // At 800 the unseen crate no longer blocks, so any remaining block comes from the seen
        // one.
        unseen.transform.position = new Vector3(300f, 800f, 0f);
        log = World.Log(() => World.Frames(2));
        Assert.DoesNotContain("out of sight", log);
        Assert.False(RM.holeScale.GetIsHidden());                     // the seen crate still blocks
        // Moving the seen crate from -3.9 to -4.1 clears the last block and the hole hides.
        seen.transform.position = new Vector3(0f, -4.1f, 0f);
        World.Frames(2);
        Assert.True(RM.holeScale.GetIsHidden());                      // won: the hole closes
    }

    [Fact]
    public void TheHoleGrowsInStepsShrinksInAStackAndKeepsItsMinimum()
    {
        Level();
        HoleScale hs = RM.holeScale;
        hs.ChangeScale(HoleScale.ScaleAction.up, 2f);
        Assert.Equal(1.6f, hs.GetScale(), 3);                         // 0.6 + 0.5 x 2
        World.Frames(30);
        Assert.Equal(1.6f, RM.hole.localScale.x, 2);
        // Two shrinks give 0.5, and growth does nothing while shrunk.
        hs.ChangeScale(HoleScale.ScaleAction.shrink, 1.25f);
        hs.ChangeScale(HoleScale.ScaleAction.shrink, 1f);
        hs.ChangeScale(HoleScale.ScaleAction.up);                     // no growth while shrunk
        Assert.Equal(0.5f, hs.GetScale(), 3);
        // The first unshrink gives 0.625; the second returns to 1.6, the size before any shrink.
        hs.ChangeScale(HoleScale.ScaleAction.unshrink, 1.25f);
        Assert.Equal(0.625f, hs.GetScale(), 3);
        hs.ChangeScale(HoleScale.ScaleAction.unshrink, 1f);
        Assert.Equal(1.6f, hs.GetScale(), 3);                         // back to the size before the first shrink
        // Shrinking 1.6 by 0.5 × 4 would reach -0.4, so it logs the message and the scale stays at
        // 0.15.
        string log = World.Log(() => hs.ChangeScale(HoleScale.ScaleAction.down, 4f));
        Assert.Contains("Hole scale going less than 0", log);
        Assert.Equal(0.15f, hs.GetScale(), 3);
    }

    [Fact]
    public void ALaunchIsRefusedUnderCementAndWithoutTheLaunchAbility()
    {
        Level(1);
        Swallow(Crate(1));
        // Cement blocks the launch: Remove returns false and the hole keeps its object and its 1.1
        // size.
        RM.substanceManager.SetSubstance(HoleSubstanceManager.Substance.Cement);
        Assert.False(RM.holeContents.Remove());
        Assert.Equal(1, RM.holeContents.GetCount());
        Assert.Equal(1.1f, RM.holeScale.GetScale(), 2);
        RM.substanceManager.SetSubstance(HoleSubstanceManager.Substance.None);
        Assert.True(RM.holeContents.Remove());

        // Level resets the world and loads delivery 0, where launching is locked and refused with
        // a log message.
        Level(0);                                                     // the first delivery does not permit launching
        Swallow(Crate(1));
        Assert.False(RM.abilitiesManager.launchUnlocked);
        string log = World.Log(() => Assert.False(RM.holeContents.Remove()));
        Assert.Contains("Tried to launch without launch ability", log);
        Assert.Equal(1, RM.holeContents.GetCount());
    }

    [Fact]
    public void AnObjectTooLargeForTheHoleIsRefusedUntilTheHoleHasGrownToItsSize()
    {
        Level();
        GameObject boulder = new GameObject("Boulder");
        boulder.AddComponent<BoxCollider>();
        boulder.AddComponent<FallState>().detailObject = false;
        // The boulder needs a hole scale of at least 1.1, while the hole is at 0.6.
        boulder.AddComponent<MoveOnHoleContact>().minHoleScale = 1.1f;
        boulder.transform.position = new Vector3(0.5f, 0.5f, 0f);
        World.Frames(1);
        Collider top = RM.holeTriggerTop.GetComponent<Collider>();
        boulder.SendMessage("OnTriggerEnter", top);
        World.Frames(80);
        // After 80 frames the refused boulder is still at x 0.5 and nothing is inside the hole.
        Assert.Equal(0.5f, boulder.transform.position.x, 3);
        Assert.Equal(0, RM.holeContents.GetCount());

        // One growth step makes 1.1, equal to the boulder's minimum, and that is accepted: it
        // drops below -5 and sits on top of the hole's contents.
        RM.holeScale.ChangeScale(HoleScale.ScaleAction.up);          // 0.6 + 0.5: exactly its size
        boulder.SendMessage("OnTriggerEnter", top);
        World.Frames(80);
        Assert.Same(boulder, RM.holeContents.GetTopObject());
        Assert.True(boulder.transform.position.y < -5f);
    }

    [Fact]
    public void AnObjectIsCollectedOnlyWhenFallingBelowTheCollectHeightAndNotOverADontCollectTrigger()
    {
        Level();
        FallState crate = Crate(1);
        Rigidbody body = crate.GetRigidbody();
        // At -7.28 falling it is not collected, but at -7.29 falling it is, so the collect height
        // lies between them.
        crate.transform.position = new Vector3(0f, -7.28f, 0f);
        body.velocity = Vector3.down;
        World.Frames(1);
        Assert.Equal(0, RM.game.numCollected);
        crate.transform.position = new Vector3(0f, -7.29f, 0f);
        // At -7.29 but at rest, the crate is not collected; it has to be falling.
        body.velocity = Vector3.zero;                                 // resting there: not falling
        World.Frames(1);
        Assert.Equal(0, RM.game.numCollected);

        GameObject guard = new GameObject("DontCollect");
        guard.AddComponent<DontCollectTrigger>();
        // While inside a DontCollectTrigger a falling crate is not collected; after the exit
        // message the same fall counts.
        guard.SendMessage("OnTriggerEnter", crate.GetComponent<Collider>());
        body.velocity = Vector3.down;
        World.Frames(1);
        Assert.Equal(0, RM.game.numCollected);
        guard.SendMessage("OnTriggerExit", crate.GetComponent<Collider>());
        body.velocity = Vector3.down;
        World.Frames(1);
        Assert.Equal(1, RM.game.numCollected);
    }
}
