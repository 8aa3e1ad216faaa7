/*
 * Maps each story location in Setting to a localization key and forwards entering a location to
 * its OS1RichPresenceSetting. presenceDict is static and built lazily by Setup the first time
 * Enter finds it null. Each Setup call builds a new dictionary, so running it again does not hit
 * duplicate-key errors. None has no entry, so entering it, or any value left out of the list, does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class OS1RichPresence {

	public enum Setting{
		None,
		MirasHouse,
		PottersRock,
		RangerStation,
		River,
		Campground,
		HopperSprings,
		JoshuaTree,
		Fireworks,
		GeckoPark,
		ChickenBarn,
		FrogForest,
		CatSoup,
		DonutShop,
		AbandonedHouse,
		Waterpark,
		The405,
		RaccoonHQ,
		BiologyLab,
		AnthropologyLab,
		TrashKingOffice,
		BossFight,
		Catapult,
		Epilogue
	}

	public static Dictionary<Setting, OS1RichPresenceSetting> presenceDict;


	public static void Setup(){
		List<OS1RichPresenceSetting> presenceSettingsList = new List<OS1RichPresenceSetting>();
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.MirasHouse, "PRESENCE_MIRASHOUSE"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.PottersRock, "PRESENCE_POTTERSROCK"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.RangerStation, "PRESENCE_RANGERSTATION"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.River, "PRESENCE_RIVER"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.Campground, "PRESENCE_CAMPGROUND"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.HopperSprings, "PRESENCE_HOPPERSPRINGS"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.JoshuaTree, "PRESENCE_JOSHUATREE"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.Fireworks, "PRESENCE_FIREWORKS"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.GeckoPark, "PRESENCE_GECKOPARK"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.ChickenBarn, "PRESENCE_CHICKENBARN"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.FrogForest, "PRESENCE_FROGFOREST"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.CatSoup, "PRESENCE_CATSOUP"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.DonutShop, "PRESENCE_DONUTSHOP"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.AbandonedHouse, "PRESENCE_ABANDONEDHOUSE"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.Waterpark, "PRESENCE_WATERPARK"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.The405, "PRESENCE_405"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.RaccoonHQ, "PRESENCE_RACCOONHQ"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.BiologyLab, "PRESENCE_BIOLOGYLAB"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.AnthropologyLab, "PRESENCE_ANTHROPOLOGYLAB"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.TrashKingOffice, "PRESENCE_TRASHKINGOFFICE"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.BossFight, "PRESENCE_BOSSFIGHT"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.Catapult, "PRESENCE_CATAPULT"));
		presenceSettingsList.Add(new OS1RichPresenceSetting(Setting.Epilogue, "PRESENCE_EPILOGUE"));



		presenceDict = new Dictionary<Setting, OS1RichPresenceSetting>();
		for(int i = 0; i < presenceSettingsList.Count; i++){
			// Dictionary.Add throws on a duplicate key, so each setting may appear only once in
			// the list above.
			presenceDict.Add(presenceSettingsList[i].setting, presenceSettingsList[i]);
		}

	}

	public static void Enter(Setting setting){
		if(presenceDict == null){
			Setup();
		}
		if(presenceDict.ContainsKey(setting)){
			presenceDict[setting].Enter();
		}
	}
}
