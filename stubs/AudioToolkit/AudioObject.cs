// Stand-in for the audio toolkit's AudioObject. A stand-in: nothing sounds. It keeps a playing
// sound's state and plays over unscaled time (audio is not slowed by Time.timeScale) for its clip's
// length divided by pitch, unless it loops; when it ends or is stopped it destroys itself.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    enum FadeEnd { None, Stop, Pause }

    public float volume = 1f;
    public float pitch = 1f;
    /// <summary>Stereo position, -1 (left) to 1 (right).</summary>
    public float pan;
    /// <summary>Whether FadeOut stops the sound when the fade ends.</summary>
    public bool stopAfterFadeOut = true;

    AudioController controller;
    bool loop;
    bool playing;
    bool paused;
    bool destroyed;
    float delay;
    float fade = 1f;
    float fadeTarget = 1f;
    float fadeSpeed;
    FadeEnd fadeEnd;

    public string audioID { get; private set; }

    public AudioCategory category { get; private set; }

    /// <summary>The table entry played, or null for a placeholder.</summary>
    public AudioSubItem subItem { get; private set; }

    /// <summary>Seconds of the clip (AudioController.PlaceholderClipLength for a placeholder).</summary>
    public float clipLength { get; private set; }

    /// <summary>Seconds into the clip.</summary>
    public float audioTime { get; private set; }

    internal void Begin(AudioController owner, string id, AudioCategory cat, AudioSubItem sub, float length, bool loops, float vol, float delaySeconds, float startTime)
    {
        controller = owner;
        audioID = id;
        category = cat;
        subItem = sub;
        clipLength = length;
        loop = loops;
        volume = vol;
        Play(delaySeconds);
        audioTime = startTime;
    }

    /// <summary>Plays from the start after the delay.</summary>
    public void Play(float delay = 0f)
    {
        if (destroyed)
        {
            return;
        }
        this.delay = delay;
        audioTime = 0f;
        playing = true;
        paused = false;
        fade = fadeTarget = 1f;
        fadeSpeed = 0f;
        fadeEnd = FadeEnd.None;
    }

    public bool IsPlaying()
    {
        return playing && !paused;
    }

    public bool IsPaused()
    {
        return paused;
    }

    public void Stop()
    {
        Stop(0f);
    }

    public void Stop(float fadeOutLength)
    {
        if (fadeOutLength > 0f && IsPlaying())
        {
            StartFade(0f, fadeOutLength, FadeEnd.Stop);
        }
        else
        {
            DestroyAudioObject();
        }
    }

    public void Pause(float fadeOutLength = 0f)
    {
        if (fadeOutLength > 0f && IsPlaying())
        {
            StartFade(0f, fadeOutLength, FadeEnd.Pause);
        }
        else if (playing)
        {
            paused = true;
        }
    }

    public void Unpause(float fadeInLength = 0f)
    {
        if (!playing)
        {
            return;
        }
        paused = false;
        fade = fadeInLength > 0f ? 0f : fade;
        StartFade(1f, fadeInLength, FadeEnd.None);
    }

    public void FadeOut(float fadeOutLength)
    {
        StartFade(0f, fadeOutLength, stopAfterFadeOut ? FadeEnd.Stop : FadeEnd.None);
    }

    /// <summary>Stops at once and destroys the object.</summary>
    public void DestroyAudioObject()
    {
        if (destroyed)
        {
            return;
        }
        destroyed = true;
        playing = false;
        paused = false;
        if (controller != null)
        {
            controller.Remove(this);
        }
        Destroy(gameObject);
    }

    /// <summary>Moves the fade factor to target over the seconds (at once for 0), then ends as asked.</summary>
    void StartFade(float target, float seconds, FadeEnd end)
    {
        fadeTarget = target;
        fadeEnd = end;
        fadeSpeed = seconds > 0f ? Mathf.Abs(fade - target) / seconds : 0f;
        if (fadeSpeed == 0f)
        {
            fade = target;
            FinishFade();
        }
    }

    void FinishFade()
    {
        fadeSpeed = 0f;
        FadeEnd end = fadeEnd;
        fadeEnd = FadeEnd.None;
        if (end == FadeEnd.Stop)
        {
            DestroyAudioObject();
        }
        else if (end == FadeEnd.Pause)
        {
            paused = true;
        }
    }

    void Update()
    {
        if (!IsPlaying())
        {
            return;
        }
        float dt = Time.unscaledDeltaTime;
        if (fadeSpeed > 0f)
        {
            fade = fade < fadeTarget ? Mathf.Min(fadeTarget, fade + fadeSpeed * dt) : Mathf.Max(fadeTarget, fade - fadeSpeed * dt);
            if (fade == fadeTarget)
            {
                FinishFade();
                if (!IsPlaying())
                {
                    return;
                }
            }
        }
        if (delay > 0f)
        {
            delay -= dt;
            return;
        }
        audioTime += dt * pitch;
        if (audioTime >= clipLength)
        {
            if (loop)
            {
                audioTime %= clipLength;
            }
            else
            {
                DestroyAudioObject();
            }
        }
    }

    void OnDestroy()
    {
        if (controller != null)
        {
            controller.Remove(this);
        }
    }
}
