/*
 * Counts tagged objects entering a trigger and, once enough have entered, wakes the coop and
 * releases a payload after a delay. Each entrant is teleported to (999, -999, 999), the same spot
 * where the payload waits with physics off from Start. On reaching the count, Win plays the wake
 * animation, dirt particles and sound and advances the camera. 6.1 s later the payload is moved to
 * its launch point and its rigidbodies are made dynamic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChickenCoopTrigger : MonoBehaviour
{
    public string entrantTag;
    public Transform coop;
    public int numberOfEntrantsNeeded;
    public Transform payload;

    public Transform payloadLaunchPosition;

    public ParticleSystem particleDirt;

    public AudioClip eggWalkerSound;
    
    private int currentEntrants = 0;

    void Start()
    {
        SetAllKinematic(true);
        payload.transform.position = new Vector3(999, -999, 999);
    }
    
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(entrantTag))
        {
            other.transform.position = new Vector3(999, -999, 999);
            currentEntrants++;
            Debug.Log("added a chicken");
            if (currentEntrants >= numberOfEntrantsNeeded)
            {
                Win();
                // Because the count restarts at -1, Win runs again only after
                // numberOfEntrantsNeeded + 1 more entrants; with 3 needed, that is the fourth
                // later entry.
                currentEntrants = -1;
            }
        }
    }

    private void Win()
    {
        Debug.Log("Got enough chickens, winning");
        coop.gameObject.GetComponent<Animation>().Play("wake");
        particleDirt.Play();
        // The clip plays at the world origin.
        AudioSource.PlayClipAtPoint(eggWalkerSound, new Vector3(0, 0, 0));
        
        RM.cameraManager.NextCamera();

        StartCoroutine(PopOutEgg());
    }

    IEnumerator PopOutEgg()
    {
        yield return new WaitForSeconds(6.1f);
        payload.transform.position = payloadLaunchPosition.position;
        AudioController.Play("Pop");
        SetAllKinematic(false);
    }

    /// <summary>
    /// Only the payload and its direct children are switched; deeper descendants keep their
    /// setting.
    /// </summary>
    void SetAllKinematic(bool kinematic)
    {
        if (payload.GetComponent<Rigidbody>() != null)
        {
            payload.GetComponent<Rigidbody>().isKinematic = kinematic;
        }
        foreach (Transform child in payload)
        {
            if (child.GetComponent<Rigidbody>() != null)
            {
                child.GetComponent<Rigidbody>().isKinematic = kinematic;
            }
        }
    }
}
