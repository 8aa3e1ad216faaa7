/*
 * Runs a hide-and-seek game with a cat over several spots, ending with a catch on a lightbulb.
 * After UnHide, the cat appears at an unscared spot after a random delay. If it stays near
 * RM.holePos long enough, OnContact scares it and ScareMask flashes the mask before the cat moves
 * on. With the light on, OnContact also marks the spot and blasts its junk. Once every spot is
 * marked, Reveal parks the cat at revealSpot. After the blinds open, a lit flashlight nearby
 * starts KnockOff: the cat jumps onto the bulb, hangs from it, drops and is handed to its AI.
 */
using System.Collections;
using UnityEngine;

public class DarknessCat : MonoBehaviour
{
    [System.Serializable]
    public struct CatSpot {
        public Transform spot;
        public Transform[] junk;
        public Transform explosionPoint;
        public float explosionForce;
    }
    public CatSpot[] catSpots;
    private bool[] scaredOnSpots;
    /// <summary>
    /// index starts at -1 so that the first FindNewSpot call steps it to spot 0.
    /// </summary>
    public int index = -1;
    
    private float nextSpotTimer = 0f;
    bool isIdle = true;

    public float maxTimeBeforeNewSpot = 5f;
    public float minTimeBeforeNewSpot = 1.5f;
    
    public float maxCatScareDist = 2f;

    public GameObject cat;
    public GameObject mask;
    public LightMask maskMask;
    public LightMask lightbulbMask;

    private bool isRevealed;
    public Transform revealSpot;
    public Transform lightbulb;
    public Transform catPosition;

    bool hidden = true;
    public float scareTime = 1.2f;
    private float scareTimer = 0.0f;

    //Knockoff
    public ParticleSystem sparkParticles;
    public Vector3 hangingRotation = new Vector3(-70, 270, 0f);
    bool knockedOff = false;

    bool isAnimating = false;

    
    void Start()
    {
        // There is one flag per spot; a spot is marked only when the cat is hit there with the
        // light on.
        scaredOnSpots = new bool[catSpots.Length];
        for (int i = 0; i < catSpots.Length; i++)
        {
            scaredOnSpots[i] = false;
        }
        // The cat starts with its AI off and a kinematic body, so Update can place it directly at
        // each spot. KnockOff turns both back on.
        cat.GetComponent<AIBehavior>().enabled = false;
        cat.GetComponent<Rigidbody>().isKinematic = true;
        FindNewSpot();

        maskMask.Set(false);
        lightbulbMask.Set(false);
    }
    
    void Update()
    {
        if (DebugControls.Key(KeyCode.Alpha3) && !isRevealed) {
            Reveal();
        }
        if (DebugControls.Key(KeyCode.Alpha4) && !knockedOff) {
            StartCoroutine(KnockOff());
        }

        // The LightMask objects get their per-frame Update from here.
        maskMask.Update();
        lightbulbMask.Update();
        
        if (!isRevealed) {
            if (!hidden) {
                //Cat has randomized new spot
                if (nextSpotTimer >= 0) {
                    nextSpotTimer -= 1f * Time.deltaTime;
                }
                else {
                    // isIdle being false marks a pending move. The first frame after the countdown
                    // places and shows the cat; later frames run the scare check.
                    if (!isIdle) {
                        isIdle = true;
                        Debug.Log("Cat settled into new spot");
                        cat.SetActive(true);
                        cat.transform.position = catSpots[index].spot.position;
                        cat.transform.rotation = catSpots[index].spot.rotation;
                    }
                    
                    else {
                        if (!isAnimating) {   
                            if (Vector3.Distance(cat.transform.position, RM.holePos) < maxCatScareDist) {
                                
                                // The cat must stay in range for more than scareTime (1.2 s by
                                // default). Leaving range resets the timer, and so does each
                                // contact.
                                if (scareTimer > scareTime) {
                                    scareTimer = 0f;
                                    // With the flashlight off, OnContact leaves the spot unmarked,
                                    // but the cat still flashes and moves on.
                                    OnContact(RM.flashlight.turnedOn);
                                }
                                else {
                                    scareTimer += 1f * Time.deltaTime;
                                }
                            }
                            else {
                                scareTimer = 0f;
                            }
                        }
                    }
                }
            }
        }
        else {
            //Check for blinds open state
            if (FindObjectOfType<DrawBlinds>().GetOpen() && !cat.gameObject.activeSelf) {
                // Reveal hid the cat at revealSpot; opening the blinds shows it there again.
                cat.SetActive(true);
            }
            //Is the cat revealed and the player gets close
            if (cat.activeSelf && !knockedOff && FindObjectOfType<Flashlight>().turnedOn) {
                // The knock-off range is 2.5 times the scare range: 5 units with the default of 2.
                if (Vector3.Distance(cat.transform.position, RM.holePos) < maxCatScareDist * 2.5f) {
                    Debug.Log("cat knock off");
                    StartCoroutine(KnockOff());
                }
            }
        }
    }

    public void UnHide() {
        hidden = false;
    }

    public void Reveal() {
        isRevealed = true;
        cat.transform.position = revealSpot.position;
        cat.transform.rotation = revealSpot.rotation;
        cat.SetActive(false);
    }

    IEnumerator KnockOff() {
        // knockedOff is set first, so neither the Update check nor the debug key starts a second
        // KnockOff while this one runs.
        knockedOff = true;
        mask.transform.parent = null;
        mask.GetComponent<Rigidbody>().isKinematic = false;
        mask.GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * 1f, ForceMode.VelocityChange);
        mask.GetComponent<Rigidbody>().AddForce(cat.transform.forward * 1f, ForceMode.VelocityChange);

        cat.GetComponent<Rigidbody>().isKinematic = false;
        // With its body now dynamic, the cat gets a velocity change from Utils aimed at the
        // lightbulb.
        Vector3 jumpDir = Utils.CalculateForceToPosition(cat.transform.position, lightbulb.position, .75f);
        AudioController.Play("Fox");
        cat.GetComponent<Rigidbody>().AddForce(jumpDir, ForceMode.VelocityChange);

        // The cat is on layer 24 during the jump and goes back to layer 0 at the end.
        cat.SetLayer(24, true);
        cat.GetComponent<HeadLookAt>().lookSpeed = 8f;
        //get the cat to look at lightbulb until close
        while(Vector3.Distance(lightbulb.position, cat.transform.position) > 1.5f) {
            // This runs once per frame until the cat is within 1.5 units of the bulb, aiming the
            // cat at a point 2.6 units above it.
            cat.transform.LookAt(lightbulb.position + (Vector3.up * 2.6f));

            yield return new WaitForEndOfFrame();
        }
        
        //Catch the cat
        cat.GetComponent<Rigidbody>().isKinematic = true;
        // Both bodies are kinematic while the cat is eased into catPosition. Then the FixedJoint
        // ties them together and both go dynamic again, so they swing as one.
        lightbulb.GetComponent<Rigidbody>().isKinematic = true;

        cat.GetComponent<BunnyAnimator>().enabled = false;
        cat.GetComponent<Animation>().Play("Idle");
        yield return TorvaBexEasing.EaseLocalPositionTo(cat.transform, catPosition.position, .04f, TorvaBexEasing.EaseType.EaseOutQuad);

        // Once catPosition is unparented, its local rotation equals its world rotation, and the
        // cat copies that into its own local rotation.
        catPosition.SetParent(null);
        cat.transform.localRotation = catPosition.localRotation;

        FixedJoint j = lightbulb.gameObject.AddComponent<FixedJoint>();
        j.connectedBody = cat.GetComponent<Rigidbody>();

        cat.GetComponent<Rigidbody>().isKinematic = false;
        lightbulb.GetComponent<Rigidbody>().isKinematic = false;

        lightbulbMask.Set(true);
        AudioController.Play("Lightbulb Hit");
        sparkParticles.Play();
        FindObjectOfType<DrawBlinds>().TurnOffLight();

        CameraFade.StartAlphaFade(Color.white, true, 3f);
        RM.musicManager.StartMusic();

        RM.flashlight.TurnOff();
        // The cat hangs for 3 seconds; destroying the joint then drops it.
        yield return new WaitForSeconds(3f);
        cat.GetComponent<BunnyAnimator>().enabled = true;
        Debug.Log("Dropping everything");
        Destroy(lightbulb.GetComponent<FixedJoint>());
        AudioController.Play("Metal Break");
        
        RM.cameraManager.NextCamera();

        //Final touches:
        yield return new WaitForSeconds(.33f);
        // After another 0.33 s the cat returns to layer 0 and its AI resumes in Wander.
        cat.SetLayer(0, true);
        cat.GetComponent<AIBehavior>().enabled = true;
        cat.GetComponent<AIBehavior>().currentState = State.Wander;
    }
    
    public void OnContact(bool lightOn) {
        if (lightOn) {
            scaredOnSpots[index] = true;
            Debug.Log("Cat scared with light");
            AudioController.Play("Fox");

            foreach (Transform t in catSpots[index].junk)
            {
                t.GetComponent<Rigidbody>().AddForce((t.position - catSpots[index].explosionPoint.position).normalized * catSpots[index].explosionForce, ForceMode.Impulse);
            }
        }

        // allScared is true only when every spot's flag is set, including the one just marked.
        bool allScared = true;
        for (int i = 0; i < catSpots.Length; i++)
        {
            if (!scaredOnSpots[i])
            {
                allScared = false;
            }
        }

        // ScareMask picks Reveal or FindNewSpot once the flash ends.
        StartCoroutine(ScareMask(allScared));
        
        // The flashlight is switched off on every contact, lit or not.
        FindObjectOfType<Flashlight>().turnedOn = false;
    }


    void FindNewSpot() {
        maskMask.Set(false);
        bool found = false;
        // The search steps past the current index before checking. With flags [scared, free,
        // scared] and index 1, it checks 2, wraps to 0 and lands on 1 again.
        while(!found) {
            index++;
            if (index >= catSpots.Length) {
                index = 0;
            }
            if (!scaredOnSpots[index]) {
                //this spot has not been checked and contains our cat!
                found = true;
            }
        }
        Debug.Log("Found new spot: " + index);

        isIdle = false;
        nextSpotTimer = Random.Range(minTimeBeforeNewSpot, maxTimeBeforeNewSpot);
        cat.SetActive(false);
    }

    IEnumerator ScareMask(bool lastTime) {
        // isAnimating pauses the scare timer in Update while the flash plays.
        isAnimating = true;
        // The mask snaps on over 0.05 s and fades over 1.2 s; the two waits match those times.
        maskMask.SetChangeTime(.05f);
        maskMask.Set(true);

        iTween.ShakePosition(cat.gameObject, iTween.Hash(
            "y", .4f,
            "time", 1f,
            "islocal", true));
        
        yield return new WaitForSeconds(.05f);
        maskMask.SetChangeTime(1.2f);
        maskMask.Set(false);
        yield return new WaitForSeconds(1.2f);

        isAnimating = false;
        
        if (lastTime) {
            Reveal();
        }
        else {
            FindNewSpot();
        }
    }

    void OnDrawGizmos()
    {
        foreach (var item in catSpots)
        {
            Gizmos.DrawLine(item.spot.position, item.explosionPoint.position);

            foreach(Transform p in item.junk) {
                Gizmos.DrawLine(p.position, item.explosionPoint.position);
                Gizmos.DrawWireSphere(item.explosionPoint.position, .05f);
            }
        }
    }

    
}
