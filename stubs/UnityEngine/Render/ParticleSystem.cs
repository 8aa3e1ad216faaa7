// Stand-in for UnityEngine.ParticleSystem and its modules (not Unity's code). Nothing is drawn, but the system really
// runs over Time: it emits at its rate while playing, each particle lives its start lifetime, a non-looping system stops
// emitting after its duration and stops playing once its last particle has died. The state is brought up to date
// lazily, whenever the system is touched. A ParticleSystem gets no Awake call here, so "play on awake" happens the first
// time the system is touched while its object is active in a loaded scene (and again after its object was deactivated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each particle is kept only as its death time in the Runtime list. Every read or control call
    /// first runs Sync, which moves the state forward by the time since the last touch. Advance
    /// then spawns particles at the mean emission rate and carries the fractional remainder into
    /// the next step. The curve modes go only to Constant and TwoConstants, where Unity also has
    /// Curve and TwoCurves.
    /// </summary>
    public enum ParticleSystemCurveMode { Constant = 0, TwoConstants = 3 }

    public sealed class ParticleSystem : Component
    {
        // Settings (kept by Instantiate).
        private float _duration = 5f;
        private bool _loop = true;
        private bool _playOnAwake = true;
        private MinMaxCurve _startLifetime = 5f;
        private MinMaxCurve _startSize = 1f;
        private MinMaxGradient _startColor = Color.white;
        private int _maxParticles = 1000;
        private float _simulationSpeed = 1f;
        private bool _useUnscaledTime;
        private bool _emissionEnabled = true;
        private MinMaxCurve _rateOverTime = 10f;
        private bool _shapeEnabled = true;
        private float _shapeRadius = 1f;

        /// <summary>
        /// One generator seeded with 1 is shared by every system, so sampled lifetimes repeat from
        /// run to run. Unity by default gives each system its own automatic random seed.
        /// </summary>
        private static readonly System.Random s_random = new System.Random(1);

        /// <summary>Playback state; not copied by Instantiate (Unity serializes no playback state).</summary>
        private sealed class Runtime
        {
            public bool seen, playing, emitting, paused;
            public float last, clock, elapsed, carry;
            /// <summary>
            /// Only death times are kept, with no position, size, colour or velocity. So startSize,
            /// startColor and the shape settings change nothing here, unlike Unity, where they
            /// shape each particle.
            /// </summary>
            public readonly List<float> deaths = new List<float>();
        }

        private Runtime _rt;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        /// <summary>True from Play until it is stopped (or its duration ends, when not looping) and its last particle has died.</summary>
        public bool isPlaying
        {
            get
            {
                Runtime r = Sync();
                return r.playing && !r.paused;
            }
        }

        public int particleCount { get { return Sync().deaths.Count; } }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                if (Engine.IsLive(ps.gameObject))
                {
                    Runtime r = ps.Sync();
                    if (r.paused)
                    {
                        r.paused = false;
                        r.playing = true;
                    }
                    else if (!r.playing || !r.emitting)
                    {
                        ps.Begin(r);
                    }
                }
            }
        }

        /// <summary>Stops emitting; the particles alive live out their lifetime.</summary>
        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                Runtime r = ps.Sync();
                r.emitting = false;
                r.paused = false;
                r.playing = r.playing && r.deaths.Count > 0;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                Runtime r = ps.Sync();
                r.paused = r.playing || r.deaths.Count > 0;
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                Runtime r = ps.Sync();
                r.deaths.Clear();
                r.playing = r.playing && r.emitting;
            }
        }

        /// <summary>Emits count particles now.</summary>
        public void Emit(int count)
        {
            Runtime r = Sync();
            for (int i = 0; i < count; i++)
            {
                Spawn(r, r.clock, r.clock);
            }
        }

        /// <summary>Runs the system t seconds further (from its start when restart), then leaves it paused, as Unity does.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                Runtime r = ps.Sync();
                if (restart)
                {
                    r.deaths.Clear();
                }
                if (restart || !r.playing)
                {
                    ps.Begin(r);
                }
                ps.Advance(r, Math.Max(0f, t) * ps._simulationSpeed);
                r.paused = true;
            }
        }

        private IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        private float Now() { return _useUnscaledTime ? Time.unscaledTime : Time.time; }

        private void Begin(Runtime r)
        {
            r.playing = true;
            r.emitting = true;
            r.paused = false;
            r.elapsed = 0f;
            r.carry = 0f;
        }

        private Runtime Sync()
        {
            Runtime r = _rt;
            float now = Now();
            if (r == null)
            {
                _rt = r = new Runtime { last = now };
            }
            float dt = Math.Max(0f, now - r.last) * _simulationSpeed;
            r.last = now;
            if (!Engine.IsLive(gameObject))
            {
                if (r.seen)
                {
                    r.seen = r.playing = r.emitting = r.paused = false;
                    r.deaths.Clear();
                }
                return r;
            }
            if (!r.seen)
            {
                r.seen = true;
                if (_playOnAwake)
                {
                    Begin(r);
                }
                return r;
            }
            if (!r.paused)
            {
                Advance(r, dt);
            }
            return r;
        }

        private void Advance(Runtime r, float dt)
        {
            float t0 = r.clock, t1 = t0 + dt;
            r.deaths.RemoveAll(d => d <= t0);
            float rate = _emissionEnabled ? _rateOverTime.Mean : 0f;
            if (r.playing && r.emitting && rate > 0f)
            {
                float end = _loop ? t1 : Math.Min(t1, t0 + Math.Max(0f, _duration - r.elapsed));
                float n = r.carry + rate * Math.Max(0f, end - t0);
                int k = (int)n;
                for (int i = 0; i < k; i++)
                {
                    Spawn(r, t0 + (i + 1 - r.carry) / rate, t1);
                }
                r.carry = n - k;
            }
            r.clock = t1;
            r.elapsed += dt;
            r.deaths.RemoveAll(d => d <= t1);
            if (!_loop && r.elapsed >= _duration)
            {
                r.emitting = false;
            }
            if (!r.emitting && r.deaths.Count == 0)
            {
                r.playing = false;
            }
        }

        private void Spawn(Runtime r, float birth, float now)
        {
            float death = birth + _startLifetime.Sample();
            if (r.deaths.Count < _maxParticles && death > now)
            {
                r.deaths.Add(death);
            }
        }

        /// <summary>A value that is one constant or a random one between two constants.</summary>
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                constantMin = constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMin = min;
                constantMax = max;
            }

            public float constant
            {
                get { return constantMax; }
                set { constantMin = constantMax = value; }
            }

            internal float Mean { get { return mode == ParticleSystemCurveMode.Constant ? constantMax : (constantMin + constantMax) * 0.5f; } }

            internal float Sample()
            {
                return mode == ParticleSystemCurveMode.Constant ? constantMax : constantMin + (float)s_random.NextDouble() * (constantMax - constantMin);
            }

            /// <summary>The xxxMultiplier view of a module value: the constant, or the upper one (setting scales both).</summary>
            internal float multiplier
            {
                get { return constantMax; }
                set
                {
                    if (mode == ParticleSystemCurveMode.Constant || constantMax == 0f)
                    {
                        constant = value;
                    }
                    else
                    {
                        constantMin *= value / constantMax;
                        constantMax = value;
                    }
                }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        /// <summary>
        /// Holds only a single colour. Unity's MinMaxGradient also has gradient, two-colour and
        /// two-gradient modes.
        /// </summary>
        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _ps;

            internal MainModule(ParticleSystem ps) { _ps = ps; }

            public float duration { get { return _ps._duration; } set { _ps.Sync(); _ps._duration = value; } }
            public bool loop { get { return _ps._loop; } set { _ps.Sync(); _ps._loop = value; } }
            public bool playOnAwake { get { return _ps._playOnAwake; } set { _ps._playOnAwake = value; } }
            public float startLifetimeMultiplier { get { return _ps._startLifetime.multiplier; } set { _ps.Sync(); _ps._startLifetime.multiplier = value; } }
            public MinMaxCurve startSize { get { return _ps._startSize; } set { _ps._startSize = value; } }
            public float startSizeMultiplier { get { return _ps._startSize.multiplier; } set { _ps._startSize.multiplier = value; } }
            public MinMaxGradient startColor { get { return _ps._startColor; } set { _ps._startColor = value; } }
            public bool useUnscaledTime { get { return _ps._useUnscaledTime; } set { _ps.Sync(); _ps._useUnscaledTime = value; _ps.Rebase(); } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _ps;

            internal EmissionModule(ParticleSystem ps) { _ps = ps; }

            public bool enabled { get { return _ps._emissionEnabled; } set { _ps.Sync(); _ps._emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return _ps._rateOverTime; } set { _ps.Sync(); _ps._rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return _ps._rateOverTime.multiplier; } set { _ps.Sync(); _ps._rateOverTime.multiplier = value; } }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _ps;

            internal ShapeModule(ParticleSystem ps) { _ps = ps; }

            public bool enabled { get { return _ps._shapeEnabled; } set { _ps._shapeEnabled = value; } }
            public float radius { get { return _ps._shapeRadius; } set { _ps._shapeRadius = value; } }
        }

        /// <summary>After a change of clock (scaled/unscaled), measures the next step from now on the new clock.</summary>
        private void Rebase()
        {
            if (_rt != null)
            {
                _rt.last = Now();
            }
        }
    }
}
