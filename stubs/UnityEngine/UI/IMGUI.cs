// Stand-in for UnityEngine.Gizmos and the immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUISkin, GUIStyle)
// (a stand-in, not Unity's code). There is no renderer: draw calls draw nothing, the state (colour, matrix, skin)
// is kept (until EngineHost.Reset), and controls return their input unchanged since nobody clicks or types in them.
using System;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        static Gizmos()
        {
            EngineHost.Resetting += () => { color = Color.white; matrix = Matrix4x4.identity; };
        }

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
    }

    [Serializable]
    public class GUIStyle
    {
    }

    public class GUISkin : ScriptableObject
    {
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    /// <summary>
    /// No method here checks that it runs inside OnGUI, whereas Unity throws an ArgumentException
    /// when a GUI or GUILayout control is used outside it.
    /// </summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin defaultSkin;
        static GUISkin current;

        public static Color color { get; set; } = Color.white;

        static GUI()
        {
            EngineHost.Resetting += () => { color = Color.white; current = null; };
        }

        /// <summary>The skin set last, or a built-in default skin.</summary>
        public static GUISkin skin
        {
            get
            {
                if (current != null) return current;
                if (defaultSkin == null) defaultSkin = ScriptableObject.CreateInstance<GUISkin>();
                return defaultSkin;
            }
            set { current = value; }
        }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DragWindow() { }

        public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount, GUIStyle style)
        {
            return selected;
        }

        /// <summary>Runs the window's contents, as Unity does during OnGUI, and returns its rectangle unmoved.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// The height is dropped, because this option carries no value, unlike Unity's, which keeps
        /// the height for layout.
        /// </summary>
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }

        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            return selected;
        }
    }
}
