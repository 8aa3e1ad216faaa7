/*
 * Holds the game's persisted state in static fields: a preferences record and a game-progress
 * record, each saved as XML text through FileManagement, plus the delivery list taken from a
 * DeliveryEditor resource prefab. Initialize must run before most other calls, because it fills
 * deliveryList and then loads both records; the getters and setters use preferenceData, gameData
 * and deliveryList without null checks. Most setters change one field and then rewrite the whole
 * file at once. A missing file is replaced by defaults that are saved immediately, and unparseable
 * XML falls back to defaults through SerializerHelper. In the editor, the current delivery index
 * is kept in PlayerPrefs rather than in the save file.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

public class DataManager {

	/// <summary>
	/// PlayerPrefs key holding the current delivery index, used only when running in the editor.
	/// </summary>
	private const string EDITOR_CURRENTDELIVERY = "editorCurrentDelivery";

	static System.Collections.Generic.List<OS1Delivery> deliveryList;
	/// <summary>
	/// Filtered copy of deliveryList, built on the first GetDeliveryListLevelSelect call and
	/// cached; it is never rebuilt, so later changes to deliveryList do not reach it.
	/// </summary>
	static System.Collections.Generic.List<OS1Delivery> deliveryListLevelSelect;

	/// <summary>
	/// Set to true by SetGameComplete when complete is above 0; it is a plain static field and is
	/// not written to either save file.
	/// </summary>
	public static bool showBeachTitlescreen = false;

	private const string PREFERENCE_SAVE_DATA_KEY = "preferences.pref";

	[Serializable]
	[XmlRoot("preference_data")]
	public class PreferenceSaveData {

		[XmlElement("audio_sfx_mute")]
		public int sfxMute;

		[XmlElement("audio_music_mute")]
		public int musicMute;

		/// <summary>
		/// Volume levels default to full (1) and are kept in 0..1 by Validate.
		/// </summary>
		[XmlElement("audio_sfx_level")]
		public float sfxLevel = 1f;

		[XmlElement("audio_music_level")]
		public float musicLevel = 1f;

		[XmlElement("quality_level")]
		public int qualityLevel = 3;

		[XmlElement("gamepad_cursor_sensitivity")]
		public int gamepadCursorSensitivity = 2;

		[XmlElement("device_rumble")]
		public int device_rumble = 1;

		[XmlElement("language")]
		public string language = string.Empty;

		public PreferenceSaveData () {}

		/// <summary>
		/// Runs after loading from file. Volumes are clamped to 0..1, quality to 0..3 and
		/// sensitivity to 0..10; for example, a stored sfxLevel of 1.4 becomes 1 and a quality of 5
		/// becomes 3. The mute, rumble and language fields are not checked.
		/// </summary>
		public void Validate() {
			sfxLevel = Mathf.Clamp01(sfxLevel);
			musicLevel = Mathf.Clamp01(musicLevel);
			qualityLevel = Mathf.Clamp(qualityLevel, 0, 3);
			gamepadCursorSensitivity = Mathf.Clamp( gamepadCursorSensitivity, 0, 10 );
		}

		public void Log() {
			Debug.Log(
				"audio_sfx_level: " + sfxLevel + 
				"\naudio_sfx_mute: " + sfxMute +
				"\naudio_music_level: " + musicLevel +
				"\naudio_music_mute: " + musicMute +
				"\nquality_level: " + qualityLevel +
				"\ngamepad_cursor_sensitivity: " + gamepadCursorSensitivity +
				"\nlanguage: " + language
				);
		}
	}
	public static PreferenceSaveData preferenceData;

	private const string GAME_SAVE_DATA_KEY = "savegame.sav";

	[Serializable]
	[XmlRoot("game_data")]
	public class GameSaveData {

		[XmlElement("current_delivery_index")]
		public int deliveryIndex;

		[XmlElement("game_complete")]
		public int gameComplete;

		[XmlElement("new_items_popup")]
		public int newItemsPopup;

		[XmlElement("trashopedia_index")]
		public int trashopediaIndex;

		[XmlElement("has_seen_gameover_cutscene")]
		public int hasSeenGameOverCutscene;

		[XmlElement("RELEASE_HOT_AIR_BALLOON")]
		public int RELEASE_HOT_AIR_BALLOON;
		[XmlElement("DESTROY_DONUT_SHOP")]
		public int DESTROY_DONUT_SHOP;
		[XmlElement("DESTROY_RACCOON_LAGOON")]
		public int DESTROY_RACCOON_LAGOON;
		[XmlElement("HACK_HQ")]
		public int HACK_HQ;
		[XmlElement("WIN_BOSS_FIGHT")]
		public int WIN_BOSS_FIGHT;
		[XmlElement("CATAPULT_COMPLETE")]
		public int CATAPULT_COMPLETE;
		[XmlElement("COMPLETE_TRASHOPEDIA")]
		public int COMPLETE_TRASHOPEDIA;
		[XmlElement("BUY_GAMER_FUEL")]
		public int BUY_GAMER_FUEL;
		[XmlElement("SET_TRAILER_ON_FIRE")]
		public int SET_TRAILER_ON_FIRE;
		[XmlElement("QUACK_100_TIMES")]
		public int QUACK_100_TIMES;
		[XmlElement("BREAK_EGGS")]
		public int BREAK_EGGS;
		[XmlElement("COLLECT_RADIO_LAST")]
		public int COLLECT_RADIO_LAST;
		[XmlElement("FLAWLESS_BOSS_FIGHT")]
		public int FLAWLESS_BOSS_FIGHT;
		[XmlElement("LOSE_BOSS_FIGHT")]
		public int LOSE_BOSS_FIGHT;
		[XmlElement("DESTROY_MONITOR")]
		public int DESTROY_MONITOR;
		[XmlElement("DESTROY_MONUMENT")]
		public int DESTROY_MONUMENT;
		[XmlElement("MAKE_SECRET_SOUP")]
		public int MAKE_SECRET_SOUP;
		[XmlElement("FLY_THROUGH_DONUT_HOLE")]
		public int FLY_THROUGH_DONUT_HOLE;
		[XmlElement("FIND_AIRSHIP")]
		public int FIND_AIRSHIP;
		[XmlElement("UNLOCK_HQ_VAULT")]
		public int UNLOCK_HQ_VAULT;

		public GameSaveData () {}

		/// <summary>
		/// Reads the static deliveryList, so Initialize must have loaded it first. With an empty
		/// list the index is left as it is; with 10 deliveries a stored 12 becomes 9 and -2 becomes
		/// 0.
		/// </summary>
		public void Validate() {
			if(DataManager.deliveryList.Count > 0)
				deliveryIndex = Mathf.Clamp(deliveryIndex, 0, DataManager.deliveryList.Count - 1);

		}

		public void Log() {
			Debug.Log(
				"current_delivery_index: " + deliveryIndex + 
				"\ngame_complete: " + gameComplete +
				"\nnew_items_popup: " + newItemsPopup
				);
		}
	}
	public static GameSaveData gameData;

	
	public DataManager() {
	}

	/// <summary>
	/// Takes the delivery list from the DeliveryEditor prefab before loading save data, because
	/// GameSaveData.Validate clamps against that list. The list object is shared with the prefab's
	/// component, not copied.
	/// </summary>
	public static void Initialize() {
		GameObject editorController = (GameObject)Resources.Load( "DeliveryEditor", typeof(GameObject) );
		OS1DeliveryEditor deliveries = editorController.GetComponent<OS1DeliveryEditor>();
		deliveryList = deliveries.deliveryList;
		InitializeSaveData();
	}
	
	/// <summary>
	/// Loads or creates each file in turn. On the load path the text is parsed and then validated.
	/// On the missing path defaults are used and written at once, so the file exists on the next
	/// launch.
	/// </summary>
	public static void InitializeSaveData() {

		if( FileManagement.FileExists( PREFERENCE_SAVE_DATA_KEY, false, false ) ) {
			string data = FileManagement.GetString( PREFERENCE_SAVE_DATA_KEY, string.Empty );
			preferenceData = SerializerHelper<PreferenceSaveData>.XmlToObject( data );
			preferenceData.Validate();
			Debug.Log("Found Preferences file");
		} else {
			preferenceData = new PreferenceSaveData();
			SavePreferenceData();
			Debug.Log("Couldn't find Preferences file");
		}
		preferenceData.Log();


		if( FileManagement.FileExists( GAME_SAVE_DATA_KEY, false, false ) ) {
			string data = FileManagement.GetString( GAME_SAVE_DATA_KEY, string.Empty );
			gameData = SerializerHelper<GameSaveData>.XmlToObject( data );
			gameData.Validate();
			Debug.Log("Found Game Save file");
		} else {
			gameData = new GameSaveData();
			SaveGameData();
			Debug.Log("Couldn't find Game Save file");
		}
		gameData.Log();

		// In the editor the saved index is replaced by the PlayerPrefs value (0 if unset) after
		// Validate has run, so this value is not clamped here.
		if(Application.isEditor) {
			gameData.deliveryIndex = PlayerPrefs.GetInt(EDITOR_CURRENTDELIVERY, 0);
		}
	}
	
	/// <summary>
	/// Overwrites the whole preferences file with the current preferenceData, which must already be
	/// set.
	/// </summary>
	public static void SavePreferenceData() {
		FileManagement.SetString( PREFERENCE_SAVE_DATA_KEY, SerializerHelper<PreferenceSaveData>.ObjectToXml( preferenceData ) );
		Debug.Log("Saving Preference Data");
	}
	
	/// <summary>
	/// Acts only if the file exists. The reload that follows finds no preferences file and writes
	/// defaults, and it also reloads the game data.
	/// </summary>
	public static void DeletePreferenceData() {
		if( FileManagement.FileExists( PREFERENCE_SAVE_DATA_KEY, true, false ) ) {
			FileManagement.DeleteFile( PREFERENCE_SAVE_DATA_KEY, false );
			Debug.Log("Deleting Preference Data");
			InitializeSaveData();
		}
	}

	/// <summary>
	/// Changes memory only and nothing is saved here. Values are not clamped, so quality can drop
	/// below 0 until the next load runs Validate.
	/// </summary>
	public static void DebugChangePreferenceData() {
		preferenceData.musicLevel += 0.2f;
		preferenceData.gamepadCursorSensitivity += 1;
		preferenceData.qualityLevel -= 1;
	}
	
	public static void SaveGameData() {
		FileManagement.SetString( GAME_SAVE_DATA_KEY, SerializerHelper<GameSaveData>.ObjectToXml( gameData ) );
		Debug.Log("Saving Game Data");
	}
	
	/// <summary>
	/// Acts only if the file exists. The reload that follows writes a fresh default save and also
	/// reloads the preferences.
	/// </summary>
	public static void DeleteGameData() {
		if( FileManagement.FileExists( GAME_SAVE_DATA_KEY, true, false ) ) {
			FileManagement.DeleteFile( GAME_SAVE_DATA_KEY, false );
			Debug.Log("Deleted Game Data");
			InitializeSaveData();
		}
	}

	public static System.Collections.Generic.List<OS1Delivery> GetDeliveryList() {
		return deliveryList;
	}

	/// <summary>
	/// Copies the full list, then removes each delivery flagged not to appear. Removal is from the
	/// copy, so the loop's indexing into deliveryList is not disturbed.
	/// </summary>
	public static System.Collections.Generic.List<OS1Delivery> GetDeliveryListLevelSelect() {
		if(deliveryListLevelSelect == null) {
			System.Collections.Generic.List<OS1Delivery> tempList = new System.Collections.Generic.List<OS1Delivery>(deliveryList);
			for(int i = 0; i < deliveryList.Count; i++) {
				if(!deliveryList[i].appearInLevelSelect) {
					tempList.Remove(deliveryList[i]);
				}
			}
			deliveryListLevelSelect = tempList;
		}
		return deliveryListLevelSelect;
	}
	
	/// <summary>
	/// No bounds check, so an out-of-range index throws.
	/// </summary>
	public static OS1Delivery GetDeliveryData(int index) {
		return deliveryList[index];
	}

	/// <summary>
	/// The index counts positions in the filtered level-select list, not in deliveryList.
	/// </summary>
	public static OS1Delivery GetDeliveryDataLevelSelect(int index) {
		return GetDeliveryListLevelSelect()[index];
	}

	/// <summary>
	/// A null delivery is ignored. The delivery's own index field is used, not its position in the
	/// list.
	/// </summary>
	public static void SetCurrentDelivery(OS1Delivery delivery) {
		if( delivery != null )
			SetCurrentDelivery(delivery.index);
	}
	
	/// <summary>
	/// In the editor the index goes to PlayerPrefs, and to gameData only in play mode, without
	/// writing the save file. In builds it goes to gameData and the file is saved.
	/// </summary>
	public static void SetCurrentDelivery(int deliveryIndex) {
		if(RM.savingIcon != null)
			RM.savingIcon.SaveOneshot();

		if(Application.isEditor) {
			
			PlayerPrefs.SetInt( EDITOR_CURRENTDELIVERY, deliveryIndex );
			
			if(Application.isPlaying) {
				gameData.deliveryIndex = deliveryIndex;
			}
		} else {
			gameData.deliveryIndex = deliveryIndex;
			SaveGameData();
		}
	}
	
	/// <summary>
	/// Moves on to the delivery after the completed one by list position, so completing the one at
	/// position 4 stores 5. A delivery not in the list gives IndexOf -1, which stores 0. After the
	/// last delivery the stored index equals Count, which GetCurrentDeliveryData clamps when it
	/// reads it.
	/// </summary>
	public static void OnCompletedDelivery ( OS1Delivery delivery ) {

		Debug.Log( "DataManager is trying to Complete " + delivery.name );
		RM.savingIcon.SaveOneshot();

		if(delivery.completesGame) {
			SetGameComplete(1);
			
		}
		gameData.deliveryIndex = deliveryList.IndexOf(delivery) + 1;
		SaveGameData();
	}

	public static bool GetHasSeenGameOverCutscene()
	{
		return gameData.hasSeenGameOverCutscene > 0;
	}

	public static void SetHasSeenGameOverCutscene(int hasSeenCutscene){
		Debug.Log("Set Has Seen cutscene: " + hasSeenCutscene);
		gameData.hasSeenGameOverCutscene = hasSeenCutscene;
		SaveGameData();
	}

	public static int GetTrashopediaIndex(){
		return gameData.trashopediaIndex;
	}

	public static void SetTrashopediaIndex(int trashopediaIndex)
	{
		Debug.Log("Set Trashopedia Index: " + trashopediaIndex);
		gameData.trashopediaIndex = trashopediaIndex;
		SaveGameData();
	}
	
	public static int GetCurrentDelivery() {
		return gameData.deliveryIndex;
	}
	
	/// <summary>
	/// The range check only logs. With a non-empty list, an out-of-range index is clamped to the
	/// nearest valid delivery for the returned value.
	/// </summary>
	public static OS1Delivery GetCurrentDeliveryData() {
		if(gameData.deliveryIndex < 0 || gameData.deliveryIndex >= deliveryList.Count) {
			Debug.Log("ERROR: gameData.deliveryIndex is out of range!");
			
			if(deliveryList.Count == 0) {
				return null;
			}
		}
		// For example, with 10 deliveries a stored 10 returns deliveryList[9] and -1 returns
		// deliveryList[0]; gameData itself keeps the unclamped value.
		return deliveryList[ Mathf.Clamp(gameData.deliveryIndex, 0, deliveryList.Count - 1) ];
	}
	
	public static void SetDepthOfField ( int newDof ) {
	}
	
	public static bool GetDepthOfField () {
		return false;
	}
	
	/// <summary>
	/// Stored without clamping; the range is only enforced by Validate on the next load.
	/// </summary>
	public static void SetSFXLevel ( float x ) {
		preferenceData.sfxLevel = x;
		SavePreferenceData();
	}
	
	public static float GetSFXLevel () {
		return preferenceData.sfxLevel;
	}
	
	public static void SetSFXMute ( bool mute ) {
		preferenceData.sfxMute = mute?1:0;
		SavePreferenceData();
	}
	
	public static bool GetSFXMute () {
		return (preferenceData.sfxMute > 0);
	}
	
	public static void SetMusicLevel ( float x ) {
		preferenceData.musicLevel = x;
		SavePreferenceData();
	}
	
	public static float GetMusicLevel () {
		return preferenceData.musicLevel;
	}
	
	public static void SetMusicMute ( bool mute ) {
		preferenceData.musicMute = mute?1:0;
		SavePreferenceData();
	}
	
	public static bool GetMusicMute () {
		return (preferenceData.musicMute > 0);
	}

	public static void SetGamepadSensitivity ( int sensitivity ) {
		preferenceData.gamepadCursorSensitivity = sensitivity;
		SavePreferenceData();
	}
	
	public static int GetGamepadSensitivity () {
		return preferenceData.gamepadCursorSensitivity;
	}

	public static bool GetDeviceRumble ( ) {
		return preferenceData.device_rumble > 0;
	}

	public static void SetDeviceRumble ( bool rumble ) {
		preferenceData.device_rumble = rumble? 1 : 0;
		SavePreferenceData();
	}
	
	/// <summary>
	/// Not clamped here; Validate limits quality to 0..3 only when the file is next loaded.
	/// </summary>
	public static void SetQualityLevel ( int newQualityLevel ) {
		preferenceData.qualityLevel = newQualityLevel;
		SavePreferenceData();
	}
	
	public static int GetQualityLevel () {
		return preferenceData.qualityLevel;
	}
	
	/// <summary>
	/// Any value above 0 also sets showBeachTitlescreen. A value below 1 resets the new-items popup
	/// flag, which saves once, and then this method saves again.
	/// </summary>
	public static void SetGameComplete(int complete) {
		if(complete > 0) {
			showBeachTitlescreen = true;
		}
		
		gameData.gameComplete = complete;
		if(complete < 1) {
			SetNewItemsPopupShown(0);
		}
		SaveGameData();
	}
	
	public static bool GetGameComplete() {
		return gameData.gameComplete > 0;
	}
	
	
	public static void SetNewItemsPopupShown(int shown) {
		gameData.newItemsPopup = shown;
		SaveGameData();
	}
	
	public static bool GetNewItemsPopupShown() {
		return gameData.newItemsPopup > 0;
	}

	/// <summary>
	/// Compares achievementID exactly and case-sensitively with each field name. An unknown ID logs
	/// an error, but the file is still saved.
	/// </summary>
	public static void SetAchievement(string achievementID, int value) {
		
		if(achievementID == "RELEASE_HOT_AIR_BALLOON") {
			gameData.RELEASE_HOT_AIR_BALLOON = value;
		} else if (achievementID == "DESTROY_DONUT_SHOP") {
			gameData.DESTROY_DONUT_SHOP = value;
		} else if (achievementID == "DESTROY_RACCOON_LAGOON") {
			gameData.DESTROY_RACCOON_LAGOON = value;
		} else if (achievementID == "HACK_HQ") {
			gameData.HACK_HQ = value;
		} else if (achievementID == "WIN_BOSS_FIGHT") {
			gameData.WIN_BOSS_FIGHT = value;
		} else if (achievementID == "CATAPULT_COMPLETE") {
			gameData.CATAPULT_COMPLETE = value;
		} else if (achievementID == "COMPLETE_TRASHOPEDIA") {
			gameData.COMPLETE_TRASHOPEDIA = value;
		} else if (achievementID == "BUY_GAMER_FUEL") {
			gameData.BUY_GAMER_FUEL = value;
		} else if (achievementID == "SET_TRAILER_ON_FIRE") {
			gameData.SET_TRAILER_ON_FIRE = value;
		} else if (achievementID == "QUACK_100_TIMES") {
			gameData.QUACK_100_TIMES = value;
		} else if (achievementID == "BREAK_EGGS") {
			gameData.BREAK_EGGS = value;
		} else if (achievementID == "COLLECT_RADIO_LAST") {
			gameData.COLLECT_RADIO_LAST = value;
		} else if (achievementID == "FLAWLESS_BOSS_FIGHT") {
			gameData.FLAWLESS_BOSS_FIGHT = value;
		} else if (achievementID == "LOSE_BOSS_FIGHT") {
			gameData.LOSE_BOSS_FIGHT = value;
		} else if (achievementID == "DESTROY_MONITOR") {
			gameData.DESTROY_MONITOR = value;
		} else if (achievementID == "DESTROY_MONUMENT") {
			gameData.DESTROY_MONUMENT = value;
		} else if (achievementID == "MAKE_SECRET_SOUP") {
			gameData.MAKE_SECRET_SOUP = value;
		} else if (achievementID == "FLY_THROUGH_DONUT_HOLE") {
			gameData.FLY_THROUGH_DONUT_HOLE = value;
		} else if (achievementID == "FIND_AIRSHIP") {
			gameData.FIND_AIRSHIP = value;
		} else if (achievementID == "UNLOCK_HQ_VAULT") {
			gameData.UNLOCK_HQ_VAULT = value;
		} else {
			Debug.LogError("Attempted to SET achievement: " + achievementID + ". It doesn't match any existing achievements");
		}
		
		
		DataManager.SaveGameData();
	}
	
	/// <summary>
	/// An unknown ID logs an error and returns -100 instead of throwing.
	/// </summary>
	public static int GetAchievement(string achievementID) {
		if(achievementID == "RELEASE_HOT_AIR_BALLOON") {
			return gameData.RELEASE_HOT_AIR_BALLOON;
		} else if (achievementID == "DESTROY_DONUT_SHOP") {
			return gameData.DESTROY_DONUT_SHOP;
		} else if (achievementID == "DESTROY_RACCOON_LAGOON") {
			return gameData.DESTROY_RACCOON_LAGOON;
		} else if (achievementID == "HACK_HQ") {
			return gameData.HACK_HQ;
		} else if (achievementID == "WIN_BOSS_FIGHT") {
			return gameData.WIN_BOSS_FIGHT;
		} else if (achievementID == "CATAPULT_COMPLETE") {
			return gameData.CATAPULT_COMPLETE;
		} else if (achievementID == "COMPLETE_TRASHOPEDIA") {
			return gameData.COMPLETE_TRASHOPEDIA;
		} else if (achievementID == "BUY_GAMER_FUEL") {
			return gameData.BUY_GAMER_FUEL;
		} else if (achievementID == "SET_TRAILER_ON_FIRE") {
			return gameData.SET_TRAILER_ON_FIRE;
		} else if (achievementID == "QUACK_100_TIMES") {
			return gameData.QUACK_100_TIMES;
		} else if (achievementID == "BREAK_EGGS") {
			return gameData.BREAK_EGGS;
		} else if (achievementID == "COLLECT_RADIO_LAST") {
			return gameData.COLLECT_RADIO_LAST;
		} else if (achievementID == "FLAWLESS_BOSS_FIGHT") {
			return gameData.FLAWLESS_BOSS_FIGHT;
		} else if (achievementID == "LOSE_BOSS_FIGHT") {
			return gameData.LOSE_BOSS_FIGHT;
		} else if (achievementID == "DESTROY_MONITOR") {
			return gameData.DESTROY_MONITOR;
		} else if (achievementID == "DESTROY_MONUMENT") {
			return gameData.DESTROY_MONUMENT;
		} else if (achievementID == "MAKE_SECRET_SOUP") {
			return gameData.MAKE_SECRET_SOUP;
		} else if (achievementID == "FLY_THROUGH_DONUT_HOLE") {
			return gameData.FLY_THROUGH_DONUT_HOLE;
		} else if (achievementID == "FIND_AIRSHIP") {
			return gameData.FIND_AIRSHIP;
		} else if (achievementID == "UNLOCK_HQ_VAULT") {
			return gameData.UNLOCK_HQ_VAULT;
		}
		
		Debug.LogError("Attempted to GET achievement: " + achievementID + ". It doesn't match any existing achievements");
		return -100;
	}
	
	
	/// <summary>
	/// Deletes only the game save; preferences are reloaded but left on disk.
	/// </summary>
	public static void DeleteSave() {
		DeleteGameData();
	}
	
}
