// Stand-in for InControl's InputManager and InControlManager. A stand-in: it keeps the attached
// devices and the live action sets and updates them once per frame, at the start of each engine Step;
// EngineHost.Reset detaches them all.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();
        static InputDevice activeDevice;

        static InputManager()
        {
            // Input latches its key state from the same event; running its static constructor first
            // puts its handler ahead of ours, so bindings read this frame's keys.
            RuntimeHelpers.RunClassConstructor(typeof(Input).TypeHandle);
            EngineHost.BeforeUpdate += Update;
            EngineHost.Resetting += () =>
            {
                devices.Clear();
                actionSets.Clear();
                activeDevice = null;
            };
        }

        /// <summary>The attached device that was used last (else the first attached), or InputDevice.Null.</summary>
        public static InputDevice ActiveDevice
        {
            get
            {
                if (activeDevice != null && devices.Contains(activeDevice))
                {
                    return activeDevice;
                }
                return devices.Count > 0 ? devices[0] : InputDevice.Null;
            }
        }

        /// <summary>Plugs in a device (the host or a test sets its controls with InputDevice.SetControl).</summary>
        public static void AttachDevice(InputDevice device)
        {
            if (!devices.Contains(device))
            {
                devices.Add(device);
            }
        }

        internal static void AttachPlayerActionSet(PlayerActionSet set)
        {
            actionSets.Add(set);
        }

        internal static void DetachPlayerActionSet(PlayerActionSet set)
        {
            actionSets.Remove(set);
        }

        /// <summary>One input frame: devices take their new values, then every live action set reads its bindings.</summary>
        static void Update()
        {
            foreach (InputDevice device in devices)
            {
                if (device.Update())
                {
                    activeDevice = device;
                }
            }
            foreach (PlayerActionSet set in actionSets.ToArray())
            {
                set.Update();
            }
        }
    }

    /// <summary>The scene object that runs InControl. Here the input frame runs from the engine loop
    /// whether or not one exists (InputManager); this keeps the settings it was given.</summary>
    public class InControlManager : MonoBehaviour
    {
        public bool enableNativeInput;
    }
}
