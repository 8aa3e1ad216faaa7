/*
 * Draws four debug buttons that reload, change, save or delete preferences; changed values stay in
 * memory until Save is pressed.
 */
using UnityEngine;

public class DataManagerTester : MonoBehaviour
{
	
	void OnGUI ()
	{
		if(GUILayout.Button("Init Preference Data")) {
			DataManager.InitializeSaveData();
		}
		if(GUILayout.Button("Change Preference Data")) {
			DataManager.DebugChangePreferenceData();
		}
		if(GUILayout.Button("Save Preference Data")) {
			DataManager.SavePreferenceData();
		}
		if(GUILayout.Button("Delete Preference Data")) {
			DataManager.DeletePreferenceData();
		}
	}
}
