/*
 * Awards COLLECT_RADIO_LAST and triggers the win when everything but the radio is collected,
 * unless OnCollectedRadio already ran.
 */
using UnityEngine;

public class CocoRadioAchievement : MonoBehaviour
{
    private bool _collectedRadio;
    
    public void OnCollectedEverythingButRadio()
    {
        if (!_collectedRadio)
        {
            OS1Achievements.UpdateAchievement("COLLECT_RADIO_LAST");
            RM.game.OnWin();
        }
    }

    public void OnCollectedRadio()
    {
        _collectedRadio = true;
    }
}
