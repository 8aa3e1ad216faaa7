/*
 * Runs an ending cutscene. OnPlayCutscene fires onPlay, starts EndingRoutine, switches to cutCam,
 * takes hole control away and steers the hole to cutsceneHolePosition, and, if its flags are set,
 * starts the credits and the cutscene music. EndingRoutine keeps moving the hole for cutCam's path
 * time, then switches to endingCamera and reports the level complete. OnCutsceneEnd queues
 * nextScene and plays it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HubCollectDonutShotCutscene : MonoBehaviour
{
    public Transform[] mustCollectToTrigger;
    public ButtonToCam cutCam;
    public MusicTrack cutsceneMusic;
    public Vector3 cutsceneHolePosition;

    [Scene]
    public string nextScene;
    public bool playCredits;

    public UnityEvent onPlay;

    public ButtonToCam endingCamera;

    public OS1DialogBlock onCollectedDonutShopMessage;

    public bool addADay = false;

    bool _isPlaying;

    public bool setMusic = true;

    public void OnPlayCutscene()
    {
        onPlay.Invoke();
        // StartCoroutine runs EndingRoutine up to its first yield at once, and that reads
        // cutCam.pathTime, so cutCam has to be set even though the switch below checks it for
        // null.
        StartCoroutine(EndingRoutine());

        _isPlaying = true;
        if (cutCam != null)
        {
            cutCam.Do();
        }
        RM.raycast.SetHoleControl(false);
        RM.holeMovement.DisableMovement(true);
        RM.holeMovement.SetCurrentTarget(cutsceneHolePosition);

        if (playCredits)
        {
            RM.credits.gameObject.SetActive(true);
            RM.credits.Play();
        }

        if(setMusic)
        {
            RM.musicManager.StopMusic();
            RM.musicManager.SetMusic(cutsceneMusic);
            RM.musicManager.StartMusic();
        }
    }

    IEnumerator EndingRoutine()
    {
        float timer = 0f;
        float timerMax = cutCam.pathTime;
        while (timer <= timerMax)
        {
            RM.holeMovement.UpdateMoveHole();

            // Counts game-time seconds; the loop runs while timer is at most pathTime, so the hole
            // is moved every frame until the camera path ends.
            timer += 1f * Time.deltaTime;
            yield return 0;
        }

        endingCamera.Do();

        RM.sceneManager.OnLevelComplete(false);
    }

    public void OnCutsceneEnd()
    {
        RM.sceneManager.OnQueueLevel(nextScene);
        RM.sceneManager.OnPlayQueuedLevel();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.black;
        Utils.DrawCircle(cutsceneHolePosition, 6f);
    }
}
