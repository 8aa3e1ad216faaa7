/*
 * Runs a gift shop whose door, match arm and fireworks react to the hole's distance. Each frame
 * UpdateDoor sets the shared open flag: it is true when the hole is within closedRadius, which
 * sends the door to doorClosedRot and raises the match arm, and false otherwise. While open is
 * false and the camera index is below stopSpawningOnCameraIndex, a new firework launches once the
 * last one is gone. OnCollect waits until RM.holeContents.GetFire() is true, shakes the camera for
 * six seconds, then calls OnWin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Giftshop : MonoBehaviour
{
    float doorClosedRot;
    float doorOpenRot = 90f;
    float doorGoalRot;
    public Transform door;
    public GameObject firework;
    public float closedRadius = 3f;
    public float fireworkSpawnForce = 2f;
    bool open = true;
    public Transform lastFirework;
    float nextFireworkTimer = 0;
    float nextFireworkTime = 1; // new one every x seconds if conditions aren't broken
    public Transform fireworkSpawnPoint;
    public ParticleSystem fireParticles;
    public GameObject matchArm;
    public float matchArmRotation = -90f;
    Vector3 targetMatchRot;
    const float BIGFIREWORKS_DELAY = 6f;

    public int stopSpawningOnCameraIndex = 3;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (DebugControls.Key(KeyCode.F))
        {
            CreateFirework();
        }

        UpdateDoor();

        // if we want to play a firework, we don't have a last firework, or the last firework is no longer visible, make a new one.
        if (!open && RM.cameraManager.GetIndex() < stopSpawningOnCameraIndex)
        {
            // Destroyed fireworks compare equal to null, so either removal or falling below -5
            // frees the slot; the timer then spaces launches one second apart.
            if (lastFirework == null || lastFirework.position.y < -5f)
            {
                nextFireworkTimer += 1 * Time.deltaTime;
                if(nextFireworkTimer >= nextFireworkTime)
                {
                    nextFireworkTimer = 0;
                    CreateFirework();
                }
            }
        }
        UpdateMatch(open);
    }

    void UpdateDoor()
    {
        if (Vector3.Distance(RM.holePos, transform.position) < closedRadius)
        {
            // doorClosedRot keeps its default of 0.
            doorGoalRot = doorClosedRot;
            open = true;
        }
        else
        {
            doorGoalRot = doorOpenRot;
            open = false;
        }

        // LERP the rotation of the door
        Vector3 rot = door.localRotation.eulerAngles;
        rot.x = doorGoalRot;
        // Slerps 12 * deltaTime of the way each frame, about 20% at 60 fps.
        door.localRotation = Quaternion.Slerp(door.localRotation, Quaternion.Euler(rot), 12 * Time.deltaTime);
    }

    void UpdateMatch(bool state)
    {
        if (state)
        {
            targetMatchRot = new Vector3(0, 0, matchArmRotation);
        }
        else
        {
            targetMatchRot = Vector3.zero;
        }
        // localRotation.z is a quaternion component, not degrees; -0.35 to -0.4 covers about -41
        // to -47 degrees about z, and the squeak plays on every frame the arm is in that band.
        if(matchArm.transform.localRotation.z < -0.35f)
        {
            if(matchArm.transform.localRotation.z > -0.4f)
            {
                AudioController.Play("Squeek");
            }
        }
        matchArm.transform.localRotation = Quaternion.Slerp(matchArm.transform.localRotation, Quaternion.Euler(targetMatchRot), 4 * Time.deltaTime);
    }

    IEnumerator PlayMatch()
    {
        fireParticles.Play();
        yield return new WaitForSeconds(0.8f);
        AudioController.Play("Match");
        iTween.RotateTo(matchArm, iTween.Hash("z", matchArmRotation, "time", 1f, "easetype", iTween.EaseType.easeOutBounce));

        yield return new WaitForSeconds(1.4f);
        iTween.RotateTo(matchArm, iTween.Hash("z", 0f, "time", 1f, "easetype", iTween.EaseType.easeOutQuart));
        yield return new WaitForSeconds(1.01f);
        fireParticles.Stop();
    }

    void CreateFirework()
    {
        AudioController.Play("Pop");
        Debug.Log("Creating firework");
        // Spawns with the template's own rotation and a velocity change along the spawn point's
        // up, independent of mass.
        GameObject obj = Instantiate(firework, fireworkSpawnPoint.position, firework.transform.rotation);
        obj.GetComponent<Rigidbody>().AddForce(fireworkSpawnPoint.up * fireworkSpawnForce, ForceMode.VelocityChange);
        lastFirework = obj.transform;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, closedRadius);
        Gizmos.DrawRay(fireworkSpawnPoint.position, fireworkSpawnPoint.up * fireworkSpawnForce);
    }

    public void OnCollect()
    {
        StartCoroutine(BigFireworksRoutine());
    }

    IEnumerator BigFireworksRoutine()
    {
        while (!RM.holeContents.GetFire())
        {
            yield return 0;
        }

        AudioController.Play("sfx_earthquake_loop");
        RM.cameraManager.ShakeSequenceStart(10, 0.1f, 6);
        // The timer advances after each yield, so the loop runs until it passes 6 s.
        float timer = 0;
        while(timer <= BIGFIREWORKS_DELAY)
        {
            yield return 0;
            timer += 1 * Time.deltaTime;
        }
        RM.cameraManager.ShakeSequenceEnd(0.25f);

        AudioController.Stop("sfx_earthquake_loop");
        // Stopping the SFX category silences any remaining effects before the win.
        AudioController.StopCategory("SFX");
        RM.game.OnWin();
    }
}
