/*
 * Drives a window's blinds. Each frame, the drawstring's disabled travel grows with the hole's
 * scale. Once the scale passes holeSizeBeforeRelease, the blinds unlock, the cat is revealed and
 * the drawstring becomes usable. Pulling it opens the blinds once: the fridge is disabled, the
 * light shaft turns on and the flashlight is switched off, its battery respawning stops and a
 * final battery spawns.
 */
using UnityEngine;

public class DrawBlinds : MonoBehaviour
{
    public Drawstring drawstring;
    private bool isOpen;
    public LightMask lightShaftMask;
    public GameObject[] lightShaft;

    public LightMask blindsHintMask;
    public Transform blindsHintTransform;
    public float hintDist = 2f;

    public bool unlocked;
    public float holeSizeBeforeRelease = 1.1f;
    // Start is called before the first frame update
    void Start()
    {
        lightShaftMask.Set(false);
        drawstring.SetState(DrawstringState.Disabled);
        foreach (GameObject g in lightShaft)
        {
            g.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (DebugControls.Key(KeyCode.Alpha2) && !isOpen)
        {
            isOpen = true;
            lightShaftMask.Set(true);
            drawstring.SetState(DrawstringState.Disabled);
        }

        // For example, with holeStartScale 1 and holeSizeBeforeRelease 1.1, a scale of 1.55 gives
        // t = 0.5 and a max Y of 1.15. Mathf.Lerp clamps t to the range 0 to 1.
        drawstring.SetDisabledMaxY(Mathf.Lerp(0f, 2.3f, (RM.holeScale.GetScale() - RM.levelSettings.holeStartScale) / holeSizeBeforeRelease));

        if (!unlocked)
        {
            // The unlock compares the raw scale, not the scale minus holeStartScale, with
            // holeSizeBeforeRelease.
            if (RM.holeScale.GetScale() > holeSizeBeforeRelease)
            {
                unlocked = true;
                drawstring.handle.GetComponent<Rigidbody>().AddForce(Vector3.right * 1f, ForceMode.VelocityChange);
                FindObjectOfType<DarknessCat>().Reveal();
            }
        }

        blindsHintMask.Update();

        if (Vector3.Distance(RM.holePos, blindsHintTransform.position) < hintDist) {
            blindsHintMask.Set(true);
        }
        else {
            blindsHintMask.Set(false);
        }
        
        // The drawstring leaves Disabled only after unlocking and before opening; opening sets it
        // back to Disabled.
        if (!isOpen && drawstring.GetState() == DrawstringState.Disabled && unlocked)
        {
            drawstring.SetState(DrawstringState.Idle);
        }


        if (!isOpen && drawstring.IsPulled())
        {
            //No further interruptions pls
            FindObjectOfType<FridgeBehavior>().Disable();

            //Blind opening
            isOpen = true;
            lightShaftMask.Set(true);
            drawstring.SetState(DrawstringState.Disabled);
            FindObjectOfType<Flashlight>().turnedOn = false;
            FindObjectOfType<Flashlight>().DisableBatteryRespawning();
            FindObjectOfType<Flashlight>().SpawnFinalBattery();
            AudioController.Play("Tick");
            AudioController.Play("Blinds Open");
        }
        // The light shaft mask updates after any Set made earlier this frame.
        lightShaftMask.Update();
    }
    public void SetLock(bool locked) {

    }

    public bool GetOpen() {
        return isOpen;
    }

    public void TurnOffLight() {
        lightShaftMask.Set(false);
    }

}
