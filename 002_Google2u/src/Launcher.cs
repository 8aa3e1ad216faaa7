/*
 * Launches Rigidbody objects from a launch point with a velocity change, either along the point's
 * forward axis or along a computed path to a landing spot. Each launch activates the object, turns
 * off kinematic, teleports it to the point and applies the impulse, then plays an optional named
 * sound and particle effect. LaunchSequence does this for an array over time, picking at random
 * among the main and extra points, and calls onComplete at the end. LaunchSequenceWithDuplicates
 * clones one object and hands the clones to that coroutine. A forceMax or airtimeMax of zero or
 * less means the base value is used with no randomness.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Launcher : MonoBehaviour
{
    public Transform launchPoint;
    public Transform[] additionalLaunchPoints;
    public ParticleSystem particles;
    
    public string soundEffect;
    public ReusableSound reusableSound;
    
    public void Launch(GameObject obj, float force, float forceMax = -1.0f)
    {
        obj.SetActive(true);
        
        obj.GetComponent<Rigidbody>().isKinematic = false;
        
        obj.transform.position = launchPoint.position;
        
        Vector3 launchForce = launchPoint.forward;
        
        // For example, force 2 and forceMax 4 give a speed between 2 and 4, while the default -1
        // gives exactly 2. VelocityChange ignores mass.
        if (forceMax > 0.0f)
        {
            launchForce *= UnityEngine.Random.Range(force, forceMax);
        }
        else
        {
            launchForce *= force;
        }

        obj.GetComponent<Rigidbody>().AddForce(launchForce, ForceMode.VelocityChange);

        // An empty name skips sound; a null one would throw here, since Equals is called on it.
        if (!soundEffect.Equals(String.Empty))
        {
            // The assigned ReusableSound is preferred; otherwise the global AudioController plays
            // the clip.
            if (reusableSound)
            {
                reusableSound.PlaySound(soundEffect);
            }
            else
            {
                AudioController.Play(soundEffect);
            }
        }
        
        if (particles)
        {
            particles.Play();
        }
    }

    public IEnumerator LaunchSequence(GameObject[] obj, Vector2 timeBetweenShots, float force,
        float forceMax = -1.0f, Action onComplete = null)
    {
        for (int i = 0; i < obj.Length; i++)
        {
            obj[i].SetActive(true);

            obj[i].GetComponent<Rigidbody>().isKinematic = false;

            Transform currentLaunchPoint = launchPoint;

            if (additionalLaunchPoints.Length > 0)
            {
                // The integer Random.Range excludes its max, so this gives 0 to Length. With 2
                // extra points, values 0, 1 and 2 each come up a third of the time, and 2 selects
                // the main point.
                int currentLocation = UnityEngine.Random.Range(0, additionalLaunchPoints.Length + 1);
                if (currentLocation < additionalLaunchPoints.Length)
                {
                    currentLaunchPoint = additionalLaunchPoints[currentLocation];
                }
                else
                {
                    currentLaunchPoint = launchPoint;
                }
            }
            
            obj[i].transform.position = currentLaunchPoint.position;
            
            Vector3 launchForce = currentLaunchPoint.forward;
        
            if (forceMax > 0.0f)
            {
                launchForce *= UnityEngine.Random.Range(force, forceMax);
            }
            else
            {
                launchForce *= force;
            }
            
            obj[i].GetComponent<Rigidbody>().AddForce(launchForce, ForceMode.VelocityChange);

            if (!soundEffect.Equals(String.Empty))
            {
                if (reusableSound)
                {
                    reusableSound.PlaySound(soundEffect);
                }
                else
                {
                    AudioController.Play(soundEffect);
                }
            }

            if (particles)
            {
                particles.Play();
            }

            // A random wait follows every shot, including the last, so onComplete runs one
            // interval after the final launch.
            yield return new WaitForSeconds(UnityEngine.Random.Range(timeBetweenShots.x, timeBetweenShots.y));
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    public void LaunchSequenceWithDuplicates(GameObject obj, int numDuplicates, Vector2 timeBetweenShots, float force,
        float forceMax = -1.0f, Action onComplete = null)
    {
        // With numDuplicates 0 the array is empty, and the coroutine calls onComplete without
        // launching anything.
        GameObject[] duplicateObjects = new GameObject[numDuplicates];
        for (int i = 0; i < duplicateObjects.Length; i++)
        {
            // Clones share the source's parent and world pose, and stay inactive until
            // LaunchSequence reaches them.
            duplicateObjects[i] = Instantiate(obj, obj.transform.parent, true);
            duplicateObjects[i].SetActive(false);
        }
        
        StartCoroutine(LaunchSequence(duplicateObjects, timeBetweenShots, force, forceMax, onComplete));
    }
    
    public void LaunchToPosition(GameObject obj, Vector3 landingPosition, float airtime, float airtimeMax = -1.0f)
    {
        obj.SetActive(true);
        
        obj.GetComponent<Rigidbody>().isKinematic = false;
        
        // Positioned first, so the velocity below is computed from the launch point.
        obj.transform.position = launchPoint.position;

        float currentAirtime = airtime;

        if (airtimeMax > 0.0f)
        {
            currentAirtime = UnityEngine.Random.Range(airtime, airtimeMax);
        }
        
        Vector3 launchForce = Utils.CalculateForceToPosition(obj.transform.position, landingPosition, currentAirtime);

        obj.GetComponent<Rigidbody>().AddForce(launchForce, ForceMode.VelocityChange);
        
        // Unlike the other launches, this always goes through AudioController, even when
        // reusableSound is set.
        if (!soundEffect.Equals(String.Empty))
        {
            AudioController.Play(soundEffect);
        }
        
        if (particles)
        {
            particles.Play();
        }
    }

    void OnDrawGizmos()
    {
        if (launchPoint)
        {
            Gizmos.color = Color.grey;
            Gizmos.DrawWireSphere(launchPoint.position, 0.1f);
            Gizmos.color = Color.green;
            Gizmos.DrawRay(launchPoint.position, launchPoint.forward);
        }
        if (additionalLaunchPoints != null && additionalLaunchPoints.Length > 0)
        {
            for (int i = 0; i < additionalLaunchPoints.Length; i++)
            {
                if (additionalLaunchPoints[i] != null)
                {
                    Gizmos.color = Color.grey;
                    Gizmos.DrawWireSphere(additionalLaunchPoints[i].position, 0.1f);
                    Gizmos.color = Color.green;
                    Gizmos.DrawRay(additionalLaunchPoints[i].position, additionalLaunchPoints[i].forward);
                }
            }
        }
    }
}
