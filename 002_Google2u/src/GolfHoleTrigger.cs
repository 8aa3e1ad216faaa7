/*
 * Raises a golf flag while the object named TriggerTop is inside this trigger and lowers it when
 * that object leaves. The flag's state also decides whether golf balls in the cup count as a win.
 * Entering sets the HoleTriggerTop's hittingSolid, stops the lowering tween and starts the raising
 * one. Exiting does the reverse. Each physics step, every golf ball inside copies the flag state
 * into its FallState.winOnCollected.
 */
using UnityEngine;

public class GolfHoleTrigger : MonoBehaviour
{
    public Transform flag;

    public float flagMaxHeight;
    float flagMinHeight;

    public float flagRaiseTime;

    bool flagActivated;

    void Start()
    {
        // Captures the flag's local height at Start, so the lowering tween returns the flag to
        // wherever it sat then.
        flagMinHeight = flag.localPosition.y; 
    }
    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "TriggerTop")
        {
            HoleTriggerTop tt = other.GetComponent<HoleTriggerTop>();
            tt.hittingSolid = true;
            // Stopping the tween named golfFlagDown first keeps the two tweens from driving the
            // flag's y at the same time.
            iTween.StopByName("golfFlagDown");
            iTween.MoveTo(flag.gameObject, iTween.Hash("y", flagMaxHeight, "time", flagRaiseTime, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true, "name", "golfFlagUp", "oncomplete", "Done", "oncompletetarget", gameObject));
            flagActivated = true;
        }
    }

    /// <summary>
    /// This runs every physics step while a ball is inside, so a ball already resting in the cup
    /// gains or loses winOnCollected as the flag goes up or down.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("golfball"))
        {
            if (flagActivated)
            {
                ConvertGolfBall(other,true);
            }
            else
            {
                ConvertGolfBall(other, false);
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.name == "TriggerTop")
        {
            HoleTriggerTop tt = other.GetComponent<HoleTriggerTop>();
            tt.hittingSolid = false;
            // The raising tween is stopped by name before lowering, which mirrors the enter case.
            iTween.StopByName("golfFlagUp");
            iTween.MoveTo(flag.gameObject, iTween.Hash("y", flagMinHeight, "time", flagRaiseTime, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true, "name", "golfFlagDown"));
            flagActivated = false;
        }
    }

    void Done()
    {
        print("done");
    }

    /// <summary>
    /// Colliders without a FallState are left untouched.
    /// </summary>
    void ConvertGolfBall(Collider golfBall, bool convertActive)
    {
        FallState fs = golfBall.GetComponent<FallState>();
        if (fs)
        {
            if (convertActive)
            {
                fs.winOnCollected = true;
            }
            else
            {
                fs.winOnCollected = false;
            }
        }
    }
}
