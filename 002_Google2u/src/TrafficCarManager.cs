/*
 * Starts the traffic rush when the hot air balloon is collected. It locks the launch ability, then
 * a coroutine starts the music, waits delay seconds, adds the action-line overlay and rush sound,
 * and starts every listed TrafficCarSimple. The coroutine then polls each frame until none of the
 * cars is driving, and fades the overlay, sound and music back out.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrafficCarManager : MonoBehaviour
{
    public TrafficCarSimple[] trafficCars;
    public float delay = 2;

    [Button(ButtonSizes.Small)]
    public void DebugDrive()
    {
        // The debug path switches to camera 3 first.
        RM.cameraManager.GoToCamera(3);

        OnCollectHotAirBalloon();
    }

    public void OnCollectHotAirBalloon()
    {
        StartCoroutine(TrafficDriveRoutine());

        RM.abilitiesManager.SetLaunch(false, null, true);
        RM.abilitiesManager.SetLaunchForceLocked(true);
    }

    private IEnumerator TrafficDriveRoutine()
    {
        RM.musicManager.SetMusic(MusicTrack.rapideyemovement);
        RM.musicManager.StartMusic();

        yield return new WaitForSeconds(delay);

        StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.ActionLines, 0.4f, 8, TorvaBexEasing.EaseType.EaseOutQuad));

        AudioController.Play("sfx_cars_rush");

        for (int i = 0; i < trafficCars.Length; i++)
        {
            trafficCars[i].StartDrive();
        }

        // StartCoroutine runs each car's routine up to its first yield, so every car already
        // reports driving here. An empty array skips the wait entirely.
        while (GetAnyCarsDriving())
        {
            yield return 0;
        }

        AudioController.Stop("sfx_cars_rush");

        StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.ActionLines, 0f, 1, TorvaBexEasing.EaseType.EaseOutQuad));

        RM.musicManager.StopMusic();
    }

    private bool GetAnyCarsDriving()
    {
        // There is no early exit, so every car is checked on each call.
        bool carsAreDriving = false;

        for (int i = 0; i < trafficCars.Length; i++)
        {
            if (trafficCars[i].GetIsDriving())
            {
                carsAreDriving = true;
            }
        }

        return carsAreDriving;
    }
}
