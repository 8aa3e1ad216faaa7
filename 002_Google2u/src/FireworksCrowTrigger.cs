using System.Collections;
using UnityEngine;

/// <summary>
/// Crows on a ledge: a firework makes them cry, and a direct hit knocks them all off once and moves
/// the camera on.
/// </summary>
public class FireworksCrowTrigger : MonoBehaviour
{
    public GameObject[] crows;
    private bool wasHit;
    public Transform wanderGoal;
    private const float DELAY_BEFORE_CROWS_CRY = 0.1f;
    // we refactored these crow sounds to be delayed from the explosion, but we cannot delay this bit with a coroutine, as it seems to 
    // trip up the culling group on the crows bounce radius meaning the crows will never land! as culled objects do not run coroutines.


    public void OnHit()
    {
        // Runs once; the flag and the disabled collider both stop repeat hits.
        if (!wasHit)
        {
            //disable animation. fall
            for (int i = 0; i < crows.Length; i++)
            {
                crows[i].GetComponent<Animation>().Stop("BirdKick");
                crows[i].GetComponent<BunnyAnimator>().Setup();
                crows[i].GetComponent<Rigidbody>().isKinematic = false;
                // Upward kick of 2 to 4 plus a backward push of 2, so crows scatter away from
                // where they face.
                crows[i].GetComponent<Rigidbody>().AddForce(Vector3.up * (2f + Random.Range(0, 2f)), ForceMode.VelocityChange);
                crows[i].GetComponent<Rigidbody>().AddForce((crows[i].transform.forward) * (-2f), ForceMode.VelocityChange);
                crows[i].GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * 5f);
                crows[i].GetComponent<FallState>().UnPin();
            }
            
            AudioController.Play("Crow");
            
            RM.cameraManager.NextCamera();
            wasHit = true;

            GetComponent<Collider>().enabled = false;
        }
    }

    public void OnFireworkExplode()
    {
        Debug.Log("Crows heard firework");
        // A hit already sent the crows falling, so the firework cry is skipped.
        if (!wasHit)
        {
            StartCoroutine(PlayCrows());
        }
    }
    
    IEnumerator PlayCrows()
    {
        yield return new WaitForSeconds(DELAY_BEFORE_CROWS_CRY);
        foreach (GameObject t in crows)
        {
            t.GetComponent<Animation>().Stop("BirdKick");
            t.GetComponent<Animation>().Play("BirdKick");
            AudioController.Play("Crow");
            // Gap of 0.1 to 0.3 s between crows so their cries do not overlap.
            yield return new WaitForSeconds(Random.Range(DELAY_BEFORE_CROWS_CRY, 0.3f));
            
        }
    }
    
}
