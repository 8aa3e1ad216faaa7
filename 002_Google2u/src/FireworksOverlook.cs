/*
 * Breaks a seagull overlook apart over three hits. Setup runs 0.1 s after Start: it parents the
 * props to the platform, makes them kinematic and hides the fake shadows of the props and both
 * chunks. The first two OnHit calls break chunk1, then chunk2, each with a platform shake and the
 * "OnHit" trigger. The third breaks the platform itself, releases the props and the corn, switches
 * cameras and fires "OnFall". Later hits do nothing.
 */
using UnityEngine;

public class FireworksOverlook : MonoBehaviour
{
    public GameObject platform;
    public GameObject chunk1;
    public GameObject chunk2;
    public GameObject[] overlookProps;
    public Animator seagAnim;
    public GameObject fakeShadow;
    
    private int hitTimes = 0;

    public GameObject eatingCorn;
    // Corn on cob in seaguls nest parents themselves while they're resting on the nest.
    // therefore, when nest does NOT exist, we need to un-parent them

    void Start()
    {
        // short delay to give chance for fallstates to initialise:
        Invoke("Setup", .1f);
    }
    
    void Setup()
    {
        SetProps(true);
        FallState fs = chunk1.GetComponent<FallState>();
        
        if (fs.hasShadow && fs.GetFakeShadow() != null)
        {
            fs.GetFakeShadow().SetShadow(false);
        }

        fs = chunk2.GetComponent<FallState>();
        
        if (fs.hasShadow && fs.GetFakeShadow() != null)
        {
            fs.GetFakeShadow().SetShadow(false);
        }
    }
    
    public void OnHit()
    {
        // hitTimes goes 0, 1, 2 for the three breaks. After the third it is 3, the check fails and
        // it stops growing.
        if (hitTimes <= 2)
        {
            switch (hitTimes)
            {
                case 0:
                    Debug.Log("first chunk hit");
                    BreakChunk(chunk1, Vector3.forward * 2f);

                    ShakePlatform();

                    seagAnim.SetTrigger("OnHit");
                    break;
                case 1:
                    BreakChunk(chunk2, Vector3.forward * -2f);
                    ShakePlatform();

                    seagAnim.SetTrigger("OnHit");
                    break;
                case 2:
                    BreakChunk(platform, Vector3.right * -2f);
                    // The platform gets an extra spin on top of the random torque from BreakChunk.
                    platform.GetComponent<Rigidbody>().AddTorque(Vector3.forward * -5f + Vector3.right * 3f, ForceMode.VelocityChange);
                    RM.cameraManager.NextCamera();
                    SetProps(false);

                    seagAnim.SetTrigger("OnFall");
                    break;
            }

            hitTimes++;
        }
    }

    void ShakePlatform() {
        iTween.ShakePosition(platform, iTween.Hash(
            "y", .4f,
            "time", .75f));
    }

    void SetProps(bool parented)
    {
        if (parented)
        {
            foreach (var system in overlookProps)
            {
                // While parented and kinematic, each prop moves with the platform, including
                // during its shake.
                system.GetComponent<Rigidbody>().isKinematic = true;
                system.transform.parent = platform.transform;
                FallState fs = system.GetComponent<FallState>();
            
                if (fs.hasShadow && fs.GetFakeShadow() != null)
                {
                    fs.GetFakeShadow().SetShadow(false);
                }
            }

            // The shared fakeShadow shows only while the platform is intact.
            fakeShadow.SetActive(true);
            
            // The corn's parent is not set here; only the release branch touches it, clearing it.
            eatingCorn.GetComponent<Rigidbody>().isKinematic = true;
            eatingCorn.GetComponent<FallState>().GetFakeShadow().SetShadow(false);
        }
        else
        {
            foreach (var system in overlookProps)
            {
                system.GetComponent<Rigidbody>().isKinematic = false;
                system.transform.parent = null;
                FallState fs = system.GetComponent<FallState>();
            
                if (fs.hasShadow && fs.GetFakeShadow() != null)
                {
                    fs.GetFakeShadow().SetShadow(true);
                }
            }
            
            fakeShadow.SetActive(false);
            
            eatingCorn.GetComponent<Rigidbody>().isKinematic = false;
            eatingCorn.GetComponent<FallState>().GetFakeShadow().SetShadow(true);
            eatingCorn.transform.parent = null;
        }
        
    }

    void BreakChunk(GameObject g, Vector3 extraForce)
    {
        FallState fallState = g.GetComponent<FallState>();
        // A piece's own shadow is switched on as it breaks free, undoing what Setup hid.
        if (fallState.hasShadow && fallState.GetFakeShadow() != null)
        {
            fallState.GetFakeShadow().SetShadow(true);
        }
        
        
        g.GetComponent<Rigidbody>().isKinematic = false;
        // Each piece gets an upward velocity change of 7 plus the caller's push, so chunk1 leaves
        // with (0, 7, 2) before the small random force and torque.
        g.GetComponent<Rigidbody>().AddForce(Vector3.up * 7f, ForceMode.VelocityChange);
        g.GetComponent<Rigidbody>().AddForce(extraForce, ForceMode.VelocityChange);
        g.GetComponent<Rigidbody>().AddForce(Random.onUnitSphere * 4f);
        g.GetComponent<Rigidbody>().AddRelativeTorque(Random.onUnitSphere * 3f);
    }
}
