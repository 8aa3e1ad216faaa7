// The HUD's controls for level pieces: the hacking window (Hackable, ButtonHack), the drone controller a Direct
// drone flies by (its control sets: one for the mouse schemes' keys, one for the gamepad's sticks, each button held
// steering the drone) and the camera swap button (SmellTrigger, ButtonCameraSwap, swappers) with its bg.
// Plainest working form: what the code looks up or dereferences.
using UnityEngine;
using Scheme = HolePositionRaycast.ControlScheme;

public static partial class Boot
{
    /// <summary>The drone controller's button ids (OS1QuadcopterController's BUTTON_ ids).</summary>
    static readonly string[] DroneButtons = { "forward", "backward", "left", "right", "up", "down", "turnleft", "turnright", "honk", "quit" };

    static partial void BuildHudControls(Transform hud)
    {
        OS1HackingWindow hack = Part<OS1HackingWindow>("HackingWindow", hud);
        hack.hackingWindow = Node("Window", hack.transform);
        hack.contentHolder = Node("Content", hack.hackingWindow.transform).transform;
        hack.progressBarRenderer = Visual("ProgressBar", hack.contentHolder);
        hack.windowRenderer = Visual("Window", hack.hackingWindow.transform);
        hack.windowBackRenderer = Visual("WindowBack", hack.hackingWindow.transform);
        hack.bgRenderer = Visual("BG", hack.hackingWindow.transform);

        OS1QuadcopterController drone = Part<OS1QuadcopterController>("QuadcopterController", hud);
        drone.uiHolder = Node("UI", drone.transform).transform;
        drone._fakeQuadcopterUI = Node("FakeQuadcopter", drone.uiHolder).transform;
        drone._uiButtonControlSets = new[]
        {
            DroneControlSet("Keys", drone, false, Scheme.Mouse, Scheme.PhoneSpoofWithMouse, Scheme.TabletSpoofWithMouse),
            DroneControlSet("Gamepad", drone, true, Scheme.Gamepad),
        };

        HUDCameraSwapButton swap = Part<HUDCameraSwapButton>("CameraSwap", hud);
        swap.buttonBg = Node("BG", swap.transform);
        swap.button = Part<ButtonCameraSwap>("Button", swap.transform).gameObject;
        swap.button.AddComponent<BoxCollider>();
        Place(swap.button);
    }

    /// <summary>A drone control set for its schemes: a button per id, its hold steering the drone, with its control
    /// prompt; with sticks, the two stick prompts.</summary>
    static OS1QuadcopterController.QuadcopterUIButtonControlSet DroneControlSet(string name, OS1QuadcopterController drone, bool sticks, params Scheme[] schemes)
    {
        var set = new OS1QuadcopterController.QuadcopterUIButtonControlSet { _schemes = schemes, holder = Node(name, drone.uiHolder).transform };
        set.uiButtons = System.Array.ConvertAll(DroneButtons, id =>
        {
            ButtonDeluxe b = MenuButton(id, set.holder, () => { });
            b.onHold.AddListener(() => drone.OnHoldUIButton(id));
            return new OS1QuadcopterController.QuadcopterUIButton { _button = b, _buttonID = id, _controlSTM = Part<SuperTextMesh>("Prompt", b.transform) };
        });
        if (sticks)
        {
            set._useAxisMovement = set._useAxisTurnAndHeight = true;
            set._stmMovement = Part<SuperTextMesh>("MovementPrompt", set.holder);
            set._stmTurnAndHeight = Part<SuperTextMesh>("TurnAndHeightPrompt", set.holder);
        }
        return set;
    }
}
