/*
 * Holds one location's setting and localization key, and on Enter logs that location's localized
 * name with its "<<" and ">>" markers stripped.
 */
using System;
using UnityEngine;

public class OS1RichPresenceSetting {

	public OS1RichPresence.Setting setting;
	public string locID;

	public OS1RichPresenceSetting(OS1RichPresence.Setting newSetting, string newLocID){
		setting = newSetting;
		locID = newLocID;
	}

	string GetProcessedLocalizedString(string s){
		s = s.Replace("<<", string.Empty);
		s = s.Replace(">>", string.Empty);
		return s;
	}

	public void Enter(){
		// The key is looked up under the "Levels/" prefix, for example "Levels/PRESENCE_RIVER".
		Debug.Log("Entering Rich Presence Setting: " + GetProcessedLocalizedString(Utils.GetLoc("Levels/" + locID)));
	}
}
