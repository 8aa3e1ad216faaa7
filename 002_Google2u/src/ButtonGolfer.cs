/*
 * Each Do gives the striker an instant, mass-independent velocity change of force along the
 * striker's own forward axis.
 */
using UnityEngine;

public class ButtonGolfer : Button {
    
    public Transform striker;
    public float force;

    void Awake ()
    {

    }

    void OnDrawGizmosSelected ()
    {

    }

    public override void Do()
    {
        striker.GetComponent<Rigidbody>().AddForce(striker.forward * force, ForceMode.VelocityChange);
    }
}
