/*
 * Lets a component event advance one achievement by its ID through OS1Achievements.
 */
using UnityEngine;

public class OS1AchievementHelper : MonoBehaviour
{
	public void UpdateAchievement(string ID)
	{
		OS1Achievements.UpdateAchievement(ID);
	}
}
