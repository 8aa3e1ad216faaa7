// Stand-in for Unity's legacy animation: Animation, AnimationState, AnimationClip, QueueMode (not Unity's code).
// Nothing is animated, but the states really play over Time: a state's time advances by its speed while it plays and
// a non-looping state stops at the end of its clip's length. The state is brought up to date lazily, whenever the
// component is touched; "play automatically" happens the first time it is touched while active in a loaded scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueueMode { CompleteOthers = 0, PlayNow = 5 }

    public class AnimationClip : Object
    {
        /// <summary>Seconds. Settable here (read-only in Unity, where it comes from the asset) so the host can make clips.</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        private readonly Animation _owner;
        private float _speed = 1f;
        private float _time;
        private WrapMode _wrapMode;
        internal bool playing;

        internal AnimationState(Animation owner, string name, AnimationClip clip)
        {
            _owner = owner;
            this.name = name;
            this.clip = clip;
            _wrapMode = clip.wrapMode;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip.length; } }
        public float weight { get; set; }

        public bool enabled
        {
            get { _owner.Sync(); return playing; }
            set { _owner.Sync(); playing = value; }
        }

        public float speed
        {
            get { return _speed; }
            set { _owner.Sync(); _speed = value; }
        }

        public float time
        {
            get { _owner.Sync(); return _time; }
            set { _owner.Sync(); _time = value; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public WrapMode wrapMode
        {
            get { return _wrapMode; }
            set { _owner.Sync(); _wrapMode = value; }
        }

        internal void Rewind()
        {
            playing = false;
            _time = 0f;
            weight = 0f;
        }

        /// <summary>Moves time on by dt at speed; a state that does not loop or clamp forever stops at its clip's end.</summary>
        internal void Advance(float dt, WrapMode fallback)
        {
            if (!playing)
            {
                return;
            }
            _time += dt * _speed;
            WrapMode mode = _wrapMode != WrapMode.Default ? _wrapMode : fallback;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
            {
                return;
            }
            bool ended = _speed >= 0f ? _time >= length : _time <= 0f;
            if (ended && mode == WrapMode.ClampForever)
            {
                _time = Math.Max(0f, Math.Min(_time, length));
            }
            else if (ended)
            {
                Rewind();
            }
        }
    }

    public class Animation : Behaviour
    {
        // Settings (kept by Instantiate): the default clip and the component's clip list.
        private AnimationClip _clip;
        private List<string> _clipNames = new List<string>();
        private List<AnimationClip> _clips = new List<AnimationClip>();

        /// <summary>Playback state; not copied by Instantiate (Unity serializes no playback state).</summary>
        internal sealed class Runtime
        {
            public bool seen;
            public float last;
            public readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
            public readonly Queue<string> queued = new Queue<string>();
        }

        private Runtime _rt;

        public WrapMode wrapMode { get; set; }
        public bool playAutomatically { get; set; } = true;

        /// <summary>The default clip, played by Play(); it joins the clip list under its name.</summary>
        public AnimationClip clip
        {
            get { return _clip; }
            set
            {
                _clip = value;
                if (value != null && !_clipNames.Contains(value.name))
                {
                    AddClip(value, value.name);
                }
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                return Sync().states.TryGetValue(name, out s) ? s : null;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in Sync().states.Values)
                {
                    if (s.playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.playing;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("Animation.AddClip: the clip is null");
                return;
            }
            int i = _clipNames.IndexOf(newName);
            if (i >= 0)
            {
                _clips[i] = clip;
            }
            else
            {
                _clipNames.Add(newName);
                _clips.Add(clip);
            }
            if (_rt != null)
            {
                _rt.states[newName] = new AnimationState(this, newName, clip);
            }
        }

        public bool Play()
        {
            return _clip != null && Play(_clip.name);
        }

        /// <summary>Plays the named state and stops the others; a state already playing goes on without rewinding, as in Unity.</summary>
        public bool Play(string animation)
        {
            Runtime r = Sync();
            AnimationState state;
            if (!r.states.TryGetValue(animation, out state))
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in r.states.Values)
            {
                if (s != state)
                {
                    s.Rewind();
                }
            }
            state.playing = true;
            state.weight = 1f;
            return true;
        }

        /// <summary>CompleteOthers: plays the state once no other state plays; PlayNow: plays it at once.</summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return null;
            }
            if (queue == QueueMode.PlayNow)
            {
                Play(animation);
            }
            else
            {
                _rt.queued.Enqueue(animation);
                Sync();
            }
            return state;
        }

        public void Stop()
        {
            Runtime r = Sync();
            r.queued.Clear();
            foreach (AnimationState s in r.states.Values)
            {
                s.Rewind();
            }
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                s.Rewind();
            }
        }

        internal Runtime Sync()
        {
            Runtime r = _rt;
            float now = Time.time;
            if (r == null)
            {
                _rt = r = new Runtime { last = now };
                for (int i = 0; i < _clipNames.Count; i++)
                {
                    r.states[_clipNames[i]] = new AnimationState(this, _clipNames[i], _clips[i]);
                }
            }
            float dt = Math.Max(0f, now - r.last);
            r.last = now;
            if (!enabled || !Engine.IsLive(gameObject))
            {
                return r;
            }
            if (!r.seen)
            {
                r.seen = true;
                if (playAutomatically && _clip != null && r.states.ContainsKey(_clip.name))
                {
                    r.states[_clip.name].playing = true;
                    r.states[_clip.name].weight = 1f;
                }
            }
            bool any = false;
            foreach (AnimationState s in r.states.Values)
            {
                s.Advance(dt, wrapMode);
                any |= s.playing;
            }
            if (!any && r.queued.Count > 0)
            {
                AnimationState next = r.states[r.queued.Dequeue()];
                next.playing = true;
                next.weight = 1f;
            }
            return r;
        }
    }
}
