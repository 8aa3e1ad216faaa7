/*
 * On start, runs each configured set once. A set destroys its components and game objects unless
 * the current device matches one of the set's platforms.
 */
using UnityEngine;

public class PlatformSpecificComponents : MonoBehaviour {
    public enum Platform { Desktop, Console, Mobile }

    /// <summary>
    /// Each entry lists things to keep only on its platforms. Start reads the array once, so
    /// changes made after start have no effect.
    /// </summary>
    public PlatformSpecificComponentSet[] _sets;

    void Start()
    {
        for (int i = 0; i < _sets.Length; i++)
        {
            _sets[i].Execute();
        }
    }

    void Update()
    {

    }
}

[System.Serializable]
public class PlatformSpecificComponentSet
{
    public Component[] _componentsDisable;
    public GameObject[] _gameObjectsDisable;
    public PlatformSpecificComponents.Platform[] _platforms;

    public void Execute()
    {
        bool disable = false;

        // The flag becomes true if any listed platform matches. Desktop matches on any device
        // that is neither a console nor a mobile platform.
        for (int i = 0; i < _platforms.Length; i++)
        {
            if (_platforms[i] == PlatformSpecificComponents.Platform.Console && Application.isConsolePlatform)
            {
                disable = true;
            }
            else if (_platforms[i] == PlatformSpecificComponents.Platform.Mobile && Application.isMobilePlatform)
            {
                disable = true;
            }
            else if(_platforms[i] == PlatformSpecificComponents.Platform.Desktop && !Application.isConsolePlatform && !Application.isMobilePlatform)
            {
                disable = true;
            }
        }

        // With no platform match, every listed component and object is destroyed, so an empty
        // platform list always destroys them.
        if (!disable)
        {
            for (int i = 0; i < _componentsDisable.Length; i++)
            {
                Object.Destroy(_componentsDisable[i]);
            }

            for (int i = 0; i < _gameObjectsDisable.Length; i++)
            {
                Object.Destroy(_gameObjectsDisable[i]);
            }
        }
    }
}
