/*
 * While debug key B is held, emits smell particles and a wind zone from the hole, shrinks the
 * hole, and each frame casts a ray up to 50 units to call OnSmell on any SmellTrigger it hits. The
 * smell lasts smellDuration seconds per press; releasing the key resets the timer and undoes the
 * shrink.
 */
using UnityEngine;

public class SmellManager : MonoBehaviour
{
    public float smellDuration = 2;
    public ParticleSystem particles;
    public GameObject windZone;
    Vector3 origin;

    public LayerMask raycastMask;

    float smellTimer;

    bool isSmelling;

    void Start ()
    {
        particles.Stop();
        windZone.SetActive(false);
    }
    void Update ()
    {
        origin = RM.holePos;
        if(DebugControls.KeyHeld(KeyCode.B))
        {
            Smell();
        }
        else
        {
            if(isSmelling)
            {
                windZone.SetActive(false);
                particles.Stop();
                RM.holeScale.ChangeScale(HoleScale.ScaleAction.unshrink);
                isSmelling = false;

                AudioController.Stop("Smell");

            }
            // The timer refills on every frame the key is up, so each new press gets the full
            // duration.
            smellTimer = smellDuration;
        }

        particles.transform.position = origin + (Vector3.up * 3);
    }

    void Smell()
    {
        if(smellTimer > 0)
        {
            if(!isSmelling)
            {
                particles.Play();

                AudioController.Play("Smell");

                windZone.SetActive(true);
                RM.holeScale.ChangeScale(HoleScale.ScaleAction.shrink);
            }
            smellTimer -= 1 * Time.deltaTime;
 
            RaycastHit hit;
            SmellTrigger smellTrigger = null;

            Debug.DrawRay(origin, (Vector3.up) * 50);
            if (Physics.Raycast(origin, Vector3.up, out hit, 50, raycastMask))
            {
                smellTrigger = hit.collider.GetComponent<SmellTrigger>();
            }

            if(smellTrigger != null)
            {
                AudioController.Play("Pop");
                smellTrigger.OnSmell();
            }
            

            isSmelling = true;
        }
        else
        {
            windZone.SetActive(false);
            particles.Stop();

            AudioController.Stop("Smell");
        }
    }
}
