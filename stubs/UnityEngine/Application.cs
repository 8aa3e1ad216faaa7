// Stand-in for UnityEngine.Application (Unity is not available here): a focused Linux player, not the editor.
// Beyond Unity's API: quitRequested (set by Quit, which does not exit the process) and a setter for
// persistentDataPath (the host or a test points it at its own folder).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_PersistentDataPath;

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isConsolePlatform { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>True once Quit() was called (beyond Unity's API); EngineHost.Reset clears it.</summary>
        public static bool quitRequested { get; private set; }

        public static void Quit() { quitRequested = true; }

        /// <summary>Default: a folder under the system temp dir; settable (beyond Unity's API). Created when read.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = s_PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
            set { s_PersistentDataPath = value; }
        }

        internal static void Reset()
        {
            quitRequested = false;
            targetFrameRate = -1;
        }
    }
}
