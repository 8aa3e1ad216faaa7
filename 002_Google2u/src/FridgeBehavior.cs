/*
 * Opens a fridge door and shows its light pane when the hole is near and the flashlight is off,
 * but only after every listed transform has fallen below y = -3. Update keeps both masks ticking
 * and turns them off while the fridge is below 0.5 or disabled. Otherwise it steers the door
 * toward targetRot.
 */
using UnityEngine;

public class FridgeBehavior : MonoBehaviour
{
    public Transform door;
    public GameObject lightPane;
    public float doorSpeed = 3f;
    public float distBeforeOpen = 3f;
    public float openRot;
    public float closedRot;
    float targetRot;
    bool turnedOn = false;
    public Transform[] mustFallBeforeEnabled;

    public LightMask glowMask;
    public LightMask lightPaneMask;

    bool disabled = false;

    bool playedCue = false;

    void Start()
    {
        targetRot = closedRot;
        lightPaneMask.Set(false);
        glowMask.Set(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (DebugControls.Key(KeyCode.Alpha1))
        {
            for (int i = 0; i < mustFallBeforeEnabled.Length; i++)
            {
                mustFallBeforeEnabled[i].SetPositionY(Random.Range(-1f, -3f));
            }
        }

        // Masks are updated before the early returns, so they still update in the frames when the
        // returns below switch them off.
        lightPaneMask.Update();
        glowMask.Update();

        // on ground; don't do anything
        if (transform.position.y < 0.5f)
        {
            glowMask.Set(false);
            lightPaneMask.Set(false);
            return;
        }

        if (disabled)
        {
            glowMask.Set(false);
            lightPaneMask.Set(false);
            return;
        }
        if (turnedOn)
        {
            // turn light pane on if close to the hole
            if(RM.flashlight.turnedOn == false && Vector3.Distance(RM.holePos, transform.position) < distBeforeOpen)
            {
                lightPaneMask.Set(true);
                // The squeak plays only when the target changes, not on every frame the door stays
                // open.
                if(targetRot != openRot)
                {
                    AudioController.Play("Squeek", 0.65f);
                    targetRot = openRot;
                }
                // The cue plays once per approach and is re-armed only when the flashlight turns
                // on.
                if (!playedCue)
                {
                    AudioController.Play("Conspiracy Cue");
                    playedCue = true;
                }
            }
            else
            {
                lightPaneMask.Set(false);
                if(targetRot != closedRot)
                {
                    AudioController.Play("Squeek", 0.65f);
                    targetRot = closedRot;
                }
                if (RM.flashlight.turnedOn)
                {
                    playedCue = false;
                }
            }

            // set the glow mask to the opposite - glow is seen without the flashlight.
            glowMask.Set(!RM.flashlight.turnedOn);

            // LERP the rotation of the door
            Vector3 rot = door.localRotation.eulerAngles;
            rot.y = targetRot;
            // Moves doorSpeed * deltaTime of the remaining angle each frame; at 3 and 60 fps that
            // is about 5%.
            door.localRotation = Quaternion.Lerp(door.localRotation, Quaternion.Euler(rot), doorSpeed * Time.deltaTime);

            // ensure the glow mask is off if the fridge is on the ground
            if(transform.position.y <= 0)
            {
                glowMask.Set(false);
            }
        }
        // if not turned on, check if we should
        else
        {
            // Any listed transform at y >= -3 keeps the fridge off; an empty list enables it on
            // the first frame it is checked.
            bool falls = true;
            for (int i = 0; i < mustFallBeforeEnabled.Length; i++)
            {
                if (mustFallBeforeEnabled[i].position.y >= -3)
                {
                    falls = false;
                }
            }
            if (falls)
            {
                turnedOn = true;

                AudioController.Play("Click");

                glowMask.Set(true);

                // Calls UnHide on the first DarknessCat in the scene, only once, since turnedOn
                // never resets.
                FindObjectOfType<DarknessCat>().UnHide();
            }
        }
    }
    
    public void Disable()
    {
        disabled = true;
    }
}
