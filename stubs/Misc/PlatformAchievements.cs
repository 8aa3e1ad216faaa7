// Stand-in for the game's platform achievement service (console/store SDK layer, not in the repo): it
// grants nothing and records what it was told (the unlocks and clears are forgotten on EngineHost.Reset).
using System.Collections.Generic;

public static class PlatformAchievements
{
    public static int setupCount;
    /// <summary>The achievements (OS1Achievements.OS1Achievement) passed to Unlock, in order.</summary>
    public static readonly List<object> unlocked = new List<object>();
    /// <summary>The achievements passed to Clear, in order.</summary>
    public static readonly List<object> cleared = new List<object>();

    static PlatformAchievements()
    {
        UnityEngine.EngineHost.Resetting += () => { unlocked.Clear(); cleared.Clear(); };
    }

    public static void Setup()
    {
        setupCount++;
    }

    public static void Unlock(object achievement)
    {
        unlocked.Add(achievement);
    }

    public static void Clear(object achievement)
    {
        cleared.Add(achievement);
    }
}
