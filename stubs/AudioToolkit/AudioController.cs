// Stand-in for the audio toolkit's AudioController and its item table (AudioCategory, AudioItem,
// AudioSubItem). A stand-in: nothing sounds. Each Play creates an AudioObject under the controller
// that plays for its clip's length (AudioObject); music is one channel that loops until stopped.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AudioCategory
{
    public string Name;
    public float Volume = 1f;
    public AudioItem[] AudioItems = new AudioItem[0];
}

[Serializable]
public class AudioItem
{
    public string Name;
    public bool Loop;
    public float Volume = 1f;
    public AudioSubItem[] subItems = new AudioSubItem[0];
}

[Serializable]
public class AudioSubItem
{
    public AudioClip Clip;
    public float Volume = 1f;
    /// <summary>Pitch spread that a player may apply (read by the game's ReusableSound).</summary>
    public float RandomPitch;
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    /// <summary>Seconds a sound plays when its item is missing from the table or has no clip: missing
    /// art is a blank placeholder clip of this placeholder length, not looping; music (PlayMusic, or an
    /// id starting "mus_") and ambience ("amb_") placeholders loop until stopped.</summary>
    public const float PlaceholderClipLength = 1f;

    /// <summary>The item table, as the toolkit's inspector holds it.</summary>
    public AudioCategory[] AudioCategories = new AudioCategory[0];

    readonly List<AudioObject> audioObjects = new List<AudioObject>();
    AudioObject music;

    /// <summary>The instance; with none (no "AudioController" prefab loaded) an empty one is made.</summary>
    static AudioController Controller
    {
        get
        {
            AudioController c = Instance;
            if (c == null)
            {
                GameObject go = new GameObject("AudioController");
                DontDestroyOnLoad(go);
                c = go.AddComponent<AudioController>();
            }
            return c;
        }
    }

    public static AudioObject Play(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        return Controller.PlayItem(audioID, volume, delay, startTime, false);
    }

    /// <summary>Plays a track on the music channel, stopping the one playing there.</summary>
    public static AudioObject PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        AudioController c = Controller;
        if (c.music != null)
        {
            c.music.Stop();
        }
        c.music = c.PlayItem(audioID, volume, delay, startTime, true);
        return c.music;
    }

    public static bool StopMusic(float fadeOut = 0f)
    {
        AudioController c = Controller;
        if (c.music == null)
        {
            return false;
        }
        c.music.Stop(fadeOut);
        return true;
    }

    public static void PauseMusic(float fadeOut = 0f)
    {
        AudioController c = Controller;
        if (c.music != null)
        {
            c.music.Pause(fadeOut);
        }
    }

    public static void UnpauseMusic(float fadeIn = 0f)
    {
        AudioController c = Controller;
        if (c.music != null)
        {
            c.music.Unpause(fadeIn);
        }
    }

    /// <summary>Stops every playing object of this id; false if there was none.</summary>
    public static bool Stop(string audioID, float fadeOut = 0f)
    {
        bool found = false;
        foreach (AudioObject o in Controller.audioObjects.ToArray())
        {
            if (o.audioID == audioID && o.IsPlaying())
            {
                o.Stop(fadeOut);
                found = true;
            }
        }
        return found;
    }

    public static void StopAll(float fadeOut = 0f)
    {
        foreach (AudioObject o in Controller.audioObjects.ToArray())
        {
            o.Stop(fadeOut);
        }
    }

    public static void StopCategory(string categoryName, float fadeOut = 0f)
    {
        foreach (AudioObject o in Controller.audioObjects.ToArray())
        {
            if (o.category != null && o.category.Name == categoryName)
            {
                o.Stop(fadeOut);
            }
        }
    }

    public static bool IsPlaying(string audioID)
    {
        foreach (AudioObject o in Controller.audioObjects)
        {
            if (o.audioID == audioID && o.IsPlaying())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Sets a category's volume (a name the table lacks gets a new, empty category).</summary>
    public static void SetCategoryVolume(string name, float volume)
    {
        AudioController c = Controller;
        AudioCategory category = c.FindCategory(name);
        if (category == null)
        {
            category = new AudioCategory { Name = name };
            Array.Resize(ref c.AudioCategories, c.AudioCategories.Length + 1);
            c.AudioCategories[c.AudioCategories.Length - 1] = category;
        }
        category.Volume = volume;
    }

    /// <summary>A category's volume; 1 for a name the table lacks.</summary>
    public static float GetCategoryVolume(string name)
    {
        AudioCategory category = Controller.FindCategory(name);
        return category != null ? category.Volume : 1f;
    }

    /// <summary>The table's item with this id, or null.</summary>
    public static AudioItem GetAudioItem(string audioID)
    {
        AudioCategory category;
        return Controller.FindItem(audioID, out category);
    }

    AudioObject PlayItem(string audioID, float volume, float delay, float startTime, bool isMusic)
    {
        AudioCategory category;
        AudioItem item = FindItem(audioID, out category);
        AudioSubItem sub = item != null && item.subItems.Length > 0 ? item.subItems[UnityEngine.Random.Range(0, item.subItems.Length)] : null;
        float length = sub != null && sub.Clip != null && sub.Clip.length > 0f ? sub.Clip.length : PlaceholderClipLength;
        bool loop = isMusic || (item != null ? item.Loop : audioID.StartsWith("mus_") || audioID.StartsWith("amb_"));
        if (item != null)
        {
            volume *= item.Volume * (sub != null ? sub.Volume : 1f);
        }
        GameObject go = new GameObject("AudioObject " + audioID);
        go.transform.SetParent(transform, false);
        AudioObject o = go.AddComponent<AudioObject>();
        audioObjects.Add(o);
        o.Begin(this, audioID, category, sub, length, loop, volume, delay, startTime);
        return o;
    }

    internal void Remove(AudioObject o)
    {
        audioObjects.Remove(o);
    }

    AudioCategory FindCategory(string name)
    {
        foreach (AudioCategory category in AudioCategories)
        {
            if (category.Name == name)
            {
                return category;
            }
        }
        return null;
    }

    AudioItem FindItem(string audioID, out AudioCategory category)
    {
        foreach (AudioCategory c in AudioCategories)
        {
            foreach (AudioItem item in c.AudioItems)
            {
                if (item.Name == audioID)
                {
                    category = c;
                    return item;
                }
            }
        }
        category = null;
        return null;
    }
}
