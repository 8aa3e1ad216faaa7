using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>Test helpers: a fresh engine world per test, as the start makes it.</summary>
public static class World
{
    static readonly Assembly GameAssembly = typeof(RM).Assembly;

    /// <summary>Resets the engine stand-in, forgets the game's static references to objects of the last world
    /// (all of RM, DataManager's data and the singletons), points the save folder at a new empty folder, and registers the start's scenes
    /// and resources (Boot.Register).</summary>
    public static void Reset()
    {
        EngineHost.Reset();
        foreach (Type t in GameAssembly.GetTypes())
        {
            if (t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral || f.IsInitOnly) continue;
                if (t == typeof(DataManager) && !f.FieldType.IsValueType) f.SetValue(null, null); // read again by Initialize
                else if (t == typeof(RM)) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                else if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            }
        }
        string dir = Path.Combine(Path.GetTempPath(), "hole-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        Boot.Register();
    }

    /// <summary>Runs n frames and fails if a script threw.</summary>
    public static void Frames(int n)
    {
        EngineHost.Run(n);
        if (EngineHost.ExceptionCount > 0) throw new Exception("a script threw", EngineHost.LastException);
    }

    /// <summary>Runs frames until the condition holds (at most max frames); fails if a script threw.</summary>
    public static int Until(Func<bool> done, int max = 2000)
    {
        for (int i = 0; i < max; i++)
        {
            if (done()) return i;
            Frames(1);
        }
        throw new Exception("condition not reached in " + max + " frames");
    }

    /// <summary>Captures what the game prints (Debug.Log goes to standard output) while action runs.</summary>
    public static string Log(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try { action(); }
        finally { Console.SetOut(old); }
        return w.ToString();
    }
}
