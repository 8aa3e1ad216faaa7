/*
 * Each Do adds forceDir times forceMult straight to the ball's velocity, ignoring mass. The gizmo
 * draws that vector as a red ray. Nothing limits repeat presses.
 */
using UnityEngine;

public class ButtonGolfBallLaunch : Button {
    public Vector3 forceDir;
    public float forceMult;

    public Transform ball;

    void Awake ()
    {
        
    }

    void OnDrawGizmosSelected ()
    {
        Gizmos.color = Color.red;

        Vector3 f = forceDir * forceMult;

        Gizmos.DrawRay(transform.position, f);
    }

    public override void Do()
    {
        ball.GetComponent<Rigidbody>().AddForce(forceDir * forceMult, ForceMode.VelocityChange);
    }
}
