/*
 * Tests the story systems inside a running delivery level: dialog blocks and their item kinds,
 * chained and skipped blocks, phone texting fed from the messages table, cutscenes, the game-over
 * and ending sequences, music and ambience, and impact sounds with category volumes. The helpers
 * build the scriptable assets (actors, blocks and items) in memory. They also place scene objects
 * inactive, so each object's fields are set before its Awake runs, just as they would be in a
 * loaded scene. Most tests start from Level, which waits until the hole can move, and then step
 * frames with World.Frames or World.Until. They read back text, cameras, audio and log lines to
 * check the results.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>Dialog, phone texting, cutscenes, music and sound (Boot.Story.cs).</summary>
public class StoryTests
{
    /// <summary>A delivery's level, opened as Unity plays the open scene, its banner pressed, played until the hole
    /// moves: the HUD (dialog system, phone, music manager) and the level's cameras are up.</summary>
    static void Level()
    {
        World.Reset();
        // Supplies a language table with only the default language and the Actors/Mira term, which
        // gives the Mira actor's name term a translation.
        EngineHost.RegisterResource("I2Languages", () =>
        {
            I2.Loc.LanguageSourceAsset table = ScriptableObject.CreateInstance<I2.Loc.LanguageSourceAsset>();
            table.languages.Add(Boot.DefaultLanguage);
            table.AddTerm("Actors/Mira", "Mira");
            return table;
        });
        UnitySceneManager.LoadScene(Boot.DeliveryScenes[0]);
        World.Until(() => RM.calendar != null && RM.calendar.locationHolder.activeSelf, 200);
        // The banner is pressed through Do rather than a simulated mouse click.
        RM.calendar.calendarButton.Do();
        // Waiting for the camera to stop moving means every test starts from the settled gameplay
        // camera.
        World.Until(() => RM.levelSettings.GetIsPlaying() && !RM.cameraManager.GetMoving(), 300);
    }

    static OS1DialogActor Actor(string name, Color color)
    {
        OS1DialogActor a = ScriptableObject.CreateInstance<OS1DialogActor>();
        // The name is set on both the asset and nameID; textVoice is the lowercase name, which is
        // what appears in the dialog text's voice tag (for example "<v=mira>").
        a.name = a.nameID = name;
        a.textVoice = name.ToLower();
        a.color = color;
        return a;
    }

    static OS1DialogBlock Block(params OS1DialogItem[] items)
    {
        OS1DialogBlock b = ScriptableObject.CreateInstance<OS1DialogBlock>();
        b.items = new List<OS1DialogItem>(items);
        return b;
    }

    /// <summary>A block item as the block asset holds it (Unity's serializer fills every field; blank strings are "").</summary>
    static OS1DialogItem Item(OS1DialogItem.Type type, OS1DialogActor actor = null, string text = "")
    {
        // GetUninitializedObject runs no constructor or field initialiser, so every field starts
        // at its type's default (null, zero or false). The next lines then set the string fields
        // to "" as Unity's serializer would, so checks for empty strings see "" and not null.
        OS1DialogItem i = (OS1DialogItem)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(OS1DialogItem));
        i.type = type;
        i.actor = actor;
        i.overrideText = text;
        i.localizationID = i.processedText = i.sceneName = i.soundEffectName = i.newCharacterContext = i.animationName = "";
        i.shotID = i.sceneEventID = i.lookAtTargetID = "";
        return i;
    }

    /// <summary>A scene object built inactive, set up as the scene holds it, then woken (Awake sees its fields).</summary>
    static T Placed<T>(string name, System.Action<T> setup) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        // Adding the component while the object is inactive holds back Awake until
        // SetActive(true), by which time setup has filled the fields.
        T c = go.AddComponent<T>();
        setup(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>A camera view: a ButtonToCam with its disabled camera at pos looking at the level's centre.</summary>
    static ButtonToCam View(string name, Vector3 pos)
    {
        ButtonToCam v = Boot.Part<ButtonToCam>(name);
        v.transform.position = pos;
        // The view faces the world origin.
        v.transform.LookAt(Vector3.zero);
        v.cam = v.gameObject.AddComponent<Camera>();
        v.cam.enabled = false;
        // A cut switches views at once, which is why the tests can check the current camera right
        // after asking for a shot.
        v.type = ButtonToCam.CamMoveType.cut;
        return v;
    }

    static Camera Current() { return RM.cameraManager.GetCurrentTarget(); }

    /// <summary>The scene's events: "DOOR" calls opened.</summary>
    static void Door(UnityEngine.Events.UnityAction opened)
    {
        // The UnityEvent is created here because an event built in code starts out empty;
        // SceneEvent items fire it by naming the id "DOOR" in their sceneEventID.
        OS1SceneEvent door = new OS1SceneEvent { id = "DOOR", triggerEvent = new UnityEngine.Events.UnityEvent() };
        door.triggerEvent.AddListener(opened);
        Boot.Part<OS1SceneEventDatabase>("Events").events.Add(door);
    }

    [Fact]
    public void ADialogBlockShowsEachLineWithItsSpeakerAndRunsItsShotLookMusicEventOverlayAndFade()
    {
        Level();
        OS1DialogActor mira = Actor("Mira", Color.red);
        OS1DialogCharacter character = Placed<OS1DialogCharacter>("Character_Mira", c =>
        {
            c.associatedActor = mira;
            c.character = Boot.Node("Body", c.transform);
            HeadLookAt head = Boot.Part<HeadLookAt>("Head", c.character.transform);
            // The head joint sits two units above the head; the test later checks that it turns
            // toward the window.
            head.headJoint = Boot.Node("Neck", head.transform).transform;
            head.headJoint.localPosition = Vector3.up * 2f;
        });
        OS1DialogShot shot = Placed<OS1DialogShot>("DialogShot_wide", s =>
        {
            s.shotID = "wide";
            s.BTC.cam = s.gameObject.AddComponent<Camera>();
            s.BTC.cam.enabled = false;
            s.BTC.type = ButtonToCam.CamMoveType.cut;
            // This "wide" shot at (0, 30, -30) is the camera that the CameraControl item naming
            // "wide" is expected to cut to.
            s.transform.position = new Vector3(0f, 30f, -30f);
        });
        Boot.Part<OS1CharacterLookTarget>("Window").targetID = "window";
        // The window's look target at (14, 2, 14) is the position the head's facing is measured
        // against.
        GameObject.Find("Window").transform.position = new Vector3(14f, 2f, 14f);
        bool doorOpened = false;
        Door(() => doorOpened = true);
        Boot.Part<OS1CharacterManager>("CharacterManager");
        World.Frames(2);

        // The '|' splits the text into two pages, "Hello, hole!" and then "Bye", as the later
        // asserts show.
        OS1DialogItem line = Item(OS1DialogItem.Type.Dialog, mira, "Hello, hole!|Bye");
        line.waitForInput = true;
        line.lookActionType = OS1DialogItem.LookActionType.LookAtTarget;
        line.lookAtTargetID = "window";
        OS1DialogItem cam = Item(OS1DialogItem.Type.CameraControl);
        cam.shotID = "wide";
        cam.waitTime = 0.2f;
        // The shot holds for its 0.2 s wait time and then gives the camera back by itself; twelve
        // frames later, manual camera control is expected to be off.
        cam.endCamControlAutomatically = true;
        OS1DialogItem music = Item(OS1DialogItem.Type.MusicCue);
        music.musicAction = MusicAction.StartMusic;
        music.musicTrack = MusicTrack.king_full;
        OS1DialogItem evt = Item(OS1DialogItem.Type.SceneEvent);
        evt.sceneEventID = "DOOR";
        OS1DialogItem overlay = Item(OS1DialogItem.Type.Overlay);
        overlay.overlayType = OS1OverlayManager.OverlayType.ActionLines;
        OS1DialogItem fade = Item(OS1DialogItem.Type.Fade);
        fade.fadeTime = 0.3f;
        bool done = false;
        RM.os1DialogSystem.StartBlock(Block(line, cam, music, evt, overlay, fade), () => done = true);

        OS1DialogBox box = RM.os1DialogSystem.GetCurrentDialogBox();
        ButtonDeluxe next = RM.os1DialogSystem.nextButton.GetComponent<ButtonDeluxe>();
        World.Frames(2);
        Assert.True(RM.holeMovement.GetDisableMovement());
        Assert.True(box.GetIsShowing() && box.letterboxTop.activeSelf && next.gameObject.activeSelf);
        // The line's text is wrapped in the actor's voice tag and a wander tag, while the
        // speaker's name gets only the wander tag.
        Assert.Equal("<v=mira><w=wander>Hello, hole!</w>", box.dialogText.text);
        Assert.Equal("<w=wander>Mira", box.actorNameText.text);
        Assert.Equal(Color.red, box.dialogText.color);
        Assert.Same(character, RM.os1DialogSystem.GetCurrentCharacter());
        Assert.Same(character.transform, RM.cameraManager.GetCurrentTarget().transform.parent);   // its close-up
        Assert.True(RM.os1DialogSystem.GetIsTextReading());
        next.Do();                                                  // the first press shows the rest of the line
        World.Frames(1);
        Assert.False(RM.os1DialogSystem.GetIsTextReading());
        World.Frames(60);
        Assert.Equal("<v=mira><w=wander>Hello, hole!</w>", box.dialogText.text);   // it waits for input
        Transform head = character.GetComponentInChildren<HeadLookAt>().headJoint;
        Assert.True(Vector3.Angle(head.forward, new Vector3(14f, 2f, 14f) - head.position) < 15f);   // looking at the window
        next.Do();
        World.Frames(1);
        Assert.Equal("<v=mira><w=wander>Bye</w>", box.dialogText.text);
        World.Until(() => !RM.os1DialogSystem.GetIsTextReading());
        // Once "Bye" has finished, this third press moves on from the line to the camera item.
        next.Do();
        World.Frames(1);
        Assert.Same(shot.BTC.cam, RM.cameraManager.GetCurrentTarget());
        Assert.True(RM.os1DialogSystem.GetIsUsingManualCameraControl());
        Assert.False(box.GetIsShowing());                           // a timed shot hides the box
        World.Frames(12);
        Assert.False(RM.os1DialogSystem.GetIsUsingManualCameraControl());
        Assert.True(AudioController.IsPlaying("mus_king_full"));
        Assert.True(doorOpened);
        // The action-lines overlay is expected to be fully on, with its property at 1.
        Assert.Equal(1f, RM.os1OverlayManager.overlays.Find(o => o.type == OS1OverlayManager.OverlayType.ActionLines).GetProperty());
        Assert.False(done);                                         // the fade out holds the block
        string log = World.Log(() => World.Until(() => done, 30));
        Assert.Contains("Reached end of block", log);
        // The fade item is expected to end with the screen fully faded (1), and only then does the
        // block finish.
        Assert.Equal(1f, RM.screenFade._renderer.material.GetFloat("_Fade"), 3);
        Assert.False(box.GetIsShowing() || next.gameObject.activeSelf || RM.holeMovement.GetDisableMovement());
    }

    [Fact]
    public void ADeliverysMessagePlaysUndergroundOnceItsDisplayIsDismissedAndGoesOnToTheDelivery()
    {
        World.Reset();
        DataManager.Initialize();
        // Saving delivery 1 makes Continue active and makes that delivery's data the current one,
        // which the test then edits.
        DataManager.SetCurrentDelivery(1);
        OS1Delivery delivery = DataManager.GetCurrentDeliveryData();
        OS1DialogItem line = Item(OS1DialogItem.Type.Dialog, Actor("Mira", Color.red), "Down here!");
        line.waitForInput = true;
        OS1DialogItem go = Item(OS1DialogItem.Type.SceneChange);
        go.delivery = delivery;
        delivery.messageBeforePlay = Block(line, go);               // the delivery's message asset
        UnitySceneManager.LoadScene(Boot.IntroScene);
        World.Until(() => UnitySceneManager.GetActiveScene().name == "titlescreen" && RM.titleScreen.buttonContinue.GetButtonIsActive(), 1000);
        World.Frames(30);
        StartTests.Click(RM.titleScreen.buttonContinue);
        World.Until(() => RM.calendar.undergroundHolder.activeSelf, 600);
        // Continue is expected to pass through the underground scene named "999ft", whose
        // underground banner plays the message.
        Assert.Equal("999ft", UnitySceneManager.GetActiveScene().name);
        StartTests.Click(RM.calendar.calendarUndergroundButton);
        OS1DialogBox box = RM.os1DialogSystem.GetCurrentDialogBox();
        World.Until(() => box.GetIsShowing() && !RM.os1DialogSystem.GetIsTextReading(), 200);
        Assert.Equal("<v=mira><w=wander>Down here!</w>", box.dialogText.text);
        StartTests.Click(RM.os1DialogSystem.nextButton.transform);
        // After the line, the SceneChange item loads the scene named by the delivery it holds.
        World.Until(() => UnitySceneManager.GetActiveScene().name == delivery.scene, 300);
    }

    [Fact]
    public void APhoneConversationFromTheMessagesTableShowsEachBubbleOnItsSideAfterItsDelayTakesAQuackAndCloses()
    {
        Level();
        OS1DialogActor mira = Actor("Mira", Color.red), coco = Actor("Coco", Color.blue);
        // The conversation's block, as the sheet's rows give it: from its first row along each next ID.
        List<OS1DialogItem> items = new List<OS1DialogItem>();
        List<Google2u.MessagesRow> rows = new List<Google2u.MessagesRow>();
        // Walks the sheet from its first row along each _NextMessageID until an empty ID ends the
        // chain. Each row becomes a Dialog item on Mira's or Coco's side, waiting for the row's
        // response time.
        for (string id = "ID_TEST_COCO_INTRO"; id != string.Empty; id = rows[rows.Count - 1]._NextMessageID)
        {
            Google2u.MessagesRow row = Google2u.Messages.Instance.GetRow(id);
            rows.Add(row);
            OS1DialogItem item = Item(OS1DialogItem.Type.Dialog, row._IsMira ? mira : coco, row._Text);
            item.waitTime = row._ResponseTime;
            items.Add(item);
        }
        bool closed = false;
        TextingTemplate phone = Placed<TextingTemplate>("PhoneSpot", p =>
        {
            p.block = Block(items.ToArray());
            p.rightActor = mira;
            p.leftActor = coco;
            // With a zero quack-back chance a quack draws no answering bubble, which keeps the
            // bubble count at the row count plus one.
            p.quackBackChance = 0f;
            p.endingEvent = new UnityEngine.Events.UnityEvent();
            p.endingEvent.AddListener(() => closed = true);
        });
        TextingManager t = RM.textingManager;
        // The reply and quack buttons are found by their child names under the buttons group.
        ButtonDeluxe reply = t.buttonsGroup.transform.Find("Reply").GetComponent<ButtonDeluxe>();
        ButtonDeluxe quack = t.buttonsGroup.transform.Find("Quack").GetComponent<ButtonDeluxe>();
        World.Frames(1);
        phone.StartConversation();
        Assert.True(t.GetIsOpen() && t.phoneMesh.activeSelf);

        // Plays it as the player would: the first time a reply is possible, a quack; then each reply.
        List<float> times = new List<float>();
        List<string> texts = new List<string>();
        List<bool> onMiraSide = new List<bool>();
        HashSet<GameObject> seen = new HashSet<GameObject>();
        // The loop stops when the close button appears, or after 1500 frames if it never does.
        for (int frame = 0; frame < 1500 && !t.closeButton.activeSelf; frame++)
        {
            // Until a quack bubble (recorded as null text) exists, any press that is possible is a
            // quack; after that, every press is a reply.
            if (t.buttonsGroup.interactable) (texts.Contains(null) ? reply : quack).Do();
            World.Frames(1);
            foreach (Transform b in t.canvas.transform)
            {
                // HashSet.Add returns false for a bubble already recorded, so each new message is
                // logged once, with the time it first appeared.
                if (b.name != "New Message" || !seen.Add(b.gameObject)) continue;
                SuperTextMesh text = b.GetComponentInChildren<SuperTextMesh>();
                times.Add(Time.time);
                // The quack bubble has no text component, so it is recorded as null.
                texts.Add(text != null ? text.text : null);
                // The side is judged by the bubble image's colour matching Mira's red.
                onMiraSide.Add(b.GetComponentInChildren<UnityEngine.UI.Image>().color == mira.color);
            }
        }
        Assert.True(t.closeButton.activeSelf);
        Assert.Equal(rows.Count + 1, texts.Count);
        Assert.Null(texts[1]);                                      // Mira's quack (no text), no reply at chance 0
        Assert.Equal(1, DataManager.GetAchievement("QUACK_100_TIMES"));
        // Removing the quack entry lines the three lists up with the rows, index by index.
        texts.RemoveAt(1); onMiraSide.RemoveAt(1); times.RemoveAt(1);
        for (int i = 0; i < rows.Count; i++)
        {
            Assert.Equal(rows[i]._Text, texts[i]);
            Assert.Equal(rows[i]._IsMira, onMiraSide[i]);
            // Another's row comes its delay after the last bubble slid in; the player's own rows at the press.
            if (i > 0 && !rows[i]._IsMira) Assert.InRange(times[i] - times[i - 1], rows[i]._ResponseTime + t.msgMoveTime - 0.03f, rows[i]._ResponseTime + t.msgMoveTime + 0.05f);
        }
        t.closeButton.GetComponent<ButtonDeluxe>().Do();
        Assert.True(closed);
        // Closing is expected both to fire the template's ending event and to hide the phone.
        Assert.False(t.GetIsOpen() || t.phoneMesh.activeSelf);
    }

    [Fact]
    public void AChainedBlockKeepsTheCallbackForTheChainsEndALineWithNoSpeakerClearsTheNameAndSkippingEndsTheBlock()
    {
        Level();
        Boot.Part<OS1CharacterManager>("CharacterManager");         // a scene whose speakers are all off screen
        OS1MessengerPlayer messenger = Boot.Part<OS1MessengerPlayer>("Messenger");
        int messages = 0, doors = 0;
        // Counts how many times the messenger reports a block complete.
        messenger.onBlockComplete.AddListener(() => messages++);
        Door(() => doors++);
        World.Frames(1);
        OS1DialogItem hey = Item(OS1DialogItem.Type.Dialog, Actor("Mira", Color.red), "Hey!");
        OS1DialogItem psst = Item(OS1DialogItem.Type.Dialog, null, "Psst.");
        hey.waitForInput = psst.waitForInput = false;
        // Neither line waits for input; each shows for 0.5 s and then moves on by itself.
        hey.waitTime = psst.waitTime = 0.5f;
        OS1DialogItem chain = Item(OS1DialogItem.Type.BlockChain);
        // The BlockChain item goes on to a second block that holds only the "Psst." line.
        chain.blockToChain = Block(psst);
        messenger.PlayBlock(Block(hey, chain));
        OS1DialogBox box = RM.os1DialogSystem.GetCurrentDialogBox();
        World.Frames(2);
        Assert.Equal("<w=wander>Mira", box.actorNameText.text);
        World.Until(() => box.dialogText.text == "Psst.", 40);
        Assert.Equal("", box.actorNameText.text);                  // no speaker: no name, the last colour kept
        Assert.Equal(Color.red, box.dialogText.color);
        Assert.Equal(0, messages);                                  // the first block's end passed it on
        World.Until(() => !box.GetIsShowing(), 40);
        World.Frames(1);
        Assert.Equal(1, messages);                                  // once, at the chain's end with the box closed

        int skipped = 0;
        OS1DialogItem wait = Item(OS1DialogItem.Type.Dialog, null, "Wait for me");
        wait.waitForInput = true;
        OS1DialogItem door = Item(OS1DialogItem.Type.SceneEvent);
        door.sceneEventID = "DOOR";
        // The callback counts the block's end, which skipping is expected to trigger exactly once.
        RM.os1DialogSystem.StartBlock(Block(wait, door), () => skipped++);
        World.Frames(5);
        Assert.Equal(0, doors);
        RM.os1DialogSystem.TrySkipDialogBlock();                    // the block's scene events still run
        Assert.Equal(1, doors);
        Assert.Equal(1, skipped);
        // After a skip, the dialog system is expected to stop running and the box to close.
        Assert.False(RM.os1DialogSystem.GetIsDialogSystemRunning() || box.GetIsShowing());
    }

    [Fact]
    public void MessagesGetRowWithAnUnknownIdLogsAndGivesNothing()
    {
        World.Reset();
        Google2u.Messages table = Google2u.Messages.Instance;
        Google2u.MessagesRow row = null;
        // An ID outside the table is logged as not being a member of the row IDs, and the call
        // returns null rather than throwing.
        Assert.Contains("ID_CHOUSE_MIRA_NOPE is not a member of the rowIds enumeration.", World.Log(() => row = table.GetRow("ID_CHOUSE_MIRA_NOPE")));
        Assert.Null(row);
        Assert.Contains("999 is not a member", World.Log(() => row = table.GetRow("999")));   // a number past the table
        Assert.Null(row);
    }

    [Fact]
    public void ACutscenePlaysItsShotsLetterboxedWithInputFrozenThenReturnsAndStopAllCutscenesStopsIt()
    {
        Level();
        // The gameplay camera is remembered so the return after each cutscene can be checked
        // against it.
        Camera start = Current();
        ButtonToCam a = View("Shot A", new Vector3(10f, 5f, 0f)), b = View("Shot B", new Vector3(-10f, 5f, 0f));
        int entered = 0;
        GameCutscene cut = Placed<GameCutscene>("Cutscene", c => c.shots = new[]
        {
            new GameCutscene.CutsceneShot { btc = a, holdTime = 0.5f, onEnter = new UnityEngine.Events.UnityEvent() },
            new GameCutscene.CutsceneShot { btc = b, holdTime = 0.5f, onEnter = new UnityEngine.Events.UnityEvent() },
        });
        cut.shots[1].onEnter.AddListener(() => entered++);
        OS1DialogBox box = RM.os1DialogSystem.GetCurrentDialogBox();
        World.Frames(1);
        bool done = false;
        cut.OnPlay(() => done = true);
        // OnPlay takes effect at once: the static isPlaying flag, the letterbox, frozen hole
        // movement and the first shot's camera are all expected on the same frame.
        Assert.True(GameCutscene.isPlaying && box.GetLetterboxShowing() && RM.holeMovement.GetDisableMovement());
        Assert.Same(a.cam, Current());
        // Twenty-six frames pass the first shot's 0.5 s hold: the second shot's camera is current
        // and its onEnter has fired once.
        World.Frames(26);
        Assert.Same(b.cam, Current());
        Assert.Equal(1, entered);
        Assert.False(done);
        World.Until(() => done, 30);
        // After the second hold the camera goes back to the one that was current before the
        // cutscene.
        Assert.Same(start, Current());
        Assert.False(GameCutscene.isPlaying || box.GetLetterboxShowing() || RM.holeMovement.GetDisableMovement());

        cut.OnPlay();
        World.Frames(5);
        // Stopping all cutscenes logs each stopped cutscene by its object name.
        Assert.Contains("Force Stopping GameCutscene Cutscene", World.Log(GameCutscene.StopAllCutscenes));
        Assert.False(cut.GetIsPlaying() || GameCutscene.isPlaying || box.GetLetterboxShowing());
        World.Frames(40);
        Assert.Same(start, Current());                              // its shots stopped with it

        // A cutscene scene: its manager shows the "cutscene"-tagged object its value names (the enum names none:
        // the value 0 is named "0") and starts its leading camera.
        GameObject chosen = Boot.Node(default(Cutscene).ToString()), other = Boot.Node("Other");
        // Both objects carry the "cutscene" tag; only the one whose name matches the manager's
        // value is expected to stay active.
        chosen.tag = other.tag = "cutscene";
        Placed<CutsceneManager>("CutsceneManager", m => m.leadingCamera = b);
        World.Frames(1);
        Assert.True(chosen.activeSelf);
        Assert.False(other.activeSelf);
        Assert.Same(b.cam, Current());
    }

    [Fact]
    public void TheGameOverAndEndingCutscenesRunTheirSequences()
    {
        Level();
        GameOverCutsceneManager over = Placed<GameOverCutsceneManager>("GameOver", g =>
        {
            g.gameOverRenderer = Boot.Visual("GameOverCard", g.transform);
            g.shopDoor = Boot.Node("ShopDoor", g.transform).transform;
            g.slamSFXName = "Door Slam";
            g.sfxOnStart = "Game Over";
            g.music = MusicTrack.slowguitar;
            g.preGameOverDelay = g.slamDelay = 0.1f;
            g.gameOverTime = g.postGameOverDelay = 0.5f;
            // The game-over timings are kept short so the whole sequence fits within the frames
            // stepped below.
            g.shopDoorShutTime = g.slamEffectTime = 0.3f;
        });
        bool overDone = false;
        over.onGameOverComplete.AddListener(() => overDone = true);
        World.Frames(1);
        Material card = over.gameOverRenderer.material;
        // The card starts fully displaced at 1 and is expected to settle at 0 during the game-over
        // time.
        Assert.Equal(1f, card.GetFloat("_DisplaceAmount"));
        over.GameOver();
        over.ShutDoor();
        Assert.True(AudioController.IsPlaying("Game Over"));
        World.Frames(35);
        Assert.Equal(0f, card.GetFloat("_DisplaceAmount"));
        Assert.True(AudioController.IsPlaying("mus_slowguitar"));
        Assert.True(AudioController.IsPlaying("Door Slam"));
        // The shop door ends one unit below where it started.
        Assert.Equal(-1f, over.shopDoor.localPosition.y, 2);
        Assert.False(overDone);
        World.Frames(26);
        // The completion event fires only after the post-game-over delay, not when the card
        // settles.
        Assert.True(overDone);

        ButtonToCam cutCam = View("CutCam", new Vector3(0f, 20f, -20f)), ending = View("EndingCam", new Vector3(0f, 40f, -5f));
        // The cut camera moves along its path for 0.5 s before the ending camera takes over.
        cutCam.pathTime = 0.5f;
        bool played = false;
        HubCollectDonutShotCutscene end = Placed<HubCollectDonutShotCutscene>("Ending", h =>
        {
            h.cutCam = cutCam;
            h.endingCamera = ending;
            h.cutsceneMusic = MusicTrack.rapideyemovement;
            h.cutsceneHolePosition = new Vector3(5f, 0f, 5f);
            h.playCredits = true;
            h.onPlay.AddListener(() => played = true);
        });
        World.Frames(1);
        end.OnPlayCutscene();
        Assert.True(played && RM.credits.gameObject.activeSelf && RM.holeMovement.GetDisableMovement());
        Assert.Same(cutCam.cam, Current());
        Assert.True(AudioController.IsPlaying("mus_rapideyemovement"));
        // Playing the ending swaps the music: its own track starts and the game-over track stops.
        Assert.False(AudioController.IsPlaying("mus_slowguitar"));
        string log = World.Log(() => World.Frames(27));
        Assert.Same(ending.cam, Current());
        Assert.Contains("Next scene: results", log);                // the level is complete
        World.Until(() => UnitySceneManager.GetActiveScene().name == "results", 300);
    }

    [Fact]
    public void MusicAndAmbiencePlayPauseAndResumeNoneIsSilenceAndMenuMusicReplacesGameMusic()
    {
        World.Reset();
        Boot.Part<AudioController>("AudioController").AudioCategories = new[]  // the audio table: one music item
        {
            new AudioCategory { Name = "Music", AudioItems = new[] { new AudioItem { Name = "mus_levelselect" } } },
        };
        MusicManager music = Boot.Part<MusicManager>("MusicManager");
        music.SetAmbient((AmbientTrack)1);                          // a bed the scene names (the enum names only none)
        // Ambient beds are looked up as "amb_" followed by the enum value, so value 1 plays
        // "amb_1".
        Assert.True(AudioController.IsPlaying("amb_1"));
        music.SetAmbient(AmbientTrack.none);
        Assert.False(AudioController.IsPlaying("amb_1"));
        music.SetAmbient((AmbientTrack)1);
        music.SetMusic(MusicTrack.dustclears);
        Assert.False(AudioController.IsPlaying("mus_dustclears"));  // set, not started
        music.StartMusic();
        Assert.True(AudioController.IsPlaying("mus_dustclears"));
        // A second StartMusic while the track is playing only logs and does not restart it.
        Assert.Contains("Music already playing", World.Log(music.StartMusic));
        music.PauseMusic();
        music.PauseAmbience();
        // Forty frames give the paused music and ambience time to stop sounding.
        World.Frames(40);
        Assert.False(AudioController.IsPlaying("mus_dustclears") || AudioController.IsPlaying("amb_1"));
        music.UnpauseMusic(0f);
        music.UnpauseAmbience();
        Assert.True(AudioController.IsPlaying("mus_dustclears") && AudioController.IsPlaying("amb_1"));

        // A cue to start None: stop, set, start: silence.
        music.StopMusic();
        music.SetMusic(MusicTrack.None);
        // Starting with None logs that no track was found, and no "mus_" audio object is left
        // playing.
        Assert.Contains("No music track found", World.Log(music.StartMusic));
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioObject>(), o => o.audioID.StartsWith("mus_") && o.IsPlaying());

        // A level's game music plays its track; a menu scene's menu music removes it before it plays and stays.
        GameMusic game = Boot.Part<GameMusic>("GameMusic");
        game.audioTrackName = MusicTrack.levelselect;
        World.Frames(3);
        Assert.True(AudioController.IsPlaying("mus_levelselect"));
        Boot.Part<MenuMusic>("MenuMusic");
        World.Frames(3);
        // The menu music is expected to remove the level's GameMusic object, found here by its
        // name.
        Assert.Null(GameObject.Find("GameMusic"));
        UnitySceneManager.LoadScene("menu");                    // an empty scene
        World.Frames(2);
        // MenuMusic is expected to survive the scene load.
        Assert.NotNull(GameObject.Find("MenuMusic"));
        // The audio table holds only mus_levelselect, so a GameMusic asking for king_full logs the
        // name as invalid.
        Assert.Contains("Invalid or no music name specified: mus_king_full", World.Log(() =>
        {
            Boot.Part<GameMusic>("GameMusic").audioTrackName = MusicTrack.king_full;
            World.Frames(3);
        }));
    }

    [Fact]
    public void ImpactSoundsPickTheGroundsSoundAndSourcesFollowTheirCategorysVolume()
    {
        Level();
        RM.levelSettings.groundSounds = ImpactSounds.GroundType.Dirt;
        // The Can gets its sound handler on a rigidbody object placed one unit above the origin.
        ImpactSounds crate = Boot.Part<Rigidbody>("Can").gameObject.AddComponent<ImpactSounds>();
        crate.transform.position = Vector3.up;
        GameObject ground = GameObject.Find("Ground"), wall = Boot.Node("Wall");
        wall.AddComponent<BoxCollider>();
        World.Frames(55);                                           // past the first second's quiet
        // A hit against the ground collider with a relative velocity of 9 upward is expected to
        // play the level's ground-type sound, here dirt.
        crate.SendMessage("OnCollisionEnter", new Collision(ground.GetComponent<Collider>(), Vector3.up * 9f, Vector3.zero));
        Assert.True(AudioController.IsPlaying("Impact Dirt"));
        // The twenty frames between hits separate each impact from the one before.
        World.Frames(20);
        crate.SendMessage("OnCollisionEnter", new Collision(wall.GetComponent<Collider>(), Vector3.up * 9f, Vector3.zero));
        Assert.True(AudioController.IsPlaying("Impact Generic"));   // not the ground: generic
        RM.levelSettings.groundSounds = ImpactSounds.GroundType.Grass;
        World.Frames(20);
        crate.SendMessage("OnCollisionEnter", new Collision(ground.GetComponent<Collider>(), Vector3.up * 9f, Vector3.zero));
        // Changing the level's ground type changes the sound of the next ground hit.
        Assert.True(AudioController.IsPlaying("Impact Grass"));

        AudioSource radio = Boot.Part<AudioSource>("Radio");
        radio.volume = 0.8f;
        radio.gameObject.AddComponent<AudioSourceHandler>().type = AudioSourceHandler.SourceType.MUSIC;
        AudioController.SetCategoryVolume("Music", 0.5f);
        World.Frames(1);
        // The handler scales the source's own 0.8 by the category volume: 0.8 × 0.5 = 0.4.
        Assert.Equal(0.4f, radio.volume, 4);
        AudioController.SetCategoryVolume("Music", 0.25f);
        World.Frames(1);
        // At 0.25 the result is 0.8 × 0.25 = 0.2, taken from the source's first 0.8 and not from
        // the already scaled 0.4 (which would give 0.1).
        Assert.Equal(0.2f, radio.volume, 4);
    }
}
