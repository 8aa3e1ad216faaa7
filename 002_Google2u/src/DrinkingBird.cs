/*
 * Animates a toy bird that tips forward to drink and swings back, and in Picky mode reacts to the
 * last soup when it stops. Callers keep the bird down by calling TryDrink; once calls stop for
 * more than stopTime, Update tips it back. Each tilt schedules StopAnimating 1.1 s later, which
 * starts whichever reaction StopDrinking queued, so the reaction never overlaps the return swing.
 * isAnimating is held true during tilts and reactions, so Update cannot start a swing meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DrinkingBird : MonoBehaviour
{
    public enum Mode
    {
        Normal,
        Picky
    }
    public Mode birdMode;

    public Transform body;
    public Transform head;
    public Transform chest;
    public float chestScaleAmt;
    private float animTime = 1f;
    private float bodyXRot = -120f;
    private float headXRot = 60f;
    public bool isDrinking = false;
    public bool isAnimating = false;

    /// <summary>
    /// Grace period: each TryDrink refills it to 0.045 s, so a gap between calls longer than that
    /// ends drinking.
    /// </summary>
    float stopTimer = 0f;
    float stopTime = 0.045f;
    public ParticleSystem spitParticles;
    public HeadLookAt headLookAt;

    public GameCutscene secretCutscene;
    /// <summary>
    /// StopDrinking sets one of these per stop, and StopAnimating clears all three after starting
    /// the matching coroutine.
    /// </summary>
    private bool queuePlaySecret;
    private bool queuePlayDislike;
    private bool queuePlayLike;

    void Update()
    {
        if (stopTimer <= 0)
        {
            if (!isAnimating && isDrinking)
            {
                StopDrinking();
            }
        }
        else
        {
            stopTimer -= 1 * Time.deltaTime;
        }
    }
    public void TryDrink()
    {
        if (!isAnimating)
        {
            StartDrinking();
        }
        stopTimer = stopTime;
    }

    IEnumerator PlayLike()
    {
        Debug.Log("Play like");
        isAnimating = true;
        if (headLookAt) headLookAt.enabled = false;
        yield return 0;
        // The 0.1 s wait lets the shake begin before StopAnimating clears isAnimating; the queue
        // flags are already clear, so nothing new starts.
        iTween.ShakeRotation(head.gameObject, iTween.Hash("time", animTime, "x", 80));
        yield return new WaitForSeconds(0.1f);
        StopAnimating();
        RM.cameraManager.NextCamera();
        yield return new WaitForSeconds(2f);
        // After the camera change, the bird keeps clearing the hole's water every 0.5 s until none
        // is reported.
        while (RM.holeContents.GetWater())
        {
            RM.holeContents.SetWater(false);
            Debug.Log("Found water when there isn't supposed to be any");
            yield return new WaitForSeconds(0.5f);
        }
    }
    IEnumerator PlayDislike()
    {
        isAnimating = true;
        Debug.Log("Play dislike");
        if (headLookAt) headLookAt.enabled = false;
        // Sequence: the head tips 60 degrees over 1 s, spits with sound, bounces back over 0.5 s,
        // waits 0.6 s, stops spitting and shakes; with the default animTime the waits total about
        // 3.4 s.
        iTween.RotateAdd(head.gameObject, iTween.Hash("time", animTime, "x", 60, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(animTime + 0.1f);
        spitParticles.Play();
        AudioController.Play("Water Blast");
        iTween.RotateAdd(head.gameObject, iTween.Hash("time", animTime * 0.5f, "x", -60, "easetype", iTween.EaseType.easeOutBounce));
        yield return new WaitForSeconds(animTime * 0.5f + 0.1f);
        yield return new WaitForSeconds(0.6f);
        spitParticles.Stop();
        iTween.ShakeRotation(head.gameObject, iTween.Hash("time", animTime, "y", 80));
        yield return new WaitForSeconds(animTime + 0.1f);
        StopAnimating();
        if (headLookAt) headLookAt.enabled = true;
    }
    IEnumerator PlaySecret()
    {
        if (headLookAt) headLookAt.enabled = false;
        isAnimating = true;
        AudioController.Play("Bird Tears Sting");
        RM.musicManager.PauseMusic();
        secretCutscene.OnPlay();
        // Waits out the full cutscene with music paused, then runs PlayLike as a nested routine;
        // the achievement is updated only after PlayLike, including its water loop, finishes.
        yield return new WaitForSeconds(secretCutscene.GetTotalTime());
        AudioController.Stop("Bird Tears Sting");
        RM.musicManager.UnpauseMusic();
        yield return PlayLike();
        OS1Achievements.UpdateAchievement("MAKE_SECRET_SOUP", 1);
    }

    void StartDrinking()
    {
        if (!isDrinking)
        {
            AudioController.Play("Wooden Toy");
            isAnimating = true;
            isDrinking = true;
            // Rotation amounts are the difference between the target angle and the current one,
            // and both tweens share one iTween name.
            iTween.RotateAdd(body.gameObject, iTween.Hash("time", animTime, "x", bodyXRot - body.rotation.eulerAngles.x, "easetype", iTween.EaseType.easeOutBounce, "name", "drinkingBird"));
            iTween.RotateAdd(head.gameObject, iTween.Hash("time", animTime * 0.75f, "x", headXRot - head.rotation.x, "easetype", iTween.EaseType.easeOutQuad, "name", "drinkingBird"));

            // StopAnimating runs 1.1 s later with the default animTime, just after both tweens
            // end.
            Invoke("StopAnimating", animTime + 0.1f);
        }
    }

    void StopDrinking()
    {
        if (isDrinking)
        {
            AudioController.Play("Wooden Toy");
            isAnimating = true;
            isDrinking = false;
            iTween.RotateAdd(body.gameObject, iTween.Hash("time", animTime, "x", -bodyXRot + 1f / body.rotation.eulerAngles.x, "easetype", iTween.EaseType.easeOutBounce, "name", "drinkingBird"));
            iTween.RotateAdd(head.gameObject, iTween.Hash("time", animTime * 0.75f, "x", -headXRot + head.rotation.x, "easetype", iTween.EaseType.easeOutQuad,"name", "drinkingBird"));

            Invoke("StopAnimating", animTime + 0.1f);

            // Reactions are chosen only for a Picky bird with a soup present that has no broth:
            // good and secret queues the secret scene, good queues like, and anything else queues
            // dislike.
            if (birdMode== Mode.Picky)
            {
                if (RM.soup != null && !RM.soup.hasBroth)
                {
                    Debug.Log("Stopped drinking: pepper: " + RM.soup.hasPepper + " / salt: " + RM.soup.hasSalt);
                    Debug.Log("soup:::: " + RM.soup.GetWasLastSoupBad());
                    if (!RM.soup.GetWasLastSoupBad() && RM.soup.GetWasLastSoupSecret())
                    {
                        queuePlaySecret = true;
                    }
                    else if (!RM.soup.GetWasLastSoupBad())
                    {
                        queuePlayLike = true;
                    }
                    else
                    {
                        queuePlayDislike = true;
                    }
                }
            }
        }
    }

    void StopAnimating()
    {
        isAnimating = false;

        if (queuePlayLike)
        {
            StartCoroutine(PlayLike());
        }else if (queuePlayDislike)
        {
            StartCoroutine(PlayDislike());
        }else if (queuePlaySecret)
        {
            StartCoroutine(PlaySecret());
        }
        queuePlaySecret = false;
        queuePlayLike = false;
        queuePlayDislike = false;
    }
    public void OnDrinkWater()
    {
        if (chest)
        {
            // Adds chestScaleAmt to z and a third of it to x with an elastic ease after 0.4 s;
            // repeated calls keep adding.
            iTween.ScaleAdd(chest.gameObject, iTween.Hash("z", chestScaleAmt, "x", chestScaleAmt * 0.33f, "time", 0.85f, "easetype", iTween.EaseType.easeOutElastic, "delay", 0.4f));
        }
    }
}
