/*
 * Animates a cloud that hovers over the hole, grows in and shrinks out, and shakes with rain and
 * lightning when struck. Awake registers it on RM, stores the starting height and the child's
 * scale, and shrinks the child to zero, so ScaleUpCloud must run before anything shows. While
 * scaling, Update sets size and height from scalingTimer; once visible, the cloud bobs on a sine
 * wave around the starting height while following the hole's X and Z. Strike boosts the bob and
 * sets raining, which lasts until the amplitude eases back to its resting value.
 */
using UnityEngine;

public class CloudMovement : MonoBehaviour {

    public float amplitudeY = 5f;
    public float omegaY = 5f;
    private float index;
    private float originalY;
    public bool hidden = true;
    private Transform cloudTransform;

    private bool scaling = false;
    private int scalingDirection = 1;
    private float scalingTime = 0.45f;
    private float scalingTimer = 0f;
    private Vector3 originalCloudScale;

    public ParticleSystem waterParticles;
    public Transform lightning;
    private bool raining = false;

    /// <summary>
    /// Live wave values, equal to the inspector values at rest and raised by Strike.
    /// </summary>
    private float currentOmega = 0f;
    private float currentAmplitude = 0f;
    private float shakeOmega = 70f;
    private float shakeAmplitude = 0.5f;

    public WaterBlast waterBlast;

    private void Awake()
    {
        RM.cloudMovement = this;
        cloudTransform = transform.GetChild(0);
        originalY = transform.position.y;
        originalCloudScale = cloudTransform.localScale;
        cloudTransform.localScale = new Vector3(0, 0, 0);

        currentOmega = omegaY;
        currentAmplitude = amplitudeY;

        lightning.gameObject.SetActive(false);
    }


    // Update is called once per frame
    void Update () {
        if (!scaling)
        {
            if (!hidden)
            {
                // index only advances while the cloud is visible, so the bob resumes from the
                // phase where it stopped.
                index += Time.deltaTime;
                float newY = (currentAmplitude * Mathf.Sin(currentOmega * index));
                Vector3 newPos = RM.holePos;
                newPos.y = originalY + newY;
                transform.position = newPos;

                // After a strike, omega is set to the shake value and amplitude is raised by the
                // shake amount, and both are eased back toward the inspector values.
                if(currentOmega > omegaY)
                {
                    currentOmega -= 100f * Time.deltaTime;
                }

                if(currentAmplitude > amplitudeY)
                {
                    currentAmplitude -= 1f * Time.deltaTime;
                }
                else
                {
                    // Raining ends as soon as the extra amplitude is used up; with the default 0.5
                    // extra draining at 1 per second, this takes about half a second.
                    raining = false;
                }

                if(raining)
                {
                    lightning.gameObject.SetActive(true);
                    Quaternion rot = lightning.localRotation;
                    rot.y = UnityEngine.Random.rotation.y;
                    rot.w = UnityEngine.Random.rotation.w;
                    lightning.localRotation = rot;

                    Renderer[] lightningRenderers = lightning.GetComponentsInChildren<Renderer>();

                    foreach(Renderer ren in lightningRenderers)
                    {
                        // Random.Range with int bounds returns 0 or 1 here, so each lightning
                        // piece shows with even odds every frame, which makes it flicker.
                        if (UnityEngine.Random.Range(0, 2) > 0)
                        {
                            ren.enabled = false;
                        }
                        else
                        {
                            ren.enabled = true;
                        }
                    }
                }
                else
                {
                    Renderer[] lightningRenderers = lightning.GetComponentsInChildren<Renderer>();

                    foreach (Renderer ren in lightningRenderers)
                    {
                        ren.enabled = false;
                    }
                }
            }
            else
            {

            }
        }
        else
        {
            // Scale and height are both proportional to scalingTimer / scalingTime: at 0.225 of
            // 0.45 the cloud is half size at half its resting height.
            scalingTimer += 1f * Time.deltaTime * scalingDirection;
            scalingTimer = Mathf.Clamp(scalingTimer, 0, 1f);
            cloudTransform.localScale = originalCloudScale * (scalingTimer / scalingTime);
            Vector3 newPos = RM.holePos;
            newPos.y = originalY * (scalingTimer / scalingTime);
            transform.position = newPos;

            // Growing stops on the first frame the timer passes scalingTime, and the timer is then
            // snapped back to scalingTime so that shrinking starts from full size.
            if (scalingTimer > scalingTime)
            {
                scaling = false;
                scalingTimer = scalingTime;
                hidden = false;
            }
            else if(scalingTimer <= 0 && scalingDirection < 0)
            {
                scaling = false;
                hidden = true;
                scalingTimer = 0;
            }
        }
	}

    public void ScaleUpCloud()
    {
        scalingDirection = 1;
        scaling = true;
    }

    public void ScaleDownCloud()
    {
        scalingDirection = -1;
        scaling = true;
    }

    public void Strike()
    {
        waterParticles.Play();
        currentOmega = shakeOmega;
        currentAmplitude = amplitudeY + shakeAmplitude;
        waterBlast.SetBlast(true, 1f);
        raining = true;
        AudioController.Play("Thunder");
        AudioController.Play("Water Blast");
    }
}
