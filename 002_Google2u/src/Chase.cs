/*
 * Makes a creature hop after the nearest object carrying one of its liked tags, and wander when it
 * has nothing to chase. Once a second, CheckChase picks a target: earlier tags take priority, and
 * a target set through DropEverythingAndChase skips the distance and grounded checks. StartChase
 * turns Wander off and starts two repeating callbacks: small Bump hops and LookAtTarget facing.
 * CancelChase stops both callbacks and hands control back to Wander. Update moves the creature
 * toward the target, or in conga mode toward where the leading Chase was congaFollowFrameDelay
 * frames earlier.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chase : MonoBehaviour {

    /// <summary>
    /// History buffer of this creature's own positions: index congaFollowFrameDelay holds the
    /// newest, index 0 the position from 60 frames earlier.
    /// </summary>
    private Vector3[] positions;
    public string[] likesTags;
    public bool chaseFromAnywhere;
    public bool chase = true;
    private float bumpFrequency = 1.5f;
    private float lookFrequency = 0.1f;
    private Wander wanderScript;
    public Transform target;
    public float chaseDistMultiplier = 1;
    private Vector3 nextposition = new Vector3(0, 0, 0);
    public float chaseSpeedMultiplier = 1;
    private CongaLine congaLine;
    private bool onCongaLine = false;
    private int congaFollowFrameDelay = 60;
    private Transform dropEverythingAndChase;
    public Transform chaseWhenRabid;
    public float yRotOffset;

    void Start() {
        wanderScript = this.GetComponent<Wander>();
        InvokeRepeating("CheckChase", 0f, 1f);
        positions = new Vector3[congaFollowFrameDelay + 1];
        // Only the newest slot is seeded here; the rest stay Vector3.zero until 60 frames of
        // history have shifted in.
        positions[congaFollowFrameDelay] = transform.position;
    }


    void Update() {
        if (target != null) {
            if (onCongaLine && target.GetComponent("Chase") != null) {
                Chase nextChaseScript = target.GetComponent("Chase") as Chase;
                // A follower aims at the leader's oldest stored position, so it trails the
                // leader's path by about 60 frames.
                nextposition = nextChaseScript.positions[0];
            }
            else
            {
                nextposition = target.position;
            }
        }
        if (chase && target != null) {
            // Uses MoveTowards on the transform, so the step is capped at Globals.chaseSpeed times
            // chaseSpeedMultiplier per second and never overshoots nextposition.
            transform.position = Vector3.MoveTowards(transform.position, nextposition, Globals.chaseSpeed * chaseSpeedMultiplier * Time.deltaTime);
        }
        // Shifts every entry down one slot each frame, dropping the oldest position, then writes
        // the current position at the end.
        for (int i = 0; i < congaFollowFrameDelay; i++) {
            positions[i] = positions[i + 1];
        }
        positions[congaFollowFrameDelay] = transform.position;
    }

    void CheckChase() {
        if (this.gameObject.layer != Globals.deadLayer) {
            // Chasing is only considered while the creature is above y = 0; otherwise any chase is
            // cancelled.
            if (transform.position.y > 0) {
                bool isChasing = false;
                for (var i = 0; i < likesTags.GetLength(0); i++) {
                    Transform t = FindClosestTarget(likesTags[i]);
                    // FindClosestTarget returns only the nearest object with this tag, so the
                    // override takes effect only when the designated transform is also the nearest
                    // of its tag.
                    if (t != null && t == dropEverythingAndChase){
                        Debug.Log(transform.name + " dropping everything and chasing " + t);
                        StartChase(t);
                        isChasing = true;
                        // Setting i past the array length ends the loop, so the first qualifying
                        // tag wins over later ones.
                        i = 1000;
                        onCongaLine = false;
                    }
                    else if (t != null && IsGrounded())
                    {
                        float dist = Vector3.Distance(transform.position, t.position);
                        if (dist < (Globals.chaseDist * chaseDistMultiplier)||(chaseFromAnywhere&&t==dropEverythingAndChase)) {
                            StartChase(t);
                            isChasing = true;
                            i = 1000;
                            onCongaLine = false;
                        }
                    }
                }
                if (!isChasing) {
                    // Runs once a second while idle, so Wander gets a NewDirection call each
                    // second unless waitToWander is set.
                    CancelChase();
                }
            }
            else {
                CancelChase();
            }
        }
        else {
            CancelChase();
        }
    }

    void StartChase(Transform newTarget) {
        target = newTarget;
        chase = true;
        Jump();
        // Each existing schedule is cancelled before it is restarted, so repeated StartChase calls
        // from CheckChase never stack duplicate Bump or LookAtTarget repeats.
        CancelInvoke("Bump");
        InvokeRepeating("Bump", bumpFrequency, bumpFrequency);
        CancelInvoke("LookAtTarget");
        InvokeRepeating("LookAtTarget", 0f, lookFrequency);
        if (wanderScript != null) {
            wanderScript.wander = false;
            // Clearing waitToWander lets the later CancelChase turn wandering back on.
            wanderScript.waitToWander = false;
        }
    }

    void CancelChase() {
        target = null;
        chase = false;
        CancelInvoke("Bump");
        CancelInvoke("LookAtTarget");
        if (wanderScript != null&&!wanderScript.waitToWander) {
            wanderScript.wander = true;
            wanderScript.NewDirection();
        }
    }

    /// <summary>
    /// Compares squared distances, which gives the same ordering without square roots; on a tie the
    /// first object found is kept, and if no object has the tag the result is null.
    /// </summary>
    Transform FindClosestTarget(string tag) {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag(tag);
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos) {
            Vector3 diff = (go.transform.position - position);
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance) {
                closest = go;
                distance = curDistance;
            }
        }
        if (closest != null) {
            return closest.transform;
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// Sets the transform that CheckChase will chase in preference to any normal target;
    /// ResumeNormalActivity clears it.
    /// </summary>
    public void DropEverythingAndChase(Transform t) {
        dropEverythingAndChase = t;
    }

    public void ResumeNormalActivity() {
        Debug.Log(transform.name + " resuming normal activity");
        dropEverythingAndChase = null;
    }

    void LookAtTarget() {
        if (target != null) {
            Vector3 lookposition = nextposition;
            lookposition.y = transform.position.y;
            transform.LookAt(lookposition);
            // LookAt points +Z at the target; the 180° turn makes -Z face it, and yRotOffset then
            // adds a further yaw per model.
            transform.Rotate(0, 180, 0);
            transform.Rotate(0, yRotOffset, 0);
        }
    }

    void Jump() {
        if (IsGrounded()) {
            GetComponent<Rigidbody>().AddForce(new Vector3(0f, Globals.jumpHeight, 0f));
        }
    }
    void Bump() {
        if (IsGrounded()) {
            // Half of the Jump force, applied only when grounded.
            GetComponent<Rigidbody>().AddForce(new Vector3(0f, Globals.jumpHeight / 2, 0f));
        }
    }

    bool IsGrounded() {
        // Grounded means something lies within 1 unit straight below the transform's position.
        return Physics.Raycast(transform.position, -Vector3.up, 1f);
    }

    /// <summary>
    /// Adds a tag only if it is absent, growing the array by one: with ["seed"], adding "worm"
    /// gives ["seed","worm"], and adding "seed" changes nothing.
    /// </summary>
    public void AddLikesTag(string s) {
        bool alreadyInThere = false;
        foreach (string tag in likesTags) {
            if (s == tag) {
                alreadyInThere = true;
            }
        }
        if (!alreadyInThere) {
            string[] newLikesTags = new string[likesTags.Length + 1];
            likesTags.CopyTo(newLikesTags, 0);
            newLikesTags[likesTags.Length] = s;
            likesTags = newLikesTags;
        }
    }

}
