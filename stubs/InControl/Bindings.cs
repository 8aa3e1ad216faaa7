// Stand-in for InControl's binding sources (BindingSource, KeyBindingSource, MouseBindingSource,
// DeviceBindingSource) and its Key and Mouse enums. A stand-in: keys and mouse buttons are read from
// UnityEngine.Input, device controls from InputManager.ActiveDevice.
using System;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Only these keys exist in this stub, unlike InControl's Key enum, which covers the whole
    /// keyboard.
    /// </summary>
    public enum Key
    {
        A, C, D, S, W, X,
        Space, Escape, LeftControl, LeftCommand,
        UpArrow, DownArrow, LeftArrow, RightArrow
    }

    /// <summary>
    /// Only the left and right buttons exist in this stub, unlike InControl's Mouse enum, which
    /// also has further buttons and the pointer and wheel directions.
    /// </summary>
    public enum Mouse
    {
        LeftButton,
        RightButton
    }

    public abstract class BindingSource : IEquatable<BindingSource>
    {
        public abstract string Name { get; }

        public abstract string DeviceName { get; }

        /// <summary>0..1 this frame.</summary>
        public abstract float GetValue(InputDevice device);

        public abstract bool Equals(BindingSource other);

        public override bool Equals(object other)
        {
            return Equals(other as BindingSource);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode() ^ DeviceName.GetHashCode();
        }

        public static bool operator ==(BindingSource a, BindingSource b)
        {
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        }

        public static bool operator !=(BindingSource a, BindingSource b)
        {
            return !(a == b);
        }
    }

    public class KeyBindingSource : BindingSource
    {
        public Key Control { get; private set; }

        public KeyBindingSource(Key key)
        {
            Control = key;
        }

        public override string Name { get { return Control.ToString(); } }

        public override string DeviceName { get { return "Keyboard"; } }

        public override float GetValue(InputDevice device)
        {
            return Input.GetKey(ToKeyCode(Control)) ? 1f : 0f;
        }

        public override bool Equals(BindingSource other)
        {
            KeyBindingSource k = other as KeyBindingSource;
            return !ReferenceEquals(k, null) && k.Control == Control;
        }

        static KeyCode ToKeyCode(Key key)
        {
            switch (key)
            {
                case Key.A: return KeyCode.A;
                case Key.C: return KeyCode.C;
                case Key.D: return KeyCode.D;
                case Key.S: return KeyCode.S;
                case Key.W: return KeyCode.W;
                case Key.X: return KeyCode.X;
                case Key.Space: return KeyCode.Space;
                case Key.Escape: return KeyCode.Escape;
                case Key.LeftControl: return KeyCode.LeftControl;
                case Key.LeftCommand: return KeyCode.LeftCommand;
                case Key.UpArrow: return KeyCode.UpArrow;
                case Key.DownArrow: return KeyCode.DownArrow;
                case Key.LeftArrow: return KeyCode.LeftArrow;
                case Key.RightArrow: return KeyCode.RightArrow;
                default: throw new ArgumentOutOfRangeException("key");
            }
        }
    }

    public class MouseBindingSource : BindingSource
    {
        public Mouse Control { get; private set; }

        public MouseBindingSource(Mouse mouseControl)
        {
            Control = mouseControl;
        }

        public override string Name { get { return Control.ToString(); } }

        public override string DeviceName { get { return "Mouse"; } }

        public override float GetValue(InputDevice device)
        {
            return Input.GetMouseButton(Control == Mouse.LeftButton ? 0 : 1) ? 1f : 0f;
        }

        public override bool Equals(BindingSource other)
        {
            MouseBindingSource m = other as MouseBindingSource;
            return !ReferenceEquals(m, null) && m.Control == Control;
        }
    }

    public class DeviceBindingSource : BindingSource
    {
        public InputControlType Control { get; private set; }

        public DeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        public override string Name { get { return Control.ToString(); } }

        public override string DeviceName { get { return "Controller"; } }

        public override float GetValue(InputDevice device)
        {
            // A null device throws a NullReferenceException in this stub, unlike InControl, which
            // returns 0 for it.
            return device.GetControl(Control).Value;
        }

        public override bool Equals(BindingSource other)
        {
            DeviceBindingSource d = other as DeviceBindingSource;
            return !ReferenceEquals(d, null) && d.Control == Control;
        }
    }
}
