/*
 * Produces the gas and turnDir inputs for the Scooter component each frame from one of four
 * sources chosen by mode: either of two key sets, homing on RM.holePos, or a timed
 * obstacle-avoidance routine. Each branch writes the shared gas and turnDir fields, and Update
 * copies them to the scooter at the end. In Follow mode the fields are updated only while
 * RM.levelSettings.GetIsPlaying() is true; otherwise they keep their last values. In AI mode they
 * also carry over between the timed decisions.
 */
using UnityEngine;

[RequireComponent (typeof(Scooter))]
public class ScooterAI : MonoBehaviour
{
    public enum AIMode { AI, PlayerControlled, PlayerControlled2, Follow}
    public AIMode mode;

    Scooter scooter;

    public Vector3 centerPoint;

    int gas = 0;
    int turnDir = 0;
    float timer;
    public float checkDist = 5f;
    int desiredDir = 1;
    public float timeStep = 1f;

    // Use this for initialization
    void Start()
    {
        scooter = gameObject.GetComponent<Scooter>();
    }

    // Update is called once per frame
    void Update()
    {
        if (mode == AIMode.PlayerControlled || mode == AIMode.PlayerControlled2)
        {
            // The inputs are reset each frame, so releasing a key stops that input. When both keys
            // of a pair are held, the one checked later wins; for example, W and S together give
            // -1.
            gas = 0;
            turnDir = 0;
            if (mode == AIMode.PlayerControlled2)
            {
                if (DebugControls.KeyHeld(KeyCode.L))
                {
                    gas = 1;
                }
                if (DebugControls.KeyHeld(KeyCode.Period))
                {
                    gas = -1;
                }
                if (DebugControls.KeyHeld(KeyCode.Comma))
                {
                    turnDir = -1;
                }
                if (DebugControls.KeyHeld(KeyCode.Slash))
                {
                    turnDir = 1;
                }
            }
            else
            {
                if (DebugControls.KeyHeld(KeyCode.W))
                {
                    gas = 1;
                }
                if (DebugControls.KeyHeld(KeyCode.S))
                {
                    gas = -1;
                }
                if (DebugControls.KeyHeld(KeyCode.A))
                {
                    turnDir = -1;
                }
                if (DebugControls.KeyHeld(KeyCode.D))
                {
                    turnDir = 1;
                }
            }
        }
        else if (mode == AIMode.Follow)
        {
            if (RM.levelSettings.GetIsPlaying()) UpdateFollow();
        }
        else
        {
            UpdateAI();
        }

        scooter.gas = gas;
        scooter.turnDir = turnDir;
    }

    void UpdateFollow()
    {
        gas = 0;
        turnDir = 0;

        Vector3 checkingPos = RM.holePos;
        // Raising the hole to the scooter's own height makes the distance check horizontal only.
        checkingPos.y = transform.position.y;

        float DistToHole = Vector3.Distance(checkingPos, transform.position);

        // Beyond checkDist, gas and turnDir stay 0, so the scooter idles until the hole comes
        // near.
        if (DistToHole < checkDist)
        {
            Vector3 carToPointer = checkingPos - transform.position;
            Vector3 forwardVector = transform.TransformDirection(Vector3.forward);
            float angleToPointer = Vector3.Angle(forwardVector, carToPointer);

            Vector3 checkPosition = transform.InverseTransformPoint(RM.holePos);
            // Vector3.Angle is unsigned (0 to 180), so this clamp yields 0 to 45; a hole 90
            // degrees off gives 45.
            scooter.turningAngle = Mathf.Clamp(angleToPointer, -45f, 45f);

            // A local z above -2 means the hole is ahead or less than 2 units behind: drive
            // forward and steer toward its side, where positive local x gives 1. If the hole is
            // farther behind, reverse without steering.
            if (checkPosition.z > -2)
            {
                gas = 1;
                if (checkPosition.x > 0)
                {
                    turnDir = 1;
                }
                else
                {
                    turnDir = -1;
                }
            }
            else
            {
                gas = -1;
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(centerPoint, .1f);
    }

    void UpdateAI()
    {
        // A decision is made only once per timeStep; between decisions the previous gas and
        // turnDir stay in effect.
        timer -= 1f * Time.deltaTime;
        if (timer > 0)
        {
            return;
        }
        timer = timeStep;

        // The diagonal probes point about 37 degrees left and right of forward (0.75 sideways for
        // each 1 forward).
        Vector3 leftDir = transform.TransformDirection(new Vector3(-0.75f, 0f, 1f));
        Vector3 rightDir = transform.TransformDirection(new Vector3(0.75f, 0f, 1f));

        turnDir = 0;
        // Look-ahead scales with acceleration but never drops below 70% of checkDist; for example,
        // checkDist 5 with GetAcc 0.2 gives 3.5.
        float realCheckDist = checkDist * Mathf.Max(scooter.GetAcc(), 0.7f);

        RaycastHit hit;

        if (Physics.Raycast(transform.position, transform.forward, out hit, realCheckDist))
        {
            // An obstacle closer than a third of checkDist (about 1.67 for 5) makes the scooter
            // back up; turnDir stays 0 from the reset above.
            if (Physics.Raycast(transform.position, transform.forward, out hit, checkDist / 3f))
            {
                gas = -1;
            }
            else
            {
                gas = 1;
                // The turn starts on the preferred side, and the diagonal probes can override it:
                // a blocked left probe gives 1 and a blocked right probe gives -1. The probe on
                // the preferred side is tested first, so when both are blocked the turn goes away
                // from the preferred side.
                turnDir = desiredDir;
                if (turnDir < 0)
                {
                    bool checkLeft = Physics.Raycast(transform.position, leftDir, out hit, realCheckDist);
                    bool checkRight = Physics.Raycast(transform.position, rightDir, out hit, realCheckDist);
                    if (checkLeft)
                    {
                        turnDir = 1;
                    }
                    else if (checkRight)
                    {
                        turnDir = -1;
                    }
                }
                else
                {
                    bool checkRight = Physics.Raycast(transform.position, rightDir, out hit, realCheckDist);
                    bool checkLeft = Physics.Raycast(transform.position, leftDir, out hit, realCheckDist);
                    if (checkRight)
                    {
                        turnDir = -1;
                    }
                    else if (checkLeft)
                    {
                        turnDir = 1;
                    }
                }
            }
        }
        else
        {
            gas = 1;
            desiredDir = Utils.GetRandomSignInt();
            // On open road, the preferred side for the next obstacle is set by whether centerPoint
            // lies ahead (dot above 0 gives -1) or not (gives 1).
            float dotToCenter = Vector3.Dot(transform.forward, centerPoint - transform.position);
            if (dotToCenter > 0)
            {
                desiredDir = -1;
            }
            else
            {
                desiredDir = 1;
            }
        }

        //DEBUG LINES STUFF
        Debug.DrawRay(transform.position, leftDir * realCheckDist, Color.blue);
        // Blue lines are the diagonal probes, green is the full look-ahead, and red is the
        // distance at which the scooter reverses.
        Debug.DrawRay(transform.position, rightDir * realCheckDist, Color.blue);
        Debug.DrawRay(transform.position, transform.forward * realCheckDist, Color.green);
        Debug.DrawRay(transform.position, transform.forward * checkDist / 3, Color.red);

    }
}
