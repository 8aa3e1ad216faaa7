// Stand-in for InControl's player actions (PlayerActionSet, PlayerAction, PlayerTwoAxisAction,
// BindingListenOptions). A stand-in: each live set reads its bindings once per input frame
// (InputManager), so WasPressed/WasReleased/HasChanged compare with the previous frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public abstract class PlayerActionSet
    {
        readonly List<PlayerAction> actions = new List<PlayerAction>();
        readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

        public BindingListenOptions ListenOptions = new BindingListenOptions();

        protected PlayerActionSet()
        {
            InputManager.AttachPlayerActionSet(this);
        }

        protected PlayerAction CreatePlayerAction(string name)
        {
            return new PlayerAction(name, this);
        }

        /// <summary>The arguments are negative X, positive X, negative Y, positive Y.</summary>
        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            PlayerTwoAxisAction action = new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
            twoAxisActions.Add(action);
            return action;
        }

        /// <summary>Stops updating this set.</summary>
        public void Destroy()
        {
            InputManager.DetachPlayerActionSet(this);
        }

        internal void AddPlayerAction(PlayerAction action)
        {
            actions.Add(action);
        }

        internal void Update()
        {
            foreach (PlayerAction action in actions)
            {
                action.Update();
            }
            foreach (PlayerTwoAxisAction action in twoAxisActions)
            {
                action.Update();
            }
        }
    }

    public class PlayerAction : OneAxisInputControl
    {
        readonly List<BindingSource> bindings = new List<BindingSource>();

        public string Name { get; private set; }

        public PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            owner.AddPlayerAction(this);
        }

        public void AddDefaultBinding(Key key)
        {
            AddDefaultBinding(new KeyBindingSource(key));
        }

        public void AddDefaultBinding(Mouse control)
        {
            AddDefaultBinding(new MouseBindingSource(control));
        }

        public void AddDefaultBinding(InputControlType control)
        {
            AddDefaultBinding(new DeviceBindingSource(control));
        }

        void AddDefaultBinding(BindingSource binding)
        {
            if (!bindings.Contains(binding))
            {
                bindings.Add(binding);
            }
        }

        /// <summary>Ends listening for a new binding. Nothing in this build starts listening
        /// (ListenForBinding is never called), so there is never a listen to end.</summary>
        public void StopListeningForBinding()
        {
        }

        /// <summary>The strongest of the bindings' values this frame.</summary>
        internal void Update()
        {
            float value = 0f;
            foreach (BindingSource binding in bindings)
            {
                value = Mathf.Max(value, binding.GetValue(InputManager.ActiveDevice));
            }
            Commit(value);
        }
    }

    /// <summary>Two axes made of four actions: X = right - left, Y = up - down.</summary>
    public class PlayerTwoAxisAction
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        public float X { get; private set; }

        public float Y { get; private set; }

        public bool HasChanged { get; private set; }

        /// <summary>The parts of the axes in each direction (Left = -X when X is negative, else 0).</summary>
        public OneAxisInputControl Left { get; private set; }
        public OneAxisInputControl Right { get; private set; }
        public OneAxisInputControl Up { get; private set; }
        public OneAxisInputControl Down { get; private set; }

        internal PlayerTwoAxisAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            negativeX = negativeXAction;
            positiveX = positiveXAction;
            negativeY = negativeYAction;
            positiveY = positiveYAction;
            Left = new OneAxisInputControl();
            Right = new OneAxisInputControl();
            Up = new OneAxisInputControl();
            Down = new OneAxisInputControl();
        }

        internal void Update()
        {
            float x = positiveX.Value - negativeX.Value;
            float y = positiveY.Value - negativeY.Value;
            HasChanged = x != X || y != Y;
            X = x;
            Y = y;
            Left.Commit(Mathf.Max(0f, -x));
            Right.Commit(Mathf.Max(0f, x));
            Down.Commit(Mathf.Max(0f, -y));
            Up.Commit(Mathf.Max(0f, y));
        }
    }

    /// <summary>Settings for listening for new bindings (rebinding at runtime).</summary>
    public class BindingListenOptions
    {
        public bool IncludeUnknownControllers;
        public bool IncludeMouseButtons;
        public uint MaxAllowedBindings;
        /// <summary>Asked for each binding found while listening; false rejects it.</summary>
        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        public Action<PlayerAction, BindingSource> OnBindingAdded;
        public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
    }

    public enum BindingSourceRejectionType
    {
        None,
        DuplicateBindingOnAction,
        DuplicateBindingOnActionSet
    }
}
