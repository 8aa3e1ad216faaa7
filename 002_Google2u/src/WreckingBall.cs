/*
 * Turns a crane arm toward the hole when the hole is near the vehicle's side, and each frame draws
 * a cable line from the ball joint's anchor to the ball.
 */
using UnityEngine;

public class WreckingBall : MonoBehaviour
{

    public Transform vehicle;
    public Transform craneArm;
    public Transform ball;
    public CharacterJoint ballJoint;
    Quaternion targetRot;
    LineRenderer line;
    public Material lineMat;

    public float turnSpeed = 2.0f;

    void Start()
    {
        line = gameObject.AddComponent<LineRenderer>();
        line.positionCount = 2;
        line.material = lineMat;
        line.startWidth = 0.15f;
        line.endWidth = 0.225f;
    }

	void Update ()
    {
        UpdateCraneArm();
    }

    void UpdateCraneArm()
    {
        Vector3 dir = RM.holePos - vehicle.position;

        float frontBack = Vector3.Dot(dir, vehicle.forward);

        // The arm picks a new aim only while the hole is within 8 units ahead or behind along the
        // vehicle's forward axis; otherwise it keeps turning toward its last aim.
        if (frontBack < 8 && frontBack > -8)
        {
            // RotateTowards caps each step at turnSpeed × deltaTime radians, and the Slerp below
            // smooths again at 2 × deltaTime per frame.
            float maxRadiansDelta = turnSpeed * Time.deltaTime;
            var targetDir = Vector3.RotateTowards(craneArm.forward, dir, maxRadiansDelta, 0.0f);
            Debug.DrawRay(vehicle.position, targetDir, Color.green);
            Debug.DrawRay(craneArm.position, craneArm.forward, Color.red);
            targetRot = Quaternion.LookRotation(targetDir);
        }

        craneArm.rotation = Quaternion.Slerp(craneArm.rotation, targetRot, (2 * Time.deltaTime));

        line.SetPosition(0, ballJoint.transform.TransformPoint(ballJoint.anchor));
        line.SetPosition(1, ball.position);
    }
}
