/*
 * Runs a battery-powered flashlight cone over the hole, plus a helper that fades materials.
 * Flashlight counts down its charge each frame and tints lightMat from the remaining fraction.
 * When its on state changes it plays a click, and on switching off it brings the battery back
 * after a delay; collecting the battery refills the charge. LightMask is a separate serializable
 * helper that fades a material between black and white.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class LightMask
{
    public Material mat;
    public bool isLit = true;
    public float changeTime = 0.75f;
    float timer = 0f;

    public void Update()
    {
        if (isLit)
        {
            timer += 1f * Time.deltaTime;
        }
        else
        {
            timer -= 1f * Time.deltaTime;
        }

        // The timer stays in 0..changeTime, so the colour runs from black at 0 to white at
        // changeTime.
        timer = Mathf.Clamp(timer, 0f, changeTime);

        mat.color = Color.Lerp(Color.black, Color.white, timer / changeTime);
    }

    public void Set(bool s)
    {
        isLit = s;
    }

    public void SetChangeTime(float newTime)
    {
        // Keeps the same fade fraction when the duration changes: a timer of 0.375 out of 0.75
        // becomes 0.75 out of a new 1.5.
        timer = Mathf.Lerp(0f, newTime, timer / changeTime);
        changeTime = newTime;
    }
}

[SelectionBase]
public class Flashlight : MonoBehaviour {

    public Transform cone;
    public float upOffset;
    public bool turnedOn = false;
    float timeLeft = 0f;

    public Material lightMat;
    public AnimationCurve lightCurve;
    public GameObject battery;
    public Transform batteryRespawnPosition;
    public Transform batteryRespawnFinalPosition;

    public bool usesTimer = false;
    public float timePerBattery = 6f;
    public float batteryWaitTime = 2.2f;
    private bool allowBatteryRespawn = true;

    private void Start()
    {
        RM.flashlight = this;
        cone.GetComponent<Renderer>().enabled = turnedOn;
        battery.SetActive(false);
    }

    private void Update()
    {
        cone.position = RM.holePos + Vector3.up * upOffset;
        cone.localScale = Vector3.one * RM.holeScale.GetScale();

        timeLeft -= 1f * Time.deltaTime;
        timeLeft = Mathf.Max(0, timeLeft);

        if (!usesTimer)
        {
            // Without usesTimer the charge is held between 75% and 100% of timePerBattery (4.5 to
            // 6 seconds by default), so it never reaches zero and the light stays on.
            timeLeft = Mathf.Clamp(timeLeft, timePerBattery * 0.75f, timePerBattery);
        }



        if (timeLeft <= 0f)
        {
            turnedOn = false;
        }

        lightMat.color = Color.Lerp(Color.white, Color.black, 1f - lightCurve.Evaluate(timeLeft / timePerBattery));

        // The renderer state serves as the previous value of turnedOn, so the click and the
        // respawn happen once per change rather than every frame.
        if (cone.GetComponent<Renderer>().enabled != turnedOn)
        {
            AudioController.Play("Click");
            cone.GetComponent<Renderer>().enabled = turnedOn;

            if(!turnedOn && allowBatteryRespawn)
            {
                StartCoroutine(RespawnBattery(batteryWaitTime));
            }
        }


    }


    /// <summary>
    /// Also blocks the respawn that switching off would otherwise schedule.
    /// </summary>
    public void TurnOff()
    {
        turnedOn = false;
        allowBatteryRespawn = false;
    }


    public void OnCollectBattery()
    {
        turnedOn = true;
        timeLeft = timePerBattery;
    }

    public void DisableBatteryRespawning()
    {
        allowBatteryRespawn = false;
    }

    /// <summary>
    /// Same reset as RespawnBattery, but immediate and at the final position.
    /// </summary>
    public void SpawnFinalBattery()
    {
        battery.SetActive(true);
        RM.holeContents.RemoveDirectlyFromContents(battery);
        battery.GetComponent<FallState>().SetInHole(false);
        battery.tag = "battery";
        battery.GetComponent<Collider>().enabled = true;
        battery.GetComponent<Rigidbody>().velocity = Vector3.zero;
        battery.transform.rotation = UnityEngine.Random.rotation;
        battery.transform.position = batteryRespawnFinalPosition.position;
        Debug.Log("Respawning Battery Final");
    }

    System.Collections.IEnumerator RespawnBattery(float waitTime)
   {
        yield return new WaitForSeconds(waitTime);
        battery.SetActive(true);
        // Resets the battery so it can be picked up again: taken out of the hole's contents,
        // marked not in the hole, tagged, made collidable and brought to rest.
        RM.holeContents.RemoveDirectlyFromContents(battery);
        battery.GetComponent<FallState>().SetInHole(false);
        battery.tag = "battery";
        battery.GetComponent<Collider>().enabled = true;
        battery.GetComponent<Rigidbody>().velocity = Vector3.zero;
        battery.transform.rotation = UnityEngine.Random.rotation;
        battery.transform.position = batteryRespawnPosition.position;
        Debug.Log("Respawning Battery");
    }
}
