/*
 * Tips a container while it stays in a trigger tagged hole, adding its ingredient or broth to the
 * soup and playing pour effects. It springs back upright once contact has lapsed for resetTime.
 * Update advances the rotation spring and applies it each frame, while OnTriggerStay keeps
 * refreshing the timer so the tip holds during contact. SetContents shows or hides the contents
 * mesh and particles, and a limited container empties itself on its first pour.
 */
using UnityEngine;

public class SoupTrigger : MonoBehaviour {
    public SoupTriggerType type;
    public ParticleSystem particles;
    public ParticleSystem hasContentsParticles;
    public GameObject objToTip;
    Vector3 startRot;
    public Vector3 endRot;
    const float ROTATE_AMT = -120f;

    public float resetTime = 0.2f;
    float resetTimer;
    bool dumping;
    public bool hasContents = true;
    public bool limitedContents;
    public bool dontFillHole;
    public GameObject contentsMesh;
    public bool spawnCockroach = true;

    public float rotateAmount;
    public SpringVector3 rotSpring;
    public iTween.EaseType easeType = iTween.EaseType.easeOutBounce;
    public string pourLoop;
    
    
    public enum SoupTriggerType {
        salt,
        pepper,
        broth,
        bad
    }

    // Start is called before the first frame update
    void Start() {
        startRot = objToTip.transform.localRotation.eulerAngles;
        endRot = startRot;
        // endRot is recomputed here from rotateAmount around local x, replacing any inspector
        // value.
        endRot.x += rotateAmount;
        rotSpring.TargetValue = startRot;
        if (limitedContents) SetContents(false);
    }

    // Update is called once per frame
    void Update() {
        rotSpring.Update();
        // The timer runs down every frame but only matters while dumping, where going negative
        // returns the container upright.
        resetTimer -= 1 * Time.deltaTime;
        if (dumping) {
            if (resetTimer < 0) {
                Reset();
            }
        }

        

        Quaternion rot = Quaternion.Euler(rotSpring.CurrentPos);
        objToTip.transform.localRotation = rot;
    }

    private void OnTriggerStay(Collider other) {
        if (other.CompareTag("hole")) {
            ResetTimer();
            // Dump runs once per contact; later frames only refresh the timer.
            if (!dumping) {
                Dump();
            }
        }
    }

    void Reset() {
        rotSpring.TargetValue = startRot;
        dumping = false;
        if (particles != null) {
            particles.Stop();
        }
        AudioController.Stop(pourLoop);
    }

    public void ResetTimer() {
        resetTimer = resetTime;
    }

    public void Dump() {
        if (hasContents) {
            if (particles != null) {
                particles.Play();
            }
            // With dontFillHole set, a container pours visually without changing the soup.
            if (!dontFillHole) {
                if (type == SoupTriggerType.broth) {
                    Debug.Log("Broth trigger");
                    RM.soup.SetBroth(true);
                }
                else {
                    RM.soup.AddIngredient(type);    
                }
                
            }
            if (limitedContents) {
                SetContents(false);
            }
            AudioController.Play(pourLoop);
        }
        // A cockroach spawn is requested on each dump once the soup has broth, even when this
        // container is empty.
        if (spawnCockroach) {
            if (RM.soup.hasBroth) {
                FindObjectOfType<SoupKitchenManager>().SpawnCockroach();    
            }
        }
        
        dumping = true;
        rotSpring.TargetValue = endRot;
    }

    public void SetContents(bool state) {
        Debug.Log("Setting contents to " + state);
        if (contentsMesh != null) {
            contentsMesh.SetActive(true);
            // Filling grows the mesh from zero height to full over 1 second. Emptying flattens it
            // and then hides it in the completion callback. An unchanged state just sets
            // visibility.
            if (!hasContents && state) {
                TorvaBexEasing.EaseLocalScale(contentsMesh.transform, new Vector3(1f, 0, 1f), Vector3.one, 1f, TorvaBexEasing.EaseType.EaseOutExpo);
            }
            else if (hasContents && !state) {
                TorvaBexEasing.EaseLocalScale(contentsMesh.transform, Vector3.one, new Vector3(1f, 0, 1f), 1f, TorvaBexEasing.EaseType.EaseOutExpo, () => {
                    contentsMesh.SetActive(false);
                });
            }
            else {
                contentsMesh.SetActive(state);
            }
            
        }

        if (hasContentsParticles != null) {
            if (state) {
                hasContentsParticles.Play();
            }
            else {
                hasContentsParticles.Stop();
            }
        }
        
        // hasContents is updated last because the branches above compare the old state with the
        // new one.
        hasContents = state;
    }
    
}
