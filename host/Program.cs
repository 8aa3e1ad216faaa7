// The start: does Unity's part and no more. It registers the scenes and resources that the game loads by
// name (Boot.Register), loads the boot scene (or the scene named on the command line, as Unity plays the
// scene that is open) and runs the frame loop for the number of frames asked for.
//   dotnet run --project host [-- [scene] [frames]]
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = Boot.IntroScene;
        int frames = 600;
        foreach (string a in args)
        {
            int n;
            if (int.TryParse(a, out n)) frames = n;
            else scene = a;
        }
        EngineHost.Reset();
        Boot.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        EngineHost.Run(frames);
        Console.WriteLine("Ran " + frames + " frames of \"" + scene + "\"; active scene \""
            + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\"; script exceptions: " + EngineHost.ExceptionCount);
        return 0;
    }
}
