// Cameras, the cursor and pressing things: the HUD camera's cursor, a scene's main camera, and the prefabs their
// code loads by name: the camera labels (CameraLabelUI puts one on the HUD camera per label), InputDrag's drag
// plane and the collision material CameraLevelBoundaries gives its colliders. Plainest working form.
using UnityEngine;

public static partial class Boot
{
    /// <summary>The label prefabs CameraLabelUI loads, one per label type.</summary>
    public static readonly string[] CameraLabels =
    {
        "CameraLabelTextButton", "CameraLabelCircleButton", "CameraLabelTriangleButton",
        "CameraLabelMessageButton", "CameraLabelDeliveryButton",
    };

    static partial void RegisterCameras()
    {
        foreach (string label in CameraLabels)
        {
            EngineHost.RegisterResource(label, () => CameraLabel(label));
        }
        // InputDrag's own plane, shown while a drag lasts (a placeholder with no collider: the level's drag planes catch the pointer).
        EngineHost.RegisterResource("DragPlane", () => EngineHost.CreatePrefab("DragPlane"));
        EngineHost.RegisterResource("Materials/Collision", () => new Material(Shader.Find("Standard")));
    }

    /// <summary>The cursor drawn by the HUD camera: its holder, squish holder and one look per cursor type.</summary>
    static partial void BuildHudCameras(Transform hud)
    {
        CursorManager cursor = hud.Find("HUDCamera").gameObject.AddComponent<CursorManager>();
        cursor.cursorHolder = Node("Cursor", cursor.transform).transform;
        cursor.cursorSquishHolder = Node("Squish", cursor.cursorHolder).transform;
        cursor.cursorNormal = Visual("Normal", cursor.cursorSquishHolder).transform;
        cursor.cursorAction = Visual("Action", cursor.cursorSquishHolder).transform;
        cursor.cursorCamera = Visual("Camera", cursor.cursorSquishHolder).transform;
        cursor.cursorKey = Visual("Key", cursor.cursorSquishHolder).transform;
        cursor.cursorHole = Visual("Hole", cursor.cursorSquishHolder).transform;
        cursor.mask = 1 << 11;
    }

    /// <summary>A scene's main camera, registered as the game's camera.</summary>
    public static Camera MainCamera()
    {
        Camera cam = Part<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<RegisterCamera>().cameraType = CameraType.camera;
        return cam;
    }

    /// <summary>A camera label: a button on the buttons layer (11) that HolePositionRaycast presses
    /// through the HUD camera, with its text.</summary>
    static Object CameraLabel(string name)
    {
        ButtonDeluxe b = Prefab<ButtonDeluxe>(name);
        b.gameObject.layer = 11;
        b.gameObject.AddComponent<BoxCollider>();
        b.content = Node("Content", b.transform).transform;
        b._stm = Part<SuperTextMesh>("Text", b.content);
        return b.gameObject;
    }
}
