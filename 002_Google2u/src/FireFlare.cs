/*
 * Plays a one-off flare that rises out of the hole and dies down over flareTime seconds. OnFlare
 * restarts the timer and starts the sound, the music and a priority rumble. Update then shapes the
 * flare from the height curve each frame, sends a message to whatever sits above the hole, and
 * stops the rumble when the time is up.
 */
using UnityEngine;

public class FireFlare : MonoBehaviour
{

    public Transform flare;
    public AnimationCurve flareHeightCurve;

    public float maxY = 2f;
    public float baseY = 0f;
    public float flareTime = 3f;
    private float flareTimer = 0f;
    private bool flaring = false;
    private Vector3 startScale;

    public LayerMask flareRaycastMask;

    private void Start()
    {
        startScale = flare.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        flare.gameObject.SetActive(flaring);

        if (flaring)
        {
            // The spin slows linearly to zero: with flareTime 3, at 1.5 seconds it turns 2 degrees
            // per frame.
            flare.Rotate(0f, (1 - (flareTimer / flareTime)) * 4f, 0f);

            float heightScale = flareHeightCurve.Evaluate(flareTimer / flareTime);

            Vector3 newScale = startScale;

            newScale.x = startScale.x * RM.holeScale.GetScale();
            newScale.z = newScale.x;

            newScale.y = startScale.y * heightScale;

            flare.localScale = newScale;

            Vector3 flarePos = RM.holePos;
            flarePos.y = Mathf.Lerp(baseY, maxY, heightScale);

            flare.position = flarePos;

            flareTimer += 1f * Time.deltaTime;

            if (flareTimer >= flareTime)
            {
                flaring = false;                
                RM.os1RumbleManager.RumbleStopPriority();
            }

            UpdateRaycast();
        }
    }

    public void OnFlare()
    {
        flaring = true;
        flareTimer = 0f;
        AudioController.Play("Flare");
        RM.musicManager.StartMusic();
        RM.os1RumbleManager.RumbleStartPriority(0.2f);
    }

    void UpdateRaycast()
    {
        Debug.DrawRay(RM.holePos, Vector3.up * 10f);

        RaycastHit hit;
        // The ray starts one unit below the hole and reaches 10 units up, so objects sitting at
        // hole level are hit too.
        if(Physics.Raycast(RM.holePos - Vector3.up, Vector3.up, out hit, 10f,
            (int)flareRaycastMask))
        {
            hit.collider.gameObject.SendMessage("OnFlareHit", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDrawGizmosSelected()
    {
    }

}
