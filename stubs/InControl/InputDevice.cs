// Stand-in for InControl's devices and controls (InputDevice, InputControl, OneAxisInputControl,
// InputControlType). A stand-in: no gamepad hardware exists; the host or a test sets a device's
// control values with InputDevice.SetControl and they take effect at the next input frame.
using System.Collections.Generic;

namespace InControl
{
    public enum InputControlType
    {
        None,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftTrigger, RightTrigger,
        Action1, Action2, Action3, Action4,
        Back, Command
    }

    /// <summary>A value that is read once per input frame and compared with the previous frame's.</summary>
    public class OneAxisInputControl
    {
        float lastValue;

        public float Value { get; private set; }

        public bool IsPressed { get { return Value != 0f; } }

        public bool WasPressed { get { return Value != 0f && lastValue == 0f; } }

        public bool WasReleased { get { return Value == 0f && lastValue != 0f; } }

        public bool HasChanged { get { return Value != lastValue; } }

        internal void Commit(float value)
        {
            lastValue = Value;
            Value = value;
        }
    }

    public class InputControl : OneAxisInputControl
    {
        public InputControlType Target { get; private set; }

        internal InputControl(InputControlType target)
        {
            Target = target;
        }
    }

    public class InputDevice
    {
        /// <summary>The device answered when none is attached: nothing on it is pressed.</summary>
        public static readonly InputDevice Null = new InputDevice("None");

        readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();
        readonly Dictionary<InputControlType, float> values = new Dictionary<InputControlType, float>();

        public string Name { get; private set; }

        /// <summary>The motor intensity set by Vibrate (0 when stopped).</summary>
        public float Vibration { get; private set; }

        public InputDevice(string name)
        {
            Name = name;
        }

        public InputControl GetControl(InputControlType type)
        {
            InputControl control;
            if (!controls.TryGetValue(type, out control))
            {
                control = new InputControl(type);
                controls[type] = control;
            }
            return control;
        }

        public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
        public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
        public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }

        /// <summary>Any control other than a stick direction is held.</summary>
        public bool AnyButton
        {
            get
            {
                foreach (InputControl c in controls.Values)
                {
                    if (IsButton(c.Target) && c.IsPressed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool AnyButtonWasPressed
        {
            get
            {
                foreach (InputControl c in controls.Values)
                {
                    if (IsButton(c.Target) && c.WasPressed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void Vibrate(float intensity)
        {
            Vibration = intensity;
        }

        public void StopVibration()
        {
            Vibration = 0f;
        }

        /// <summary>Host/test setter (not InControl's API): the control's value from the next input frame on
        /// (buttons 0 or 1, stick directions and triggers 0..1).</summary>
        public void SetControl(InputControlType type, float value)
        {
            values[type] = value;
            GetControl(type);
        }

        /// <summary>Takes the set values into the controls; true if a control went down (the device was used).</summary>
        internal bool Update()
        {
            bool used = false;
            foreach (InputControl c in controls.Values)
            {
                float v;
                values.TryGetValue(c.Target, out v);
                c.Commit(v);
                used |= c.WasPressed;
            }
            return used;
        }

        static bool IsButton(InputControlType type)
        {
            return type < InputControlType.LeftStickUp || type > InputControlType.RightStickRight;
        }
    }
}
