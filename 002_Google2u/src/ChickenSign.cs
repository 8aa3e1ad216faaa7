using UnityEngine;

///<Summary> The ChickenSing script handles the displaying of the sign holding the chicken, checking if the rotation of the arm joint holding the chicken reached a max, then handles displaying the break in the arm joint </Summary>
public class ChickenSign : MonoBehaviour
{
    public HingeJoint signArmJoint;
    private Rigidbody signArmJointRigidbody;
    public HingeJoint signJoint;
    private float currentRot;
    private float lastAngle;
    public float maxRot = 720f;
    private Vector3 startPosition;
    private Vector3 topPosition;
    public float twistHeight = 0.5f;
    public ChickenJumper jumper;
    private float differenceThreshold = 180f;
    private float signAnchorStartY;
    private bool _isBroken;
    public GameObject screwCollision;
    public UnityEngine.Events.UnityEvent onBreak;
    private AudioLooper _audioLooper = new AudioLooper();

    void Start ()
    {
        screwCollision.SetActive(false);
        startPosition = signArmJoint.transform.position;
        topPosition = startPosition + Vector3.up * twistHeight;
        signArmJointRigidbody = signArmJoint.GetComponent<Rigidbody>();
        signAnchorStartY = signJoint.connectedAnchor.y;
        signJoint.autoConfigureConnectedAnchor = false;
        _audioLooper.Initialize("Metal Squeek Loop", 0, true, false);
    }
    
    void Update ()
    {
        if (!_isBroken)
        {
            UpdateAngle();
            UpdatePosition();

            // The squeak volume follows the arm's spin speed, with 0.1 and 6.5 as the range passed
            // to SetVolume.
            _audioLooper.SetVolume(0.1f, 6.5f, signArmJointRigidbody.angularVelocity.magnitude);
            _audioLooper.Update();
        }
    }

    void UpdateFriction()
    {
    }

    void UpdatePosition()
    {
        // Each degree of net twist lifts the arm and the sign anchor in proportion. For example,
        // with maxRot 720 and twistHeight 0.5, a twist of 360 raises them by 0.25.
        signArmJoint.transform.position = Vector3.Lerp(startPosition, topPosition, currentRot/maxRot);
        Vector3 newAnchor = signJoint.connectedAnchor;
        newAnchor.y = signAnchorStartY + (currentRot / maxRot) * twistHeight;

        signJoint.connectedAnchor = newAnchor;
    }

    //figure out the direction we're rotating and check if we hit any stops
    public void UpdateAngle()
    {
        //if we're increasing our angle (making sure we're rotating in the right angle and not jumping from 0 to max angle)
        if (signArmJoint.angle > lastAngle && Mathf.Abs(signArmJoint.angle - lastAngle) < differenceThreshold)
        {
            currentRot += signArmJoint.angle - lastAngle;
            // Turning the arm back sets a heavy drag of 17, so unwinding is slower than winding at
            // a drag of 1.
            signArmJointRigidbody.drag = 1;

            float vel = signArmJointRigidbody.angularVelocity.sqrMagnitude;
            if (vel > 0.5f)
            {
                // Rounding the twist to whole degrees and keeping even values spaces out the
                // ratchet clicks while the arm spins fast.
                if (Mathf.Round(currentRot) % 2 == 0)
                {
                    AudioController.Play("Ratchet");
                }
            }
        }
        //if we're decreasing our angle (making sure we're rotating in the right angle and not jumping from 0 to max angle)
        else if (signArmJoint.angle < lastAngle && Mathf.Abs(signArmJoint.angle - lastAngle) < differenceThreshold)
        {
            currentRot -= lastAngle - signArmJoint.angle;
            signArmJointRigidbody.drag = 17;
        }

        //if we're at the max rotation
        if (currentRot >= maxRot)
        {
            // Break sets _isBroken, so Update stops calling this method afterwards.
            Break();
        }

        currentRot = Mathf.Clamp(currentRot, 0, maxRot);
        lastAngle = signArmJoint.angle;
    }

    void Break()
    {
        _isBroken = true;
        jumper.TryJump();
        FindObjectOfType<RangerRadio>().OnDangerEvent(1);


        // Removing both hinges and all constraints lets the arm fall freely.
        Destroy(signArmJoint);
        Destroy(signJoint);

        onBreak.SafeInvoke();

        signArmJointRigidbody.constraints = RigidbodyConstraints.None;

        _audioLooper.Stop();
        screwCollision.SetActive(true);
    }
}
