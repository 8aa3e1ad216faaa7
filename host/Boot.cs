// The scenes and resources that the game loads by name, each built in code in its plainest working form:
// just the objects and components that the code looks up there or dereferences. No level layouts, no art.
// Each part of the game registers its own in a file of its own (Boot.*.cs).
using UnityEngine;

public static partial class Boot
{
    /// <summary>The first scene of the build: the intro scene holding Setup.</summary>
    public const string IntroScene = "intro";

    public static void Register()
    {
        RegisterStart();
        RegisterRound();
        RegisterCameras();
        RegisterOptions();
        RegisterScreens();
        RegisterStory();
        RegisterProps();
    }

    /// <summary>The boot chain: intro, hud, particles, title screen and the resources Setup loads (Boot.Start.cs).</summary>
    static partial void RegisterStart();
    /// <summary>A level: the game prefabs and the deliveries' scenes (Boot.Round.cs).</summary>
    static partial void RegisterRound();
    /// <summary>Cameras, the cursor and pressing things (Boot.Cameras.cs).</summary>
    static partial void RegisterCameras();
    /// <summary>Title screen, options, popups, languages and credits (Boot.Options.cs).</summary>
    static partial void RegisterOptions();
    /// <summary>Level select, results, store, collection, achievements and the HUD's bars (Boot.Screens.cs).</summary>
    static partial void RegisterScreens();
    /// <summary>Dialog, texting, cutscenes and music (Boot.Story.cs).</summary>
    static partial void RegisterStory();
    /// <summary>The props and effects that level pieces load by name (Boot.Props.cs).</summary>
    static partial void RegisterProps();

    /// <summary>A new object, under parent when given.</summary>
    public static GameObject Node(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A new object holding a T, under parent when given.</summary>
    public static T Part<T>(string name, Transform parent = null) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>A new object with a renderer and a blank placeholder material (the art is not in the repo).</summary>
    public static MeshRenderer Visual(string name, Transform parent = null)
    {
        MeshRenderer r = Part<MeshRenderer>(name, parent);
        r.sharedMaterial = new Material(Shader.Find("Standard"));
        return r;
    }

    /// <summary>A prefab (an asset: no messages until instantiated) holding a T, under parent when given.</summary>
    public static T Prefab<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = EngineHost.CreatePrefab(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }
}
