using System;
using UnityEngine;

/// <summary>
/// One splash card GameLoaderScreens shows at boot: the object to show, the sound played with it,
/// and whether it waits for a key press instead of timePerTitle.
/// </summary>
[Serializable]
public class TitleCard
{
    public GameObject obj;
    public bool skipThisTitle;
    public AudioClip soundClip;
    public bool requiresInput;
}
