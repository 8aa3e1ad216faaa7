/*
 * Asset describing one delivery level: its scene, display names, customer actor, results art,
 * starting inventory, opening message and the scene to load after it. The methods resolve values
 * that depend on runtime state. They choose the follow-up scene by festival mode and build
 * localized names from ID keys, with the inspector strings as fallbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu()]
public class OS1Delivery : ScriptableObject
{
	public string customerLocationID;
	public string levelSelectID;
	public bool completesGame;
	[Header("Level Data")]
	public string customerLocation = "Location";
	public OS1DialogActor actor;
	public bool appearInLevelSelect = true;
	public bool permitsLaunch;
	public OS1GameUI.Character holeCharacter = OS1GameUI.Character.Raccoon;
	public Color deliveryColor = Color.white;
	[Header("Results")]
	public GameObject customerFallingPrefab;
	public Texture2D levelThumbnail;
	[Header("Data")]
	[Scene]
	public string scene;
	[ReadOnly]
	public int index;
    [Header("Messages")]
    // Supports the pizza race opening for the pizza courier.
    public OS1DialogBlock messageBeforePlay;
	[Header("Inventory")]
	public List<OS1InventoryItem> inventory = new List<OS1InventoryItem>();
	[Header("Flow")]
	public bool earnsRaccoonXP;
	[Scene]
	public string nextScene;
	public bool festivalOverride;
	[Scene]
	public string nextSceneOnFestivalOverride;
	[Header("Rich Presence")]
	public OS1RichPresence.Setting richPresenceSetting;

	public string GetNextScene()
	{
		// The festival scene is used only when festival mode is on globally and this delivery opts
		// in with festivalOverride.
		if(Globals.festivalMode && festivalOverride)
		{
			return nextSceneOnFestivalOverride;
		}

		return nextScene;
	}

	public string GetLocalizedCustomerLocation()
	{
		return Utils.GetLoc("Levels/" + customerLocationID, customerLocation);
	}

	public string GetLocalizedLevelSelectName()
	{
		// A non-empty levelSelectID serves as both the key suffix and its own fallback; otherwise
		// the level select shows the customer location name.
		if(levelSelectID != string.Empty)
		{
			return Utils.GetLoc("Levels/" + levelSelectID, levelSelectID);
		}

		return GetLocalizedCustomerLocation();
	}
}
