// Stand-in for UnityEngine.AudioSource and AudioClip (not Unity's code). Nothing is heard, but a source really plays
// over time: it plays its clip for clip.length / pitch seconds of real (unscaled) time, as audio ignores timeScale, or
// forever while looping. The state is brought up to date lazily, whenever the source is touched; "play on awake"
// happens the first time it is touched while active in a loaded scene with a clip. A clip keeps its sample data.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float[] _data;

        private AudioClip()
        {
        }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>Seconds: samples per channel over the sample rate.</summary>
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        /// <summary>A silent clip of lengthSamples samples per channel; its data array is made when first written or read.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }

        /// <summary>Writes interleaved samples from offsetSamples on, wrapping round the clip's end, as Unity does.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            float[] store = Data();
            if (store.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < data.Length; i++)
            {
                store[(offsetSamples * channels + i) % store.Length] = data[i];
            }
            return true;
        }

        /// <summary>Reads interleaved samples from offsetSamples on, wrapping round the clip's end, as Unity does.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            float[] store = Data();
            if (store.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = store[(offsetSamples * channels + i) % store.Length];
            }
            return true;
        }

        private float[] Data()
        {
            return _data ?? (_data = new float[Math.Max(0, samples * channels)]);
        }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private float _pitch = 1f;

        /// <summary>Playback state; not copied by Instantiate (Unity serializes no playback state).</summary>
        private sealed class Runtime
        {
            public bool seen, playing, paused;
            public float last, position, delay;
        }

        private Runtime _rt;

        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float spatialBlend { get; set; }
        public float spread { get; set; }
        public bool spatialize { get; set; }
        public bool playOnAwake { get; set; } = true;

        public AudioClip clip
        {
            get { return _clip; }
            set { Sync(); _clip = value; }
        }

        public float pitch
        {
            get { return _pitch; }
            set { Sync(); _pitch = value; }
        }

        /// <summary>True from Play (including a PlayDelayed wait) until the clip has played out.</summary>
        public bool isPlaying
        {
            get
            {
                Runtime r = Sync();
                return !r.paused && r.playing;
            }
        }

        /// <summary>The playback position in the clip, in seconds.</summary>
        public float time
        {
            get { return Sync().position; }
            set { Sync().position = Math.Max(0f, value); }
        }

        /// <summary>Plays the clip from its start; a paused source resumes instead, as Unity does.</summary>
        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            Runtime r = Sync();
            if (r.paused)
            {
                r.paused = false;
                return;
            }
            if (_clip != null)
            {
                r.playing = true;
                r.position = 0f;
                r.delay = Math.Max(0f, delay);
            }
        }

        public void Stop()
        {
            Runtime r = Sync();
            r.playing = r.paused = false;
            r.position = r.delay = 0f;
        }

        public void Pause()
        {
            Runtime r = Sync();
            r.paused = r.playing;
        }

        public void UnPause()
        {
            Sync().paused = false;
        }

        /// <summary>Plays clip once at position from a new "One shot audio" object, destroyed when the clip ends, as Unity does.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            float length = clip != null ? clip.length : 0f;
            Destroy(go, length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        private Runtime Sync()
        {
            float now = Time.unscaledTime;
            Runtime r = _rt;
            if (r == null)
            {
                _rt = r = new Runtime { last = now };
            }
            float dt = Math.Max(0f, now - r.last);
            r.last = now;
            if (!enabled || !Engine.IsLive(gameObject))
            {
                if (r.seen)
                {
                    r.seen = r.playing = r.paused = false;
                    r.position = r.delay = 0f;
                        }
                return r;
            }
            if (!r.seen)
            {
                r.seen = true;
                if (playOnAwake && _clip != null)
                {
                    r.playing = true;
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
            float rate = Math.Abs(_pitch);
            if (!r.playing)
            {
                return;
            }
            float wait = Math.Min(r.delay, dt);
            r.delay -= wait;
            r.position += (dt - wait) * rate;
            float length = _clip != null ? _clip.length : 0f;
            if (loop && length > 0f)
            {
                r.position %= length;
            }
            else if (r.position >= length)
            {
                r.playing = false;
                r.position = 0f;
            }
        }
    }
}
