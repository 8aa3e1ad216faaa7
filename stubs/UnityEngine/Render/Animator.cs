// Stand-in for UnityEngine.Animator and RuntimeAnimatorController (not Unity's code). Nothing is animated: the
// animator keeps its parameters in a table (triggers stay set until reset, as no state machine consumes them) and the
// state last played with its time over Time, all readable; it also stores the IK goals set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>The controller's clips. Settable here (read-only in Unity, where it comes from the asset) for the host.</summary>
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name, float length, float normalizedTime)
        {
            _name = name;
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public float length { get; }
        public float normalizedTime { get; }
        public bool IsName(string name) { return _name == name; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Parameters, played state and IK goals: not copied by Instantiate (Unity serializes no playback state).</summary>
        private sealed class Runtime
        {
            public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public string state = "";
            public float stateTime, last;
            public readonly Vector3[] ikPosition = new Vector3[4];
            public readonly Quaternion[] ikRotation = new Quaternion[4];
            public readonly float[] ikPositionWeight = new float[4];
            public readonly float[] ikRotationWeight = new float[4];
            public float lookAtWeight;
            public Vector3 lookAtPosition;
        }

        private Runtime _rt;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Normal and AnimatePhysics run on scaled time, UnscaledTime on unscaled time.</summary>
        public AnimatorUpdateMode updateMode
        {
            get { return _updateMode; }
            set
            {
                Sync();
                _updateMode = value;
                _rt.last = Now();
            }
        }

        private AnimatorUpdateMode _updateMode;

        public float speed
        {
            get { return _speed; }
            set { Sync(); _speed = value; }
        }

        private float _speed = 1f;

        public void SetFloat(string name, float value) { Sync().floats[name] = value; }
        public float GetFloat(string name) { return Get(Sync().floats, name); }
        public void SetBool(string name, bool value) { Sync().bools[name] = value; }
        public bool GetBool(string name) { return Get(Sync().bools, name); }
        public void SetTrigger(string name) { Sync().bools[name] = true; }
        public void ResetTrigger(string name) { Sync().bools[name] = false; }

        /// <summary>Makes stateName the current state, from normalizedTime (its start when not given).</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Runtime r = Sync();
            r.state = stateName;
            r.stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * StateLength(stateName);
        }

        /// <summary>The current state; its length is that of the controller's clip of the same name (1 s when none).</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Runtime r = Sync();
            float length = StateLength(r.state);
            return new AnimatorStateInfo(r.state, length, r.stateTime / length);
        }

        /// <summary>Leaves the recorder's playback mode; StartPlayback is never called here, so nothing changes (as in Unity).</summary>
        public void StopPlayback()
        {
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { Sync().ikPosition[(int)goal] = goalPosition; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { Sync().ikRotation[(int)goal] = goalRotation; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { Sync().ikPositionWeight[(int)goal] = Mathf.Clamp01(value); }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { Sync().ikRotationWeight[(int)goal] = Mathf.Clamp01(value); }
        public void SetLookAtWeight(float weight) { Sync().lookAtWeight = Mathf.Clamp01(weight); }
        public void SetLookAtPosition(Vector3 lookAtPosition) { Sync().lookAtPosition = lookAtPosition; }

        private static T Get<T>(Dictionary<string, T> table, string name)
        {
            T v;
            return table.TryGetValue(name, out v) ? v : default(T);
        }

        private float StateLength(string stateName)
        {
            if (runtimeAnimatorController != null)
            {
                foreach (AnimationClip c in runtimeAnimatorController.animationClips)
                {
                    if (c != null && c.name == stateName && c.length > 0f)
                    {
                        return c.length;
                    }
                }
            }
            return 1f;
        }

        private float Now() { return _updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; }

        private Runtime Sync()
        {
            float now = Now();
            Runtime r = _rt;
            if (r == null)
            {
                _rt = r = new Runtime { last = now };
                for (int i = 0; i < 4; i++)
                {
                    r.ikRotation[i] = Quaternion.identity;
                }
            }
            if (isActiveAndEnabled)
            {
                r.stateTime += Math.Max(0f, now - r.last) * _speed;
            }
            r.last = now;
            return r;
        }
    }
}
