/*
 * Runs the soup-kitchen scene: a drawstring rope drawn with a LineRenderer, a stove sound loop, a
 * fading window and capped cockroach spawning. Each frame, Update redraws the rope's moving end
 * and disables the drawstring while any container or the soup holds broth. When the string is
 * pulled, Update starts FillSoups, which fills the containers and opens the spice rack.
 * SoupTrigger calls SpawnCockroach, which waits a random delay, then prunes destroyed or fallen
 * roaches before spawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoupKitchenManager : MonoBehaviour {
    public Drawstring drawstring;
    public Material ropeMat;
    LineRenderer rope;
    public Transform[] ropePoints;
    public SoupTrigger soupTrigger;
    public SoupTrigger soupFillerTrigger;
    public ParticleSystem soupFillerParticles;
    public GameObject spiceRackGroup;
    public Transform spiceRackDoor;
    public AudioObject stoveLoop;
    public Renderer windowRenderer;
    Material windowMat;
    public GameObject cockroachPrefab;
    public Transform[] cockroachSpawnPositions;
    const float MINIMUM_COCKROACH_Y = -6f;
    List<GameObject> liveCockroaches = new List<GameObject>();
    public int maxCockroaches = 20;
    public int maxLiveCockroaches = 10;
    bool filling;

    public float distanceBeforeStringChange = 2f;
    float ropeWidth = 0.1f;
    float windowTargetAlpha = 1f;
    public float windowAlphaChangeSpeed = 1f;

    // Start is called before the first frame update
    void Start() {
        drawstring.SetState(DrawstringState.Idle);
        spiceRackGroup.SetActive(false);
        rope = gameObject.AddComponent<LineRenderer>();
        rope.startWidth = ropeWidth;
        rope.endWidth = ropeWidth;
        // Point 0 is kept for the drawstring attach point, which is updated each frame. The fixed
        // ropePoints therefore fill indices 1 to n.
        rope.positionCount = ropePoints.Length+1;
        for (int i = 1; i <= ropePoints.Length; i++) {
            rope.SetPosition(i, ropePoints[i-1].position);
        }
        rope.material = ropeMat;
        // Reading .material gives this renderer its own material instance, so fading its alpha
        // does not change other objects that share the material.
        windowMat = windowRenderer.material;
    }

    public void SetStovetopLoop(bool on) {
        if (on) {
            if (stoveLoop != null) {
                stoveLoop.Play();
            }
            else {
                // The first play creates and keeps the AudioObject; later calls reuse it.
                stoveLoop = AudioController.Play("Stovetop Loop", 0.7f, 2f, 0f);
            }
        }
        else {
            if (stoveLoop!=null) {
                stoveLoop.Stop();
            }
        }
        
    }

    public void SetWindowAlpha(bool opaque) {
        if (opaque) {
            windowTargetAlpha = 1f;
        }
        else {
            windowTargetAlpha = 0f;
        }
    }

    // Update is called once per frame
    void Update() {
        UpdateDrawstring();

        Color col = windowMat.color;
        // The alpha moves a share of the remaining gap each frame. With speed 1 at 60 fps, that is
        // about 1.7% per frame, easing toward the target.
        col.a = Mathf.Lerp(col.a, windowTargetAlpha, windowAlphaChangeSpeed * Time.deltaTime);
        windowMat.color = col;
    }

    void UpdateDrawstring() {
        rope.SetPosition(0, drawstring.GetRopeAttachPoint());
        // The drawstring stays disabled while there is soup or broth to use. Only a Disabled state
        // is put back to Idle, so other states are left alone.
        if (soupFillerTrigger.hasContents||soupTrigger.hasContents||RM.soup.hasBroth) {
            drawstring.SetState(DrawstringState.Disabled);
        }
        else {
            if (drawstring.GetState() == DrawstringState.Disabled) {
                drawstring.SetState(DrawstringState.Idle);
            }
        }
        
        if (drawstring.IsPulled()) {
            OnStringActivate();
        }
    }

    void OnStringActivate() {
        Debug.Log("Activate drawstring!");
        // The filling flag stops a second pull from starting an overlapping fill.
        if (!filling) StartCoroutine(FillSoups());
    }

    public void SpawnCockroach() {
        // Invoke by name runs _SpawnCockroach after a delay of 0.1 to 1.5 seconds.
        Invoke("_SpawnCockroach", Random.Range(0.1f, 1.5f));
    }

    void _SpawnCockroach() {
        for (int i = 0; i < liveCockroaches.Count; i++) {
            // This line reads .name only for an entry that has not been destroyed.
            Debug.Log("Iterating through cockroach list: " + i + ". Current Roach = '" + (liveCockroaches[i] != null ? liveCockroaches[i].name : "null"));
            // A destroyed object compares equal to null under Unity's equality, so roaches
            // destroyed elsewhere are dropped from the list.
            if (liveCockroaches[i] == null) {
                liveCockroaches.RemoveAt(i);
            }
            else {
                // Roaches that fell below MINIMUM_COCKROACH_Y are destroyed and removed from
                // tracking.
                if (liveCockroaches[i].transform.position.y < MINIMUM_COCKROACH_Y) {
                    Destroy(liveCockroaches[i]);
                    liveCockroaches.RemoveAt(i);
                }
            }
        }
        
        liveCockroaches.TrimExcess();
        // At most maxLiveCockroaches roaches are kept alive at once; past that, the spawn is
        // skipped.
        if (liveCockroaches.Count < maxLiveCockroaches) {
            var newRoach = Instantiate(cockroachPrefab,
                cockroachSpawnPositions[Random.Range(0, cockroachSpawnPositions.Length)].position, Quaternion.identity);
            // The new roach grows from 5% scale to full size over 0.45 seconds.
            TorvaBexEasing.EaseLocalScaleFrom(newRoach.transform, Vector3.one*0.05f, 0.45f, TorvaBexEasing.EaseType.EaseOutBack);
            liveCockroaches.Add(newRoach);
            Debug.Log("Spawned cockroach: " + newRoach.name + ". List is now " + liveCockroaches.Count);
        }
        else {
            Debug.Log("Tried to create new cockroach but there were too many alive");
        }
        
    }

    void EnableSpiceRack() {
        // The rack opens only once. Once the group is active, later calls do nothing, so the
        // door's -138 degree local y rotation is not added twice.
        if (!spiceRackGroup.activeSelf) {
            Debug.Log("Opening spice rack");
            spiceRackGroup.SetActive(true);
            AudioController.Play("Slide");
            float time = 1.29f;
            float rot = -138f;
            iTween.RotateAdd(spiceRackDoor.gameObject, iTween.Hash("time", time, "y", rot, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
        }
    }

    /// <summary>
    /// Timing from the start: the filler shows contents at 0.2 s and its particles stop at 0.3 s.
    /// At 0.9 s the filler tips and the main trigger fills, and at 1.4 s the spice rack opens.
    /// </summary>
    IEnumerator FillSoups() {
        filling = true;
        AudioController.Play("Wooden Toy");
        soupFillerParticles.Play();
        AudioController.Play("Water Drain");
        yield return new WaitForSeconds(0.2f);
        soupFillerTrigger.SetContents(true);
        yield return new WaitForSeconds(0.1f);
        soupFillerParticles.Stop();
        yield return new WaitForSeconds(0.6f);
        // ResetTimer before Dump gives the tip a full resetTime before SoupTrigger's Update
        // returns the filler upright.
        soupFillerTrigger.ResetTimer();
        soupFillerTrigger.Dump();
        AudioController.Play("Water Drain");
        soupTrigger.SetContents(true);
        yield return new WaitForSeconds(0.5f);
        EnableSpiceRack();
        filling = false;

    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.gray;
        Gizmos.DrawWireSphere(drawstring.transform.position, distanceBeforeStringChange);

        for (int i = 0; i < ropePoints.Length-1; i++) {
            Gizmos.DrawLine(ropePoints[i].position, ropePoints[i+1].position);
        }
    }
}
