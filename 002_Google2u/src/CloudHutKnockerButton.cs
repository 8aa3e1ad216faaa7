/*
 * Do rings a bell by pushing its Rigidbody forward and playing a sound, then, one second later by
 * Invoke, starts the platform move if it has not run yet. The move lifts platform by 2.5 units
 * over raiseTime and lowers platformToLower by 2.5 in a third of that time. The raised flag lets
 * the move happen only once, and Complete stops the elevator sound.
 */
using UnityEngine;

public class CloudHutKnockerButton : Button
{
    public Rigidbody bell;
    public Transform platform;
    public Transform platformToLower;
    public float raiseTime;

    bool raised;

    void RaisePlatform()
    {
        if (!raised)
        {
            AudioController.Play("Elevator");
            iTween.MoveAdd(platformToLower.gameObject, iTween.Hash("y", -2.5f, "time", raiseTime / 3f, "easetype", iTween.EaseType.easeInQuad));
            iTween.MoveAdd(platform.gameObject, iTween.Hash("y", 2.5f, "time", raiseTime, "easetype", iTween.EaseType.easeInOutQuad));
            // Complete is scheduled 1.25 s before the raise ends, the same 1.25 passed to Stop;
            // e.g. raiseTime 4 calls it at 2.75 s.
            Invoke("Complete", raiseTime - 1.25f);
            raised = true;
        }
    }

    void Complete()
    {
        AudioController.Stop("Elevator", 1.25f);
    }
    
    public override void Do()
    {
        print("ringing bell");
        bell.AddForce(Vector3.forward * 80f);
        AudioController.Play("Bell Ring");
        // raised is set only when RaisePlatform runs, so rings within the one-second delay can
        // queue several invokes; the check inside RaisePlatform lets only the first one move
        // anything.
        if (!raised)
            Invoke("RaisePlatform", 1f);
    }
}
