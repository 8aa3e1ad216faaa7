// Stand-in for the MonsterLove StateMachine asset (not the asset's code): a state machine over an enum
// that calls the owner's <State>_Enter/_Exit/_Finally/_Update/_FixedUpdate/_LateUpdate methods by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    /// <summary>Safe waits for a running Exit/Enter coroutine to end; Overwrite stops it.</summary>
    public enum StateTransition
    {
        Safe,
        Overwrite,
    }

    internal interface IStateMachineTick
    {
        void Tick(string phase);
    }

    public class StateMachine<T> : IStateMachineTick where T : struct, Enum
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly MonoBehaviour owner;
        private readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private bool hasState;
        private bool exiting;
        private bool hasQueued;
        private T queued;
        private Coroutine routine;
        private int runId;
        private bool inTransition;

        private StateMachine(MonoBehaviour owner)
        {
            this.owner = owner;
        }

        public T State { get; private set; }

        public static StateMachine<T> Initialize(MonoBehaviour owner)
        {
            StateMachine<T> machine = new StateMachine<T>(owner);
            StateMachineRunner runner = owner.GetComponent<StateMachineRunner>();
            if (runner == null)
            {
                runner = owner.gameObject.AddComponent<StateMachineRunner>();
            }
            runner.machines.Add(machine);
            return machine;
        }

        public static StateMachine<T> Initialize(MonoBehaviour owner, T startState)
        {
            StateMachine<T> machine = Initialize(owner);
            machine.ChangeState(startState);
            return machine;
        }

        public void ChangeState(T newState, StateTransition transition = StateTransition.Safe)
        {
            if (inTransition)
            {
                if (transition == StateTransition.Safe)
                {
                    queued = newState;
                    hasQueued = true;
                    return;
                }
                bool wasExiting = exiting;
                hasQueued = false;
                if (routine != null)
                {
                    owner.StopCoroutine(routine);
                }
                Finish();
                if (wasExiting)
                {
                    Enter(newState);
                    return;
                }
            }
            Begin(newState);
        }

        private void Begin(T newState)
        {
            hasQueued = false;
            if (hasState && Call(State, "Exit") is IEnumerator exit)
            {
                exiting = true;
                Run(Follow(exit, true, newState));
                return;
            }
            Enter(newState);
        }

        private void Enter(T newState)
        {
            if (hasState)
            {
                Call(State, "Finally");
            }
            State = newState;
            hasState = true;
            if (Call(newState, "Enter") is IEnumerator enter)
            {
                Run(Follow(enter, false, newState));
            }
            else if (hasQueued)
            {
                Begin(queued);
            }
        }

        /// <summary>Runs an Exit/Enter body, then the next step; it quits once a newer transition replaced it.</summary>
        private IEnumerator Follow(IEnumerator body, bool isExit, T next)
        {
            int mine = runId;
            while (body.MoveNext())
            {
                if (mine != runId)
                {
                    yield break;
                }
                yield return body.Current;
            }
            if (mine != runId)
            {
                yield break;
            }
            Finish();
            if (isExit)
            {
                Enter(next);
            }
            else if (hasQueued)
            {
                Begin(queued);
            }
        }

        private void Run(IEnumerator wrapper)
        {
            inTransition = true;
            int id = ++runId;
            Coroutine started = owner.StartCoroutine(wrapper);
            if (id == runId && inTransition)
            {
                routine = started;
                if (started == null)
                {
                    Finish();
                }
            }
        }

        private void Finish()
        {
            routine = null;
            inTransition = false;
            exiting = false;
            runId++;
        }

        void IStateMachineTick.Tick(string phase)
        {
            if (hasState && !exiting)
            {
                Call(State, phase);
            }
        }

        private object Call(T state, string suffix)
        {
            string name = state + "_" + suffix;
            if (!methods.TryGetValue(name, out MethodInfo method))
            {
                for (Type type = owner.GetType(); method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethod(name, Flags | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[name] = method;
            }
            return method == null ? null : method.Invoke(owner, null);
        }
    }

    /// <summary>Added to the owner's GameObject; drives the current state's per-frame methods.</summary>
    internal class StateMachineRunner : MonoBehaviour
    {
        internal readonly List<IStateMachineTick> machines = new List<IStateMachineTick>();

        private void FixedUpdate()
        {
            Tick("FixedUpdate");
        }

        private void Update()
        {
            Tick("Update");
        }

        private void LateUpdate()
        {
            Tick("LateUpdate");
        }

        private void Tick(string phase)
        {
            for (int i = 0; i < machines.Count; i++)
            {
                machines[i].Tick(phase);
            }
        }
    }
}
