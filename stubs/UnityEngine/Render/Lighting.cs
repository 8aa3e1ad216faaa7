// Stand-in for UnityEngine.Light, RenderSettings and QualitySettings (not Unity's code). Nothing is lit: they keep
// the values set on them, starting from Unity's defaults.
using System;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float range { get; set; } = 10f;
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Scene lighting settings; back to Unity's defaults on EngineHost.Reset.</summary>
    public static class RenderSettings
    {
        static RenderSettings()
        {
            Defaults();
            EngineHost.Resetting += Defaults;
        }

        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Color ambientLight { get; set; }

        private static void Defaults()
        {
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogStartDistance = 0f;
            fogEndDistance = 300f;
            ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
        }
    }

    /// <summary>Quality settings; back to the defaults on EngineHost.Reset.</summary>
    public static class QualitySettings
    {
        private static int s_level;

        static QualitySettings()
        {
            Defaults();
            EngineHost.Resetting += Defaults;
        }

        /// <summary>Unity's default quality levels; the last one is the player's default.</summary>
        public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }

        /// <summary>MSAA sample count: 0 (off), 2, 4 or 8.</summary>
        public static int antiAliasing { get; set; }

        public static int GetQualityLevel() { return s_level; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            s_level = Math.Max(0, Math.Min(index, names.Length - 1));
        }

        private static void Defaults()
        {
            s_level = 5;
            antiAliasing = 2;
        }
    }
}
