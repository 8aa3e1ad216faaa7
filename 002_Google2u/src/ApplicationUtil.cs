/*
 * Reports the running platform and store SKU from fixed values, with static debug fields that
 * replace each value when its flag is set. IsRunningPlatform checks the current platform against a
 * list.
 */
using UnityEngine;

public class ApplicationUtil
{
    public enum SKU
    {
        Undefined,
        Standalone_Windows,
        Standalone_Mac,
        Steam_Windows,
        Steam_Mac,

        GOG_Windows,
        GOG_Mac,

        MacAppStore,
        iOS,
        Android,
        tvOS,

        PS4,
        XBOXOne,
        Switch
    }

    public static RuntimePlatform platform
    {
        get
        {
            //For future use, spoof when needed
            if (debugSpoofPlatform)
                return debugPlatform;

            // Without spoofing this always reports WindowsPlayer, whatever the real device is.
            return RuntimePlatform.WindowsPlayer;
        }
    }
    public static SKU sku
    {
        get
        {
            //For future use, spoof when needed
            if (debugSpoofSKU)
                return debugSKU;

            return SKU.GOG_Windows;
        }
    }
    public static bool IsRunningPlatform(RuntimePlatform[] platforms)
    {
        var currentPlatform = platform;
        // Scans linearly against the platform property, so spoofing applies here too; an empty
        // array returns false.
        for (int i = 0; i < platforms.Length; i++)
        {
            if (platforms[i] == currentPlatform)
                return true;
        }
        return false;
    }

    public static RuntimePlatform debugPlatform;

    public static bool debugSpoofPlatform = false;
    public static bool debugSpoofSKU = false;
    public static SKU debugSKU;
}
