// The scenes and resources that the game loads by name, each built in code in its plainest working form:
// just the objects and components that the code looks up there or dereferences. No level layouts, no art.
using UnityEngine;

public static class Boot
{
    /// <summary>The first scene of the build: the intro scene holding Setup.</summary>
    public const string IntroScene = "intro";

    public static void Register()
    {
        EngineHost.RegisterScene(IntroScene, () =>
        {
            new GameObject("_Setup").AddComponent<Setup>();
        });
    }
}
