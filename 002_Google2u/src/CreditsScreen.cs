/*
 * Scrolls a credits box from a start marker to an end marker over a set time, then returns to the
 * title scene, fires an event, or both. Play shows the object and waits a delay before scrolling
 * starts. Update then advances a timer, ten times faster while the interact action is held, and
 * places the box by lerping on timer over scroll time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen : MonoBehaviour
{
    public Transform creditsBox;
    public Text creditsText;
    public Transform creditsStart, creditsEnd;

    public float scrollSpeed = 2;
    float scrollTimer;

    public UnityEngine.Events.UnityEvent onEnd;

    public float preCreditDelay = 1;
    public float creditScrollTime = 10;
    public bool returnToTitle = true;

    public bool autoPlay;
    bool isPlaying;
    bool isEnding;

    void Start()
    {
        RM.credits = this;
        creditsBox.position = creditsStart.position;
        gameObject.SetActive(autoPlay);
        if (autoPlay)
        {
            Play();
        }
    }

    void Update()
    {
        if (isPlaying)
        {
            // The text is hidden while the game is paused, but the timer below still advances.
            creditsText.enabled = !RM.pauseMenu.GetIsPaused();
            var speed = 1f;
            if (RM.bindings.playerActions.Interact.IsPressed)
            {
                speed = 10f;
            }
            scrollTimer += speed * Time.deltaTime;
            // Example: with creditScrollTime 10, holding interact for one second adds 10 to the
            // timer and puts the box at the end marker.
            creditsBox.position = Vector3.Lerp(creditsStart.position, creditsEnd.position, scrollTimer / creditScrollTime);
        }

        // isEnding keeps End from running more than once after the timer reaches the scroll time.
        if (!isEnding && scrollTimer >= creditScrollTime)
        {
            isEnding = true;
            isPlaying = false;
            End();
        }
    }

    public void Play()
    {
        gameObject.SetActive(true);
        StartCoroutine(PlayDelay(preCreditDelay));
    }

    IEnumerator PlayDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        isPlaying = true;
    }

    public void End()
    {
        Debug.Log("Ending");
        if (returnToTitle)
        {
            RM.sceneManager.OnQueueLevel("titlescreen");
            RM.sceneManager.OnPlayQueuedLevel();
        }
        if (onEnd != null)
            onEnd.Invoke();
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(creditsStart.position, 0.1f);
        Gizmos.DrawWireSphere(creditsEnd.position, 0.1f);
        Gizmos.DrawLine(creditsStart.position, creditsEnd.position);
    }
}
