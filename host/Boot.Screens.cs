// Level select, results, store, collection and the HUD's bars, as the game holds them: the deliveries' own data
// (the character that falls into the results, the items collected there, whether they earn XP), the "results"
// scene a delivery hands over to (FallManager), and the HUD's screens: level select, results with its reward
// popup, store, collection window, status bars, overlays, tutorial/subtitle popup, saving icon and the game UI's
// characters. Plainest working form: what the code looks up or dereferences.
using System.Collections.Generic;
using UnityEngine;

public static partial class Boot
{
    /// <summary>The items collected in each delivery (OS1Delivery.inventory), in delivery order.</summary>
    static readonly string[][] DeliveryItems =
    {
        new[] { "Tin Can", "Apple Core" },
        new[] { "Rubber Duck" },
        new[] { "Gold Donut" },
    };

    static partial void RegisterScreens()
    {
        // The results scene: its Setup (played on its own, it starts the game; reached from a level, it goes),
        // its camera and the character falling past the desk, handing over to the HUD's results screen.
        EngineHost.RegisterScene("results", () =>
        {
            Part<Setup>("_Setup");
            MainCamera();
            FallManager fall = Part<FallManager>("FallManager");
            fall.characterHolder = Node("CharacterHolder", fall.transform).transform;
            Node("DeskCharacter", fall.characterHolder);
        });
        // The underground scene before each delivery, a level: its camera rig and view, the character manager its
        // dialog reaches, and LevelSettings, whose underground display, once dismissed, plays the delivery's
        // message or goes on to the delivery's scene (the level itself never starts: no delivery of its own).
        EngineHost.RegisterScene("999ft", () =>
        {
            CameraRig();
            OS1UndergroundManager underground = Part<OS1UndergroundManager>("UndergroundManager");
            Part<OS1CharacterManager>("CharacterManager");
            LevelSettings level = Part<LevelSettings>("LevelSettings");
            level.delayIntro = true;
            level.locationType = Calendar.DisplayType.Underground;
            level.startLevelOnDisplayComplete = false;
            level.invokeEventOnDisplayComplete = true;
            level.onLocationDisplayComplete = new UnityEngine.Events.UnityEvent();
            level.onLocationDisplayComplete.AddListener(underground.PlayCurrentDeliveryMessage);
            level.cameras = new[] { View("View", new Vector3(0f, 14f, -12f)) };
        });
    }

    /// <summary>Each delivery's data: the falling character, the items collected there and XP for the deliveries
    /// before the last (the last one completes the game).</summary>
    static partial void DressDeliveries(List<OS1Delivery> deliveries)
    {
        for (int i = 0; i < deliveries.Count; i++)
        {
            OS1Delivery d = deliveries[i];
            d.customerFallingPrefab = Prefab<Animator>("Customer" + (i + 1)).gameObject;
            Visual("Body", d.customerFallingPrefab.transform);
            d.earnsRaccoonXP = !d.completesGame;
            foreach (string name in DeliveryItems[i]) d.inventory.Add(InventoryItemAsset(name));
        }
    }

    /// <summary>An item asset with its prop (a model shown spinning in the collection).</summary>
    static OS1InventoryItem InventoryItemAsset(string name)
    {
        OS1InventoryItem item = ScriptableObject.CreateInstance<OS1InventoryItem>();
        item.name = item.itemName = name;
        item.itemDescription = "A " + name + ".";
        item.prop = Prefab<MeshRenderer>(name + " Prop").gameObject;
        item.prop.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        return item;
    }

    static partial void BuildHudScreens(Transform hud)
    {
        BuildGameUICharacters(hud.GetComponentInChildren<OS1GameUI>(true));
        BuildLevelSelectScreen(hud);
        BuildResultsScreen(hud);
        BuildStoreScreen(hud);
        BuildCollectionScreen(hud);

        OS1StatusBarsManager bars = Part<OS1StatusBarsManager>("StatusBars", hud);
        OS1StatusBarsManager.Type[] types = { OS1StatusBarsManager.Type.BossHP, OS1StatusBarsManager.Type.PlayerHP };
        bars.bars = new OS1StatusBarsManager.Bar[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            OS1StatusBars bar = Part<OS1StatusBars>(types[i].ToString(), bars.transform);
            bar.bossFightBarHolder = Node("Holder", bar.transform);
            bar.bossFightBarRenderer = Visual("Bar", bar.bossFightBarHolder.transform);
            bar.bossNameText = Part<SuperTextMesh>("Name", bar.bossFightBarHolder.transform);
            bars.bars[i] = new OS1StatusBarsManager.Bar { statusBar = bar, barType = types[i] };
        }

        OS1OverlayManager overlays = Part<OS1OverlayManager>("Overlays", hud);
        foreach (OS1OverlayManager.OverlayType t in System.Enum.GetValues(typeof(OS1OverlayManager.OverlayType)))
        {
            if (t != OS1OverlayManager.OverlayType.None) overlays.overlays.Add(new GameOverlay { type = t, r = Visual(t.ToString(), overlays.transform) });
        }

        OS1TutorialScreen tut = Part<OS1TutorialScreen>("TutorialScreen", hud);
        tut.tutPopup = Node("Popup", tut.transform).transform;
        tut.tapIconHolder = Node("TapIcon", tut.tutPopup).transform;
        tut.tutText = Part<OS1LocalizedText>("Text", tut.tutPopup);   // with its SuperTextMesh

        SavingIcon saving = Part<SavingIcon>("SavingIcon", hud);
        saving.icon = Node("Icon", saving.transform).transform;
    }

    /// <summary>The game UI's characters (OS1Delivery.holeCharacter), each with its animator.</summary>
    static void BuildGameUICharacters(OS1GameUI ui)
    {
        OS1GameUI.Character[] kinds = { OS1GameUI.Character.Raccoon, OS1GameUI.Character.Mira };
        ui.characters = new OS1GameUICharacter[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            Animator anim = Part<Animator>(kinds[i].ToString(), ui.raccoonUIHolder.transform);
            ui.characters[i] = new OS1GameUICharacter { _character = kinds[i], _characterHolder = anim.gameObject, _characterAnimator = anim };
        }
    }


    /// <summary>The level select: its back tab, arrows and play button, the background it fades in, the level's
    /// thumbnail, name, character and the progress line.</summary>
    static void BuildLevelSelectScreen(Transform hud)
    {
        OS1LevelSelect ls = Part<OS1LevelSelect>("LevelSelect", hud);
        ls.levelSelectHolder = Node("Holder", ls.transform).transform;
        Transform h = ls.levelSelectHolder;
        ls.levelText = Part<SuperTextMesh>("LevelText", ls.transform);
        ls.navButtonBack = StateButton("Back", h, ls.OnPressButtonBack);
        MenuButton("Left", h, () => ls.OnPressButtonNavigate(-1));
        MenuButton("Right", h, () => ls.OnPressButtonNavigate(1));
        ls.playButton = MenuButton("Play", h, ls.OnPressButtonPlay);
        ls.materialTransition._mats = new[] { new OS1MaterialTransition.OS1MaterialTransitionMaterial { _renderer = Visual("BG", h), key = "_Amount" } };
        ls.levelThumbRenderer = Visual("Thumb", h);
        ls.levelThumbRendererBG = Visual("ThumbBG", h);
        ls.levelNameText = Part<OS1LocalizedText>("LevelName", h);
        ls.characterHolder = Node("Characters", h).transform;
        ls.missingCharacter = Node("MissingCharacter", ls.characterHolder);   // shown only for a level without one
        ls.missingCharacter.SetActive(false);

        OS1LevelSelectProgressDisplay progress = Part<OS1LevelSelectProgressDisplay>("Progress", h);
        progress.cursor = Node("Cursor", progress.transform).transform;
        progress.levelDot = Node("Dot", progress.transform).transform;
        progress.line = Part<LineRenderer>("Line", progress.transform);
        ls.progressDisplay = progress;
    }

    /// <summary>The results: success text, XP bar, the collection and done buttons, the outro and the reward.</summary>
    static void BuildResultsScreen(Transform hud)
    {
        OS1Results r = Part<OS1Results>("Results", hud);
        r.resultsHolder = Node("Holder", r.transform);
        Transform h = r.resultsHolder.transform;
        r.successText = Part<SuperTextMesh>("Success", h);
        r.xpBarHolder = Node("XPBarHolder", h).transform;
        r.xpBar = Node("XPBar", r.xpBarHolder).transform;
        r.xpText = Part<SuperTextMesh>("XP", r.xpBarHolder);
        // The collection button opens the pause menu's collection as well (the level's new items).
        r.trashopediaButton = MenuButton("Trashopedia", h, r.OnPressTrashopediaButton);
        r.trashopediaButton.onTouch.AddListener(() => RM.pauseMenu.OnPressTrashopediaButton());
        r.trashopediaNewIcon = Node("New", r.trashopediaButton.transform);
        r.doneButton = MenuButton("Done", h, r.OnPressDoneButton);
        r.reflectionQuadRenderer = Visual("Reflection", h);
        r.outroBG = Visual("OutroBG", r.transform);
        r.outroLogo = Visual("OutroLogo", r.transform);
        r.outroLogo.gameObject.AddComponent<BoxCollider>();

        // The reward: the quadcopter popup, closed with its button.
        OS1RaccoonPopupWindow popup = Part<OS1RaccoonPopupWindow>("QuadcopterPopup", r.transform);
        popup.windowHolder = Node("Window", popup.transform);
        MenuButton("Close", popup.windowHolder.transform, popup.OnPressCloseButton);
        r.quadcopterPopup = popup;
    }

    /// <summary>An item's entry (collection or store): its button, title, model background and store texts.</summary>
    static OS1ItemUI ItemTemplate(OS1ItemUI ui, OS1ItemUI.UIType type)
    {
        ui.type = type;
        ui.gameObject.layer = 11;
        ui.gameObject.AddComponent<BoxCollider>();
        ButtonDeluxe button = ui.gameObject.AddComponent<ButtonDeluxe>();
        button.content = ui.transform;
        ui.title = Part<SuperTextMesh>("Title", ui.transform);
        ui.newIcon = Node("New", ui.transform);
        ui.bg = Node("BG", ui.transform);
        ui.silhouetteMask = Visual("Silhouette", ui.transform);
        ui.bgBubble = Visual("Bubble", ui.bg.transform);
        ui.textStorePrice = Part<SuperTextMesh>("Price", ui.transform);
        ui.textStoreDescription = Part<SuperTextMesh>("Description", ui.transform);
        ui.outline = Node("Outline", ui.transform);
        ui.storeItemRenderers = new Renderer[] { ui.bgBubble };
        return ui;
    }

    /// <summary>The store: its points, done button and the two items on sale (one it cannot sell yet), bought
    /// through the item entry cloned per item.</summary>
    static void BuildStoreScreen(Transform hud)
    {
        OS1Store store = Part<OS1Store>("Store", hud);
        store.storeHolder = Node("Holder", store.transform);
        Transform h = store.storeHolder.transform;
        store.storeLogo = Node("Logo", h).transform;
        store.storeBG = Visual("BG", h).gameObject;
        store.barsTop = Node("BarsTop", store.transform).transform;
        store.barsBottom = Node("BarsBottom", store.transform).transform;
        store.mainScreenHolder = Node("Main", h);
        store.pointsText = Part<SuperTextMesh>("Points", store.mainScreenHolder.transform);
        store.doneButton = MenuButton("Done", store.mainScreenHolder.transform, store.OnPressDoneButton);
        store.itemTemplate = ItemTemplate(Part<OS1ItemUI>("Item", store.mainScreenHolder.transform), OS1ItemUI.UIType.StoreItem).gameObject;
        OS1InventoryItem fuel = InventoryItemAsset("Gamer Fuel");
        fuel.storeItemPrice = 30;
        fuel.storeState = OS1InventoryItem.StoreItemState.Available;
        fuel.achievementID = "BUY_GAMER_FUEL";
        OS1InventoryItem plunger = InventoryItemAsset("Golden Plunger");
        plunger.storeItemPrice = 500;
        plunger.storeState = OS1InventoryItem.StoreItemState.Unavailable;
        store.items = new[] { fuel, plunger };
        store.mustBuyToExit = fuel;
        store.itemPositions = new Transform[store.items.Length];
        for (int i = 0; i < store.items.Length; i++)
        {
            store.itemPositions[i] = Node("Slot" + (i + 1), store.mainScreenHolder.transform).transform;
            store.itemPositions[i].localPosition = new Vector3(i * 3f, -2f, 41f);   // in the HUD camera's view
        }
    }

    /// <summary>The collection (Trashopedia): every delivery's items on two splines around the inspected one.</summary>
    static void BuildCollectionScreen(Transform hud)
    {
        OS1InventoryManager inv = Part<OS1InventoryManager>("Inventory", hud);
        foreach (OS1Delivery d in ((GameObject)Resources.Load("DeliveryEditor")).GetComponent<OS1DeliveryEditor>().deliveryList)
        {
            inv.itemDatabase.AddRange(d.inventory);
        }
        inv.inventoryWindow = Node("Window", inv.transform);
        Transform w = inv.inventoryWindow.transform;
        w.localPosition = new Vector3(0f, -2f, 41f);   // its items and their splines in the HUD camera's view
        inv.uiItemTemplate = ItemTemplate(Prefab<OS1ItemUI>("ItemUI"), OS1ItemUI.UIType.TrashopediaItem).gameObject;
        inv.itemSplineLeft = CollectionSpline("SplineLeft", w, -8f, -2f);
        inv.itemSplineRight = CollectionSpline("SplineRight", w, 2f, 8f);
        // The close tab stands beside the window, not in it: the window is still inactive when the tab eases in.
        inv.hudButtonHide = StateButton("Close", inv.transform, () => RM.pauseMenu.OnPressCloseTrashopediaButton());
        inv.inspectionWindow = Node("Inspection", w);
        Transform insp = inv.inspectionWindow.transform;
        inv.inspectionTextName = Part<SuperTextMesh>("Name", insp);
        inv.inspectionTextDescription = Part<SuperTextMesh>("Description", insp);
        inv.inspectionModelPosition = Node("ModelPosition", insp).transform;
        inv.bgRenderers = new Renderer[] { Visual("BG", w) };
        inv.locationHolder = Node("Location", w).transform;
        inv.locationStripRenderer = Visual("Strip", inv.locationHolder);
        inv.locationText = Part<SuperTextMesh>("Text", inv.locationHolder);
        inv.locationScrollButtons = Node("ScrollButtons", inv.locationHolder);
        MenuButton("Previous", inv.locationScrollButtons.transform, () => inv.OnPressLocationNavButton(1));
        MenuButton("Next", inv.locationScrollButtons.transform, () => inv.OnPressLocationNavButton(-1));
        inv.holderYLimits = new Vector2(-10f, 10f);
    }

    /// <summary>A spline of two nodes from x0 to x1 (the left one runs in towards the inspected item, the right
    /// one out from it).</summary>
    static Spline CollectionSpline(string name, Transform parent, float x0, float x1)
    {
        Spline s = Part<Spline>(name, parent);
        float[] xs = { x0, x1 };
        for (int i = 0; i < xs.Length; i++)
        {
            SplineNode node = Part<SplineNode>("Node" + i, s.transform);
            node.transform.localPosition = new Vector3(xs[i], 0f, 0f);
            s.splineNodesArray.Add(node);
        }
        return s;
    }
}
