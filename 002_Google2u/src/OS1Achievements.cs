/*
 * Keeps a fixed table of achievements keyed by string ID. Each achievement stores its progress
 * count through DataManager and reports unlocks to PlatformAchievements. Setup builds the table
 * once and then initializes the platform side. Every static entry point calls Setup first if the
 * table is still null, so callers need no explicit order of calls. Progress for an ID goes from
 * the static UpdateAchievement through the dictionary to the nested object, which reads the saved
 * count, raises it, may unlock, and writes it back.
 */
using System.Collections.Generic;
using UnityEngine;

public class OS1Achievements : MonoBehaviour
{
	public class OS1Achievement
	{
		/// <summary>
		/// Shared counter that numbers instances in creation order; Setup resets it so the table's
		/// indexes start from 0 again.
		/// </summary>
		public static int s_InstanceCount = 0;
		public int Index = 0;
		public string ID;
		private int unlockAmount;
		public OS1Achievement(string achievementID, int unlockAmountRequired=1)
		{
			Index = s_InstanceCount++;
			ID = achievementID;
			unlockAmount = unlockAmountRequired;
		}
		public bool GetIsUnlocked()
		{
			// Compares against the saved count, so the answer reflects whatever SetAchievement
			// last wrote.
			return DataManager.GetAchievement(ID) >= unlockAmount;
		}
		public void UpdateAchievement(int amountToAdd)
		{
			int result = DataManager.GetAchievement(ID);
			result += 1;
			bool newlyUnlocked = false;
			// The count is saved only after this test, so GetIsUnlocked still sees the old count
			// and an unlock fires on the step that crosses the threshold. Example for BREAK_EGGS
			// (36): saved 35 becomes 36, GetIsUnlocked is false, Unlock runs, and 36 is saved. The
			// next call gives 37 with no unlock. When unlockAmount is 1 or less, the second clause
			// requests an unlock on every call.
			if((result >= unlockAmount && !GetIsUnlocked()) || unlockAmount <= 1)
			{
				newlyUnlocked = true;
				UnlockAchievement();
			}

			DataManager.SetAchievement(ID, result);
		}
		protected void UnlockAchievement()
		{
			PlatformAchievements.Unlock(this);
		}
		public void Clear()
		{
			// Resets both the saved progress and the platform-side unlock for this one
			// achievement.
			DataManager.SetAchievement(ID, 0);
			PlatformAchievements.Clear(this);
		}
	}

	public static Dictionary<string, OS1Achievement> achievementDict;
	
	public static void Setup()
	{
		// A second call leaves the existing table and its indexes untouched, and
		// PlatformAchievements.Setup is not run again.
		if(achievementDict != null)
		{
			Debug.LogWarning("Achievements already initialized -- bailing out");
			return;
		}

		List<OS1Achievement> achievements = new List<OS1Achievement>();
		// Indexes follow the order of the Add calls below, 0 through 19.
		OS1Achievement.s_InstanceCount = 0;
		achievements.Add(new OS1Achievement("RELEASE_HOT_AIR_BALLOON"));
		achievements.Add(new OS1Achievement("DESTROY_DONUT_SHOP"));
		achievements.Add(new OS1Achievement("DESTROY_RACCOON_LAGOON"));
		achievements.Add(new OS1Achievement("HACK_HQ"));
		achievements.Add(new OS1Achievement("WIN_BOSS_FIGHT"));
		achievements.Add(new OS1Achievement("CATAPULT_COMPLETE"));
		achievements.Add(new OS1Achievement("COMPLETE_TRASHOPEDIA"));
		achievements.Add(new OS1Achievement("BUY_GAMER_FUEL"));
		achievements.Add(new OS1Achievement("SET_TRAILER_ON_FIRE"));
		achievements.Add(new OS1Achievement("QUACK_100_TIMES", 100));
		achievements.Add(new OS1Achievement("BREAK_EGGS", 36));
		achievements.Add(new OS1Achievement("COLLECT_RADIO_LAST"));
		achievements.Add(new OS1Achievement("FLAWLESS_BOSS_FIGHT"));
		achievements.Add(new OS1Achievement("LOSE_BOSS_FIGHT"));
		achievements.Add(new OS1Achievement("DESTROY_MONITOR"));
		achievements.Add(new OS1Achievement("DESTROY_MONUMENT"));
		achievements.Add(new OS1Achievement("MAKE_SECRET_SOUP"));
		achievements.Add(new OS1Achievement("FLY_THROUGH_DONUT_HOLE"));
		achievements.Add(new OS1Achievement("FIND_AIRSHIP"));
		achievements.Add(new OS1Achievement("UNLOCK_HQ_VAULT"));

        achievementDict = new Dictionary<string, OS1Achievement>();
		for (int i = 0; i < achievements.Count; ++i)
		{
			// Dictionary.Add throws on a repeated key, so every ID in the list must be unique.
			achievementDict.Add(achievements[i].ID, achievements[i]);
		}

		PlatformAchievements.Setup();
    }
	public static void UpdateAchievement(string achievementID)
	{
		UpdateAchievement(achievementID, 1);
	}
	public static void UpdateAchievement(string achievementID, int amountToAdd)
	{
		if(achievementDict == null)
		{
			Setup();
		}
		// An unknown ID is logged and ignored instead of throwing.
		if(achievementDict.ContainsKey(achievementID))
		{
			achievementDict[achievementID].UpdateAchievement(amountToAdd);
		}
		else
		{
			Debug.LogError("Could not find achievementID: " + achievementID + ". Did you type it wrong?");
			return;
		}
	}
	public static void ClearAllAchievements()
	{
		if(achievementDict == null)
		{
			Setup();
		}
		foreach(KeyValuePair<string, OS1Achievement> pair in achievementDict)
		{
			pair.Value.Clear();
		}
	}
	public static void ClearAchievement(string achievementID)
	{
		if(achievementDict == null)
		{
			Setup();
		}
		// Unlike UpdateAchievement, an unknown ID here reaches the dictionary indexer, which
		// throws KeyNotFoundException.
		achievementDict[achievementID].Clear();
	}
}
