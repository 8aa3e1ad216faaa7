/*
 * Holds a vehicle body to its wheel rigidbodies with one ConfigurableJoint per wheel, so each
 * wheel moves only along the joint's y axis against a spring drive, and draws two line-renderer
 * axles between pairs of wheels. Start builds the joints first, then moves the body's center of
 * mass to centerOfGravity's local position, then adds the axle renderers, which Update refreshes
 * each frame. ReleaseWheelConstraints clears all Rigidbody constraints on the wheels, and only the
 * first call does anything.
 */
using UnityEngine;

public class CarJoints : MonoBehaviour {
    public float ySpring = 10f;
    public float yDamp = 0.75f;

    ConfigurableJoint[] joints;

    /// <summary>
    /// Indexed by the axle code: 0 and 1 form the back axle and 2 and 3 the front, so at least four
    /// entries are needed.
    /// </summary>
    public Transform[] wheels;

    public Transform centerOfGravity;

    public Material axelMaterial;
    LineRenderer axelFront;
    LineRenderer axelBack;

    public float axelWidth = 1f;

    bool released;

    // Use this for initialization
    void Start () {
        CreateJoints();
        GetComponent<Rigidbody>().centerOfMass = centerOfGravity.localPosition;
        CreateAxels();
	}

    void CreateAxels() {
        axelFront = gameObject.AddComponent<LineRenderer>();
        axelFront.startWidth = axelWidth;
        axelFront.endWidth = axelWidth;
        axelFront.material = axelMaterial;
        axelFront.positionCount = 2;

        // A GameObject holds only one LineRenderer, so the second axle lives on a child placed at
        // the parent's origin.
        GameObject obj = new GameObject("AxelLineHolder");
        obj.transform.parent = transform;
        obj.transform.localPosition = Vector3.zero;

        axelBack = obj.gameObject.AddComponent<LineRenderer>();
        axelBack.startWidth = axelWidth;
        axelBack.endWidth = axelWidth;
        axelBack.material = axelMaterial;
        axelBack.positionCount = 2;
    }

    void UpdateAxels() {
        axelFront.SetPosition(0, wheels[2].position);
        axelFront.SetPosition(1, wheels[3].position);

        axelBack.SetPosition(0, wheels[0].position);
        axelBack.SetPosition(1, wheels[1].position);
    }

    void CreateJoints() {
        joints = new ConfigurableJoint[wheels.Length];

        for (int i = 0; i < wheels.Length; i++) {
            joints[i] = gameObject.AddComponent<ConfigurableJoint>();
            joints[i].connectedBody = wheels[i].GetComponent<Rigidbody>();
        }

        SetupJoints();
    }

    public void ReleaseWheelConstraints() {
        // Guarded so the log and the constraint reset run only on the first call.
        if(!released) {
            Debug.Log("Releasing constraints on wheels for " + gameObject.name);
            foreach (Transform t in wheels) {
                t.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            }
            released = true;
        }
    }

    void SetupJoints() {
        for (int i = 0; i < joints.Length; i++) {
            joints[i].autoConfigureConnectedAnchor = true;
            joints[i].axis = Vector3.right;
            joints[i].secondaryAxis = Vector3.up;
            joints[i].xMotion = ConfigurableJointMotion.Locked;
            joints[i].zMotion = ConfigurableJointMotion.Locked;
            joints[i].yMotion = ConfigurableJointMotion.Limited;
            joints[i].angularXMotion = ConfigurableJointMotion.Locked;
            joints[i].angularYMotion = ConfigurableJointMotion.Locked;
            joints[i].angularZMotion = ConfigurableJointMotion.Locked;

            joints[i].enableCollision = false;

            JointDrive drive = new JointDrive();
            drive.positionSpring = ySpring;
            drive.positionDamper = yDamp;
            // Unbounded force, so only ySpring and yDamp shape the wheel's response within the
            // Limited y motion.
            drive.maximumForce = float.MaxValue;
            joints[i].yDrive = drive;
        }
    }


    void Update() {
        UpdateAxels();
    }
}
