/*
 * Tests the menu screens and the in-level HUD by driving the running game through the World
 * harness, pressing keys and buttons, calling methods and advancing frames. Each test begins with
 * Save, which resets the world and writes the progress it needs, and most then call Title to reach
 * the title screen. The tests check scene names, which objects are active, text contents, log
 * output and values read back from DataManager. Achievement checks read
 * PlatformAchievements.unlocked, and each test starts from Save's reset.
 */
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>Level select, results, store, collection, achievements and the HUD (Boot.Screens.cs).</summary>
public class ScreensTests
{
    /// <summary>A fresh world whose save holds the given progress (deliveries completed, game complete).</summary>
    static List<OS1Delivery> Save(int deliveryIndex, bool complete = false)
    {
        // The world is reset before the save is initialized, so values left over from an earlier
        // test cannot mix with the progress set below.
        World.Reset();
        DataManager.Initialize();
        DataManager.SetCurrentDelivery(deliveryIndex);
        DataManager.SetGameComplete(complete ? 1 : 0);
        // Tests edit entries of this list before loading a scene. The level-select test shows that
        // such an edit carries through to DataManager's later lists, since hiding one entry drops
        // the level-select count to 2.
        return DataManager.GetDeliveryList();
    }

    /// <summary>Starts the game on that save and plays it to the title screen.</summary>
    static void Title()
    {
        // Loads the intro and waits up to 1000 frames for the title scene. The five extra frames
        // give the title screen's objects time to come up before a test touches them.
        UnitySceneManager.LoadScene(Boot.IntroScene);
        World.Until(() => UnitySceneManager.GetActiveScene().name == "titlescreen", 1000);
        World.Frames(5);
    }

    /// <summary>
    /// Holds the key down for one frame and releases it for one, so the press and the release each
    /// land on their own frame. Two calls in a row therefore count as two separate presses.
    /// </summary>
    static void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        World.Frames(1);
        Input.SetKey(key, false);
        World.Frames(1);
    }

    static string Scene() { return UnitySceneManager.GetActiveScene().name; }

    /// <summary>
    /// Single throws unless exactly one character under the holder is active, so this helper also
    /// checks that the level select shows one character at a time.
    /// </summary>
    static GameObject Shown(OS1LevelSelect ls)
    {
        return ls.characterHolder.Cast<Transform>().Single(t => t.gameObject.activeSelf).gameObject;
    }

    [Fact]
    public void LevelSelectShowsTheDeliveriesWithTheirCharactersMovesBetweenThemAndPlaysTheChosenOne()
    {
        // The game is marked complete here, and the title screen's level select button is asserted
        // visible below.
        Save(0, complete: true);
        Title();
        OS1LevelSelect ls = RM.os1LevelSelect;
        Assert.False(ls.levelSelectHolder.gameObject.activeSelf);
        Assert.True(RM.titleScreen.buttonLevelSelect.gameObject.activeInHierarchy);
        RM.titleScreen.buttonLevelSelect.Do();
        World.Frames(30);
        Assert.True(ls.levelSelectHolder.gameObject.activeSelf);
        Assert.Equal("Customer1(Clone)", Shown(ls).name);
        // One dot per delivery. The line's point count follows the selected delivery: 1 point on
        // the first, 2 on the second.
        Assert.Equal(3, ls.progressDisplay.transform.Cast<Transform>().Count(t => t.name == "Dot(Clone)"));
        Assert.Equal(1, ls.progressDisplay.line.positionCount);       // the line runs to the current dot

        string log = World.Log(() => Key(KeyCode.RightArrow));
        Assert.Contains("Set Level: Delivery2", log);
        Assert.Equal("Customer2(Clone)", Shown(ls).name);
        Assert.Equal(2, ls.progressDisplay.line.positionCount);
        // Starting on Delivery2 (index 1), the first Left goes to index 0 and the second wraps to
        // index 2, which shows Customer3.
        Key(KeyCode.LeftArrow);
        Key(KeyCode.LeftArrow);                                        // wraps round to the last
        Assert.Equal("Customer3(Clone)", Shown(ls).name);

        ls.playButton.Do();
        World.Until(() => Scene() == "scn_delivery_3", 300);
        // The chosen third delivery loads scn_delivery_3 and sets the current delivery to 2, so
        // the stored index is zero-based.
        Assert.Equal(2, DataManager.GetCurrentDelivery());
        World.Frames(30);
        Assert.False(ls.levelSelectHolder.gameObject.activeSelf);      // the load closed it
    }

    [Fact]
    public void ADeliveryLeftOutOfTheLevelSelectIsSkippedAndCannotBePlayed()
    {
        // Hides delivery index 1. Right from the first delivery therefore skips straight to the
        // third, and the level-select list holds 2 of the 3.
        Save(0, complete: true)[1].appearInLevelSelect = false;
        Title();
        RM.titleScreen.buttonLevelSelect.Do();
        World.Frames(30);
        Key(KeyCode.RightArrow);
        Assert.Equal("Customer3(Clone)", Shown(RM.os1LevelSelect).name);
        Assert.Equal(2, DataManager.GetDeliveryListLevelSelect().Count);
    }

    [Fact]
    public void AfterALevelTheResultsCountTheXPFillTheBarGiveTheRewardAndGoOnToTheNextDelivery()
    {
        Save(2);                                   // the second delivery has just been completed
        Title();
        RM.sceneManager.OnQueueLevel("results");
        RM.sceneManager.OnPlayQueuedLevel();
        World.Until(() => Scene() == "results", 300);
        FallManager fall = Object.FindObjectOfType<FallManager>();
        World.Frames(2);
        // The first character is hidden and the second, Customer2, is the one shown, matching the
        // delivery just completed.
        Assert.False(fall.characterHolder.GetChild(0).gameObject.activeSelf);
        Assert.Equal("Customer2(Clone)", fall.characterHolder.GetChild(1).name);

        OS1Results r = RM.results;
        // Waits up to 500 frames for the reward popup and captures everything logged while the XP
        // is counted.
        string log = World.Log(() => World.Until(() => r.quadcopterPopup.windowHolder.activeSelf, 500));
        Assert.Contains("Total XP Deliveries: 2. Current XP Delivery: 2", log);
        // The logged fill runs from 0.5 to 1, and the bar's x scale finishes at that full value of
        // 1.
        Assert.Contains("last xp: 0.5 / new xp: 1", log);
        Assert.Equal(1f, r.xpBar.localScale.x, 2);
        Assert.Equal("<c=black>XP:</c> 1248", r.xpText.text);

        // Closing the reward then brings up the done button. The new-item icon is checked before
        // done is pressed.
        World.Frames(60);                          // the reward can be closed after a second
        r.quadcopterPopup.GetComponentInChildren<ButtonDeluxe>().Do();
        World.Until(() => r.doneButton.gameObject.activeSelf, 200);
        Assert.True(r.trashopediaNewIcon.activeSelf);
        r.doneButton.Do();
        World.Until(() => Scene() == "999ft", 600);
        // After the results, the current delivery is still 2, and the underground button in the
        // 999ft scene continues on to DeliveryScenes[2].
        Assert.Equal(2, DataManager.GetCurrentDelivery());
        World.Until(() => RM.calendar.undergroundHolder.activeSelf, 300);
        StartTests.Click(RM.calendar.calendarUndergroundButton);    // its display dismissed, the underground goes on
        World.Until(() => Scene() == Boot.DeliveryScenes[2], 300);   // to that delivery
    }

    [Fact]
    public void ADeliveryEarningNoXPLeavesTheBarEmptyAndGivesNoReward()
    {
        // Delivery index 0 is set to earn no XP. PlayIntro is then called directly on the title
        // screen, without loading the results scene.
        Save(1)[0].earnsRaccoonXP = false;
        Title();
        OS1Results r = RM.results;
        r.PlayIntro();
        World.Until(() => r.doneButton.gameObject.activeSelf, 500);
        Assert.Equal(0f, r.xpBar.localScale.x);
        Assert.Equal("<c=black>XP:</c> 0", r.xpText.text);
        Assert.False(r.quadcopterPopup.windowHolder.activeSelf);
    }

    [Fact]
    public void ALevelsItemsShowInTheCollectionOneByOneAndAchievementsAreCountedInTheSave()
    {
        Save(1);
        Title();
        RM.sceneManager.OnQueueLevel("results");
        RM.sceneManager.OnPlayQueuedLevel();
        OS1Results r = RM.results;
        // Waits up to 1000 frames for the collection button to appear on the results screen.
        World.Until(() => r.trashopediaButton.gameObject.activeSelf, 1000);
        Assert.True(r.trashopediaNewIcon.activeSelf);              // the level's items are new
        r.trashopediaButton.Do();
        World.Frames(30);
        OS1InventoryManager inv = RM.os1InventoryManager;
        Assert.False(r.trashopediaNewIcon.activeSelf);
        Assert.True(inv.inventoryWindow.activeSelf);
        // The names are sorted, so the assertion holds whatever order FindObjectsOfType returns
        // the items in.
        string[] shown = Object.FindObjectsOfType<OS1ItemUI>().Where(i => i.type == OS1ItemUI.UIType.TrashopediaItem)
            .Select(i => i.item.itemName).OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "Apple Core", "Tin Can" }, shown);
        // Inspection opens on Tin Can, and one Right press moves it to Apple Core.
        Assert.Equal("<w=subtle>Tin Can", inv.inspectionTextName.text);
        Key(KeyCode.RightArrow);
        Assert.Equal("<w=subtle>Apple Core", inv.inspectionTextName.text);

        inv.hudButtonHide._button.Do();
        World.Frames(30);
        Assert.False(inv.inventoryWindow.activeSelf);
        // A y position above 0.1 shows the close tab raised again when the collection is reopened
        // after being closed.
        r.trashopediaButton.Do();                                  // opened again, its close tab comes back up
        World.Frames(30);
        Assert.True(inv.hudButtonHide.buttonHolder.transform.localPosition.y > 0.1f);
        StartTests.Click(inv.hudButtonHide._button);
        World.Frames(30);
        Assert.False(inv.inventoryWindow.activeSelf);
        // Re-initializing reads back from the save. That shows the inspected item index 1 was
        // written, not only held in memory.
        DataManager.Initialize();                                  // the save keeps the item on show
        Assert.Equal(1, DataManager.GetTrashopediaIndex());

        // A helper on a new object reports two achievements once each. Both counts read back as 1
        // after a reload, but only FIND_AIRSHIP is sent to the platform at that count.
        OS1AchievementHelper helper = new GameObject("Airship").AddComponent<OS1AchievementHelper>();
        helper.UpdateAchievement("FIND_AIRSHIP");
        helper.UpdateAchievement("QUACK_100_TIMES");
        DataManager.Initialize();
        Assert.Equal(1, DataManager.GetAchievement("FIND_AIRSHIP"));
        Assert.Equal(1, DataManager.GetAchievement("QUACK_100_TIMES"));
        Assert.Equal(new[] { "FIND_AIRSHIP" }, PlatformAchievements.unlocked.Cast<OS1Achievements.OS1Achievement>().Select(a => a.ID));
    }

    [Fact]
    public void AnAchievementAlreadyUnlockedIsNotSentAgain()
    {
        Save(0);
        // Starting from 99, the first update makes 100 and unlocks. The second makes 101, but the
        // platform list still holds a single entry.
        DataManager.SetAchievement("QUACK_100_TIMES", 99);
        OS1Achievements.UpdateAchievement("QUACK_100_TIMES");
        OS1Achievements.UpdateAchievement("QUACK_100_TIMES");
        Assert.Equal(101, DataManager.GetAchievement("QUACK_100_TIMES"));
        Assert.Single(PlatformAchievements.unlocked);
    }

    [Fact]
    public void TheStoreSpendsPointsOnAnItemAndRefusesOneItCannotSell()
    {
        Save(0);
        Title();
        OS1Store store = RM.os1Store;
        bool done = false;
        // The callback sets done, which is checked only after the store's done button closes the
        // store.
        store.PlayStoreRoutine(() => done = true);
        World.Frames(150);
        Assert.True(store.mainScreenHolder.activeSelf);
        Assert.Equal("<w=wander>$110", store.pointsText.text);
        Assert.False(store.doneButton.GetButtonIsActive());
        OS1ItemUI[] items = Object.FindObjectsOfType<OS1ItemUI>().Where(i => i.type == OS1ItemUI.UIType.StoreItem).ToArray();
        OS1ItemUI fuel = items.Single(i => i.item.itemName == "Gamer Fuel");
        OS1ItemUI plunger = items.Single(i => i.item.itemName == "Golden Plunger");
        // An item the store cannot sell shows "--" in place of a price.
        Assert.Equal("--", plunger.textStorePrice.text);

        // Buying Gamer Fuel moves the points from $110 to $80. While they tick down the amount is
        // drawn in red, and afterwards the item is Owned and the done button becomes active.
        StartTests.Click(fuel);                                     // bought with a click, confirmed with a click
        StartTests.Click(RM.os1popup.buttonYes);
        World.Frames(9);
        Assert.StartsWith("<w=wander>$<c=red>", store.pointsText.text);   // ticking down
        World.Frames(80);
        Assert.Equal("<w=wander>$80", store.pointsText.text);
        Assert.Equal(OS1InventoryItem.StoreItemState.Owned, fuel.GetStoreItemStateOverride());
        Assert.True(store.doneButton.GetButtonIsActive());
        // The purchase unlocks BUY_GAMER_FUEL, and it is the only platform achievement sent in
        // this test.
        Assert.Equal("BUY_GAMER_FUEL", PlatformAchievements.unlocked.Cast<OS1Achievements.OS1Achievement>().Single().ID);

        World.Frames(20);
        // Releasing on the unsellable plunger opens the unavailable popup. Confirming it leaves
        // the points at $80 and the item's state at NA.
        plunger.Up();
        Assert.Equal("Menus/STORE_UNAVAILABLE", RM.os1popup.textHeader.text);
        RM.os1popup.buttonYes.Do();
        World.Frames(60);
        Assert.Equal("<w=wander>$80", store.pointsText.text);
        Assert.Equal(OS1InventoryItem.StoreItemState.NA, plunger.GetStoreItemStateOverride());

        store.doneButton.Do();
        World.Frames(60);
        Assert.True(done);
        Assert.False(store.storeHolder.activeSelf);
    }

    [Fact]
    public void TheHudShowsTheLevelsCharacterTheHolesTopObjectBarsOverlaysSubtitlesRumbleAndSaving()
    {
        // Delivery index 1 is given Mira as its hole character and the River presence setting. The
        // terms added below give the tutorial and presence keys real strings for the text checks.
        OS1Delivery level = Save(1)[1];
        level.holeCharacter = OS1GameUI.Character.Mira;
        level.richPresenceSetting = OS1RichPresence.Setting.River;
        I2.Loc.LanguageSourceAsset terms = Resources.Load<I2.Loc.LanguageSourceAsset>("I2Languages");
        terms.AddTerm("Menus/TUTORIAL_CATAPULT_PC", "Click the crank");
        terms.AddTerm("Menus/TUTORIAL_CATAPULT_POSTFIX", "to launch!");
        terms.AddTerm("Levels/PRESENCE_RIVER", "<<At the River>>");
        UnitySceneManager.LoadScene(Boot.DeliveryScenes[1]);                     // a level that permits launching
        string log = World.Log(() => World.Until(() => RM.calendar != null && RM.calendar.locationHolder.activeSelf, 200));
        // The log shows the presence term's text without its double angle brackets.
        Assert.Contains("Entering Rich Presence Setting: At the River", log);
        RM.calendar.calendarButton.Do();
        World.Until(() => RM.levelSettings.GetIsPlaying() && !RM.cameraManager.GetMoving(), 300);
        OS1GameUI ui = RM.gameUI;
        // Only the second character holder is active, which corresponds to Mira set above.
        Assert.Equal(new[] { false, true }, ui.characters.Select(c => c._characterHolder.activeSelf));

        FallState crate = GameObject.Find("Crate 1").GetComponent<FallState>();   // swallowed, as RoundTests plays it
        // Moves the crate through the hole's top trigger, enters and exits it, then leaves the
        // crate falling below the hole. The HUD then records it as the hole object.
        crate.transform.position = RM.holePos;
        RM.holeTriggerTop.SendMessage("OnTriggerEnter", crate.GetComponent<Collider>());
        crate.transform.position = RM.holePos + Vector3.down * 2f;
        RM.holeTriggerTop.SendMessage("OnTriggerExit", crate.GetComponent<Collider>());
        crate.transform.position = RM.holePos + Vector3.down * 8f;
        crate.GetRigidbody().velocity = Vector3.down * 5f;
        World.Frames(30);
        Assert.Same(crate.gameObject, ui.holeObj);
        Assert.True(ui.holeUIHolder.activeSelf);

        OS1StatusBars hp = RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.PlayerHP);
        // After 200 frames the boss bar's cutoff reads 1. Setting the amount to 0.5 brings the
        // cutoff to 0.5 within 60 frames.
        hp.SetBossFightBar(true, true);
        World.Frames(200);
        Assert.Equal(1f, hp.bossFightBarRenderer.material.GetFloat("_Cutoff"));
        hp.ChangeBossFightBarAmount(0.5f);
        World.Frames(60);
        Assert.Equal(0.5f, hp.bossFightBarRenderer.material.GetFloat("_Cutoff"));

        OS1OverlayTrigger alarm = new GameObject("Alarm").AddComponent<OS1OverlayTrigger>();
        alarm.overlayType = OS1OverlayManager.OverlayType.Alarm;
        // Both the set and clear times are half a second, and the overlay's active state is
        // checked 10 and 30 frames after each call.
        alarm.setTime = alarm.clearTime = 0.5f;
        GameObject overlay = RM.os1OverlayManager.overlays.Single(o => o.type == alarm.overlayType).r.gameObject;
        alarm.SetOverlay();
        World.Frames(10);
        Assert.True(overlay.activeSelf);
        alarm.ClearOverlay();
        World.Frames(30);
        Assert.False(overlay.activeSelf);

        OS1TutorialScreen tut = RM.os1TutorialScreen;
        SuperTextMesh text = tut.tutText.GetComponent<SuperTextMesh>();
        RM.levelSettings.SetSubtitle("Dialog/SUB_SEEN");                         // no subtitles without audio in English
        World.Frames(1);
        Assert.NotEqual("Dialog/SUB_SEEN", text.text);
        RM.levelSettings.SetAudioSubtitle("Dialog/SUB_HEARD");
        World.Frames(40);
        Assert.Equal("Dialog/SUB_HEARD", text.text);
        Assert.True(tut.tutPopup.gameObject.activeSelf);
        RM.levelSettings.StopSubtitle();
        World.Frames(30);
        Assert.False(tut.tutPopup.gameObject.activeSelf);
        // Unity runs a coroutine up to its first yield inside StartCoroutine, so the popup is
        // already active on the next line without advancing a frame.
        tut.StartCoroutine(tut.SetPopup(true, OS1TutorialScreen.TutorialType.Catapult, false));
        Assert.True(tut.tutPopup.gameObject.activeSelf);
        // The two added terms are joined with a space and wrapped in the wander tag.
        Assert.Equal("<w=wander>Click the crank to launch!", text.text);   // the hint for the mouse

        InputDevice pad = new InputDevice("Pad");
        InputManager.AttachDevice(pad);
        OS1RumbleHelper rumble = new GameObject("Rumble").AddComponent<OS1RumbleHelper>();
        // With the pad attached but never used, the rumble leaves its vibration at 0.
        rumble.Rumble();                                                          // not on the mouse
        Assert.Equal(0f, pad.Vibration);
        // After a button on the pad is pressed, the rumble sets vibration to 0.3 within a frame,
        // and it drops back to 0 within 15 frames.
        pad.SetControl(InputControlType.Action4, 1f);
        World.Frames(2);
        rumble.Rumble();
        World.Frames(1);
        Assert.Equal(0.3f, pad.Vibration);
        World.Frames(15);
        Assert.Equal(0f, pad.Vibration);

        Transform icon = RM.savingIcon.icon;
        // Writing to the save shows the saving icon, which reaches full scale within 60 frames and
        // shrinks back to 0 within a further 160.
        DataManager.SetCurrentDelivery(0);
        World.Frames(60);
        Assert.Equal(1f, icon.localScale.x, 2);
        World.Frames(160);
        Assert.Equal(0f, icon.localScale.x, 2);
    }
}
