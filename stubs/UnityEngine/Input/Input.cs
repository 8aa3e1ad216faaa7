// Stand-in for UnityEngine.Input (the legacy input manager), Touch and TouchPhase (a stand-in, not Unity's code).
// No device exists: the host or a test sets the keyboard/mouse state with the Set* methods below, and the
// state is latched at the start of each frame (EngineHost.BeforeUpdate), so GetKeyDown/GetKeyUp and friends are
// true during the one frame in which the latched state changed. By default nothing is pressed; EngineHost.Reset
// releases everything. As Unity does, a left press over a collider seen through the main camera sends it OnMouseDown.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Unity's default input manager: "Horizontal"/"Vertical" keyboard axes (gravity 3, sensitivity 3, snap),
        // mouse axes (sensitivity 0.1 per pixel), and buttons. "Pause" and "Touch1" are the game's own names.
        const float AxisSpeed = 3f, MouseSensitivity = 0.1f;
        static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } },
            { "Jump", new[] { KeyCode.Space } },
            { "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space } },
            { "Cancel", new[] { KeyCode.Escape } },
            { "Pause", new[] { KeyCode.Escape } },
            { "Touch1", new[] { KeyCode.Mouse0 } },
        };

        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        static Vector3 pendingMouse, mouse, lastMouse;
        static float horizontal, vertical;

        static Input()
        {
            EngineHost.BeforeUpdate += Latch;
            EngineHost.Resetting += ReleaseAll;
        }

        // ---- Host/test setters (not Unity API): the new state is seen from the next frame on. ----

        /// <summary>Presses or releases a key (mouse buttons are KeyCode.Mouse0..Mouse6).</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (key == KeyCode.None) return;
            if (down) pending.Add(key); else pending.Remove(key);
        }

        public static void SetMouseButton(int button, bool down)
        {
            SetKey(KeyCode.Mouse0 + button, down);
        }

        /// <summary>Moves the mouse to a screen position in pixels; "Mouse X"/"Mouse Y" report the move.</summary>
        public static void SetMousePosition(Vector3 position)
        {
            pendingMouse = position;
        }

        /// <summary>Sets an extra source (a stick) for a named axis; like Unity, the source with the largest magnitude wins.</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = Math.Clamp(value, -1f, 1f);
        }

        /// <summary>Releases every key, button, axis and touch and puts the mouse at (0, 0) (EngineHost.Reset calls it).</summary>
        public static void ReleaseAll()
        {
            pending.Clear(); held.Clear(); before.Clear(); axes.Clear();
            pendingMouse = mouse = lastMouse = Vector3.zero;
            horizontal = vertical = 0f;
        }

        static void Latch()
        {
            before.Clear(); before.UnionWith(held);
            held.Clear(); held.UnionWith(pending);
            lastMouse = mouse; mouse = pendingMouse;
            float dt = Time.unscaledDeltaTime;
            horizontal = Smooth(horizontal, KeyAxis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A), dt);
            vertical = Smooth(vertical, KeyAxis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S), dt);
            // As Unity does: a press of the left button over a collider (seen through the main camera) sends it OnMouseDown.
            RaycastHit hit;
            if (GetMouseButtonDown(0) && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out hit))
            {
                hit.collider.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
        }

        static float KeyAxis(KeyCode pos, KeyCode altPos, KeyCode neg, KeyCode altNeg)
        {
            return (held.Contains(pos) || held.Contains(altPos) ? 1f : 0f) - (held.Contains(neg) || held.Contains(altNeg) ? 1f : 0f);
        }

        static float Smooth(float value, float target, float dt)
        {
            if (target != 0f && value * target < 0f) value = 0f;
            float step = AxisSpeed * dt;
            return Math.Abs(target - value) <= step ? target : value + Math.Sign(target - value) * step;
        }

        // ---- Unity API ----

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && before.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return !before.IsSupersetOf(held); } }
        public static Vector3 mousePosition { get { return mouse; } }

        public static bool GetButton(string buttonName) { return Array.Exists(Button(buttonName), GetKey); }
        public static bool GetButtonDown(string buttonName) { return Array.Exists(Button(buttonName), GetKeyDown); }

        static KeyCode[] Button(string name)
        {
            KeyCode[] keys;
            if (!buttons.TryGetValue(name, out keys))
                throw new ArgumentException("Input Button " + name + " is not setup.");
            return keys;
        }

        public static float GetAxis(string axisName) { return Axis(axisName, false); }

        static float Axis(string name, bool raw)
        {
            float value, extra;
            bool stick = axes.TryGetValue(name, out extra);
            switch (name.ToLowerInvariant())
            {
                case "horizontal": value = raw ? KeyAxis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A) : horizontal; break;
                case "vertical": value = raw ? KeyAxis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S) : vertical; break;
                case "mouse x": value = (mouse.x - lastMouse.x) * MouseSensitivity; break;
                case "mouse y": value = (mouse.y - lastMouse.y) * MouseSensitivity; break;
                default:
                    if (buttons.ContainsKey(name)) value = GetButton(name) ? 1f : 0f;
                    else if (stick) value = 0f;
                    else throw new ArgumentException("Input Axis " + name + " is not setup.");
                    break;
            }
            return stick && Math.Abs(extra) > Math.Abs(value) ? extra : value;
        }

        /// <summary>No touch screen exists here: no touch is ever down.</summary>
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }
    }
}
