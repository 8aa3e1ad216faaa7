// Stand-in for UnityEngine.Screen, Resolution, Cursor, SystemInfo and BatteryStatus (a stand-in, not Unity's code).
// No display or device: the screen is a 1920x1080 full-screen window until SetResolution changes it; EngineHost.Reset
// puts the screen and the cursor back.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        static readonly int[,] common = { { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 }, { 2560, 1440 }, { 3840, 2160 } };
        static int w = 1920, h = 1080;

        static Screen()
        {
            EngineHost.Resetting += () => SetResolution(1920, 1080, true);
        }

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = w, height = h, refreshRate = 60 }; }
        }

        /// <summary>The common sizes at 60 Hz, smallest first; the current size is included.</summary>
        public static Resolution[] resolutions
        {
            get
            {
                List<Resolution> list = new List<Resolution>();
                for (int i = 0; i < common.GetLength(0); i++)
                    list.Add(new Resolution { width = common[i, 0], height = common[i, 1], refreshRate = 60 });
                if (!list.Contains(currentResolution)) list.Add(currentResolution);
                list.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));
                return list.ToArray();
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
            fullScreen = fullscreen;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        static Cursor()
        {
            EngineHost.Resetting += () => visible = true;
        }
    }

    public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }

    /// <summary>No battery is known; every render texture format is supported.</summary>
    public static class SystemInfo
    {
        public static BatteryStatus batteryStatus { get { return BatteryStatus.Unknown; } }
        public static float batteryLevel { get { return -1f; } }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }
}
