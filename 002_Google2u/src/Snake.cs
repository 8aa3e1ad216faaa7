/*
 * Drives a jointed snake through three modes by setting each ConfigurableJoint's target angular
 * velocity in FixedUpdate. Coiled rattles the tail and builds toward an alert when RM.holePos
 * comes near, Normal relaxes the body, and Slither sends a travelling wave down the joints while
 * the AIBehavior steers. OnAlert drops the snake to Normal, a grounded Normal snake becomes
 * Slither, and the SelfRight coroutine returns it to Slither or Coiled depending on _wasAlerted. A
 * head turned upside down starts that coroutine, and _isSelfRighting prevents a second one from
 * starting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class Snake : MonoBehaviour
{
    public enum SnakeMode { Normal, Coiled, Slither }
    /// <summary>
    /// Index 0 is treated as the head and the last index as the tail; several methods read index 4,
    /// so at least five joints are needed.
    /// </summary>
    public ConfigurableJoint[] snakeJoints;

    public float waveSpeed = 1f;
    float waveFactor = 1f;
    public float waveMaxAngle = 33f;
    public float coilAmount = 45f;

    public AnimationCurve torqueApplicationCurve;

    public float alertJumpForce = 2f;
    public float alertJumpTorque = 2f;

    public Vector3 lookPosition;

    public float alertDistance = 1f;
    public bool startMusicOnAlert = true;
    public Searchlight[] alertSearchlightsOnWake;

    public float coiledRattleZ = 90f;
    public float coiledRattleSpeed = 2f;
    public float coiledRattleAngle = 90f;

    public AIBehavior ai;

    public float alertTimeThreshold = 0.4f;

    public float selfRightDotThreshold = .5f;
    public float selfRightTorqueAmount = 2f;

    bool _wasAlerted = false;

    public SnakeMode mode = SnakeMode.Normal;

    public bool useDebugMode;
    public SnakeMode debugMode = SnakeMode.Normal;

    /// <summary>
    /// Wave phase shared by Slither and Coiled; Start offsets it randomly so several snakes move
    /// out of sync.
    /// </summary>
    float time;

    float alertTimer;

    bool _isSelfRighting;

    // Use this for initialization
    void Start()
    {
        time += Random.Range(0.0f, 10.0f);
    }

    void UpdateSlither()
    {
        ai.enabled = true;

        if (ai.GetChaseGoal() != null)
        {
            lookPosition = ai.GetChaseGoal().position;
        }

        // Compares the direction to lookPosition with the head's local right. Outside ±0.5 the
        // wave direction is set; in between, waveFactor keeps its last value so the direction does
        // not flicker.
        float dotUP = Vector3.Dot((lookPosition - snakeJoints[0].transform.position).normalized, snakeJoints[0].transform.TransformDirection(Vector3.right));
        if (dotUP < -0.5f)
        {
            waveFactor = -1f;
        }
        if (dotUP > 0.5f)
        {
            waveFactor = 1f;
        }

        // A negative waveFactor runs the phase backward, which reverses the direction the wave
        // travels.
        time += 1f * waveFactor * Time.deltaTime;
        for (int i = 0; i < snakeJoints.Length; i++)
        {
            Vector3 torque = snakeJoints[i].targetAngularVelocity;
            // The +i term puts each joint one radian behind the previous one. InverseLerp over
            // Length runs from 0 to (n-1)/n, for example 0.9 for the last of 10 joints, and that
            // value scales the curve along the body.
            torque.y = torqueApplicationCurve.Evaluate(Mathf.InverseLerp(0f, snakeJoints.Length, i)) * Mathf.Sin(time * waveSpeed + i) * waveMaxAngle;
            snakeJoints[i].targetAngularVelocity = torque;
        }
    }

    void UpdateNormal()
    {
        ai.enabled = false;

        for (int i = 0; i < snakeJoints.Length; i++)
        {
            Vector3 torque = snakeJoints[i].targetAngularVelocity;
            torque.y = 0f;
            snakeJoints[i].targetAngularVelocity = torque;
        }
    }

    void UpdateCoil()
    {
        ai.enabled = false;
        for (int i = 0; i < snakeJoints.Length; i++)
        {
            Vector3 torque = snakeJoints[i].targetAngularVelocity;
            torque.y = coilAmount;
            snakeJoints[i].targetAngularVelocity = torque;
        }

        time += 1f * waveFactor * Time.deltaTime;

        // The tail body is woken each step so that, even if it has gone to sleep, it keeps
        // following the changing rattle target.
        snakeJoints[snakeJoints.Length - 1].GetComponent<Rigidbody>().WakeUp();

        Vector3 rattleTorque = snakeJoints[snakeJoints.Length - 1].targetAngularVelocity;
        rattleTorque.z = coiledRattleZ;
        rattleTorque.y = Mathf.Sin((time) * coiledRattleSpeed) * coiledRattleAngle;
        snakeJoints[snakeJoints.Length - 1].targetAngularVelocity = rattleTorque;
    }

    public void OnAlert()
    {
        AlertSearchlights();
        Rigidbody rb = snakeJoints[0].gameObject.GetComponent<Rigidbody>();
        rb.AddForce(Vector3.up * alertJumpForce, ForceMode.Impulse);
        rb.AddTorque(Random.onUnitSphere * alertJumpTorque, ForceMode.Impulse);
        _wasAlerted = true;

        // Normal is temporary here: the next grounded FixedUpdate moves the snake into Slither.
        mode = SnakeMode.Normal;

        AudioController.Play("Snake Alert");

        if (startMusicOnAlert)
        {
            RM.musicManager.StartMusic();
        }
    }

    void TestAlert()
    {
        // Distance is measured from joint 4; OnDrawGizmos draws the matching circle around the
        // same joint.
        float dist = Vector3.Distance(snakeJoints[4].transform.position, RM.holePos);

        if (dist < alertDistance)
        {
            // Nearness must build up for alertTimeThreshold seconds (0.4 by default) before
            // OnAlert fires, and the timer drains at the same rate when the target is out of
            // range.
            alertTimer += 1 * Time.deltaTime;
            if (alertTimer >= alertTimeThreshold)
            {
                OnAlert();
            }
        }
        else
        {
            alertTimer -= 1 * Time.deltaTime;
        }
        // The cap sits just above the threshold, so the >= test can be met while draining back
        // takes at most about 0.41 s at the defaults.
        alertTimer = Mathf.Clamp(alertTimer, 0.0f, alertTimeThreshold + 0.01f);
    }

    void FixedUpdate()
    {
        //debug
        SnakeMode modeToUse = mode;
        // Debug mode only chooses which update runs; the transitions inside still write mode.
        if (useDebugMode)
        {
            modeToUse = debugMode;
        }

        GameObject head = snakeJoints[0].gameObject;

        // A head below height 0.4 counts as grounded without needing the sphere cast.
        bool isGrounded = head.transform.GetPositionY() < 0.4f;
        if (!isGrounded) isGrounded = Behaviors.IsGroundedSphereCast(head.transform);

        if (!_isSelfRighting)
        {
            TestSelfRight();
        }

        switch (modeToUse)
        {
            case SnakeMode.Normal:
                // Reaching the ground in Normal also marks the snake as alerted, so any later
                // self-right returns it to Slither rather than Coiled.
                if (!_isSelfRighting && isGrounded)
                {
                    mode = SnakeMode.Slither;
                    _wasAlerted = true;
                }
                UpdateNormal();
                break;
            case SnakeMode.Slither:
                if (!isGrounded)
                {
                    mode = SnakeMode.Normal;
                }
                UpdateSlither();
                break;
            case SnakeMode.Coiled:
                TestAlert();
                UpdateCoil();
                break;
        }
    }

    void TestSelfRight()
    {
        Transform head = snakeJoints[0].transform;
        float dot = Vector3.Dot(head.up, Vector3.up);
        // A negative dot means the head's up direction points below the horizon.
        if (dot < 0.0f)
        {
            StartCoroutine(SelfRight());
        }
    }

    IEnumerator SelfRight()
    {
        // The flag is set before the first yield, so it is already true when FixedUpdate next
        // checks it.
        _isSelfRighting = true;
        mode = SnakeMode.Normal;
        float dot = -1;
        // dot starts at -1, so torque is applied at least once. Torque continues every frame until
        // the head is within 60 degrees of vertical at the default threshold of 0.5.
        while (dot < selfRightDotThreshold)
        {
            Transform head = snakeJoints[0].transform;
            dot = Vector3.Dot(head.up, Vector3.up);

            for (int i = 0; i < snakeJoints.Length; i++)
            {
                snakeJoints[i].GetComponent<Rigidbody>().AddTorque(snakeJoints[i].transform.forward * selfRightTorqueAmount);
            }
            // Waits one frame before measuring again.
            yield return 0;
        }
        _isSelfRighting = false;
        if (_wasAlerted)
        {
            mode = SnakeMode.Slither;
        }
        else
        {
            mode = SnakeMode.Coiled;
        }
    }

    void OnDrawGizmos()
    {
        Utils.DrawCircle(snakeJoints[4].transform.position, alertDistance);
    }
    void OnDrawGizmosSelected()
    {
        if (alertSearchlightsOnWake.Length > 0)
        {
            for (int i = 0; i < alertSearchlightsOnWake.Length; i++)
            {
                if (alertSearchlightsOnWake[i] != null)
                {
                    Gizmos.DrawLine(transform.position, alertSearchlightsOnWake[i].transform.position);
                }
            }
        }
    }

    public void AlertSearchlights()
    {
        if (alertSearchlightsOnWake.Length > 0)
        {
            for (int i = 0; i < alertSearchlightsOnWake.Length; i++)
            {
                if (alertSearchlightsOnWake[i] != null)
                {
                    alertSearchlightsOnWake[i].OnAlert(ai.transform.position, ai.transform);
                }
            }
        }
    }
}
