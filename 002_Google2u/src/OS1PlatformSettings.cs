/*
 * Reads quality settings from DataManager, returning -1 and shadows on while no preference data
 * exists; shadows are on at any quality level above zero.
 */
using UnityEngine;

public class OS1PlatformSettings
{
	public static int GetQualitySetting()
	{
		if (DataManager.preferenceData == null)
		{
			return -1;
		}
		int qualityLevel = DataManager.GetQualityLevel();

		return qualityLevel;
	}

	public static bool GetEnableShadows()
	{
		if (DataManager.preferenceData == null)
		{
			return true;
		}
		bool qualityLevel = DataManager.GetQualityLevel() > 0;

		return qualityLevel;
	}
}
