/*
 * Holds a hovering balloon in place until every grabber hangs on it and it has been pulled low.
 * FixedUpdate adds a damped spring force toward the balloon's starting height plus an extra
 * downward share of its weight. Each frame Update pairs every free grab point with the first
 * RaccoonCopGrabber within grabDistance whose TryGrab succeeds. Once the grab count reaches the
 * number of grabbers found at Start and the balloon sinks below balloonPulledDownHeight, the joint
 * is destroyed and hovering stops.
 */
using UnityEngine;

[System.Serializable]
public class TrafficHotAirBalloonGrabPoint
{
    public Transform pointTransform;
    public RaccoonCopGrabber currentGrabber;

    public void OnGrab(RaccoonCopGrabber grabber)
    {
        currentGrabber = grabber;
    }

    public Vector3 GetPosition()
    {
        return pointTransform.position;
    }

    public bool HasGrabber()
    {
        return currentGrabber != null;
    }

    public Transform GetTransform()
    {
        return pointTransform;
    }

    public void Setup()
    {
        // The point transform needs at least one child, and that first child is hidden.
        Transform _grabbableTransform = pointTransform.GetChild(0);

        if(_grabbableTransform)
        {
            _grabbableTransform.gameObject.SetActive(false);
        }
    }

    public void DrawGizmos()
    {
        if(pointTransform!=null)
        {
            Gizmos.DrawWireSphere(pointTransform.position, 0.1f);
            Gizmos.DrawRay(pointTransform.position, pointTransform.forward);
        }
    }
}

public class TrafficHotAirBalloon : MonoBehaviour
{
    public TrafficHotAirBalloonGrabPoint[] grabPoints;
    private ConfigurableJoint _configJoint;

    private RaccoonCopGrabber[] grabbers;

    public Rigidbody balloonRigidbody;
    public float grabDistance = 2f;
    public float balloonPulledDownHeight = 1f;

    // Start is called before the first frame update
    void Start()
    {
        _configJoint = balloonRigidbody.GetComponent<ConfigurableJoint>();
        desiredHeight = balloonRigidbody.transform.GetPositionY();
        // Grabbers are gathered once here, so any that appear later are neither matched nor
        // counted.
        grabbers = FindObjectsOfType<RaccoonCopGrabber>();

        for (int i = 0; i < grabPoints.Length; i++)
        {
            grabPoints[i].Setup();
        }
    }

    void FixedUpdate()
    {
        if(!_hasBeenPulledDown)
        {
            // This adds an extra 20 percent of the body's weight as a downward pull.
            Vector3 gravityForce = balloonRigidbody.mass * Physics.gravity * 0.2f;

            // Spring force to hover at desiredHeight
            float heightError = desiredHeight - balloonRigidbody.position.y;
            // The spring part of the force: for example, with hoverSpring 10 and the balloon 0.5
            // below its height, the push is 5 upward.
            float hoverForceMagnitude = heightError * hoverSpring;
            // The spring push is reduced by vertical velocity times hoverDamp, then clamped to
            // ±hoverMaxForce.
            hoverForceMagnitude -= balloonRigidbody.GetPointVelocity(balloonRigidbody.transform.position).y * hoverDamp;
            hoverForceMagnitude = Mathf.Clamp(hoverForceMagnitude, -hoverMaxForce, hoverMaxForce);

            // Apply all forces
            balloonRigidbody.AddForceAtPosition(gravityForce + hoverForceMagnitude * Vector3.up, balloonRigidbody.transform.position);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!_hasBeenPulledDown)
        {
            // The count only rises on successful grabs and is compared against the grabber total
            // from Start.
            if (_numGrabbersHanging >= grabbers.Length)
            {
                if (balloonRigidbody.transform.GetPositionY() < balloonPulledDownHeight)
                {
                    _hasBeenPulledDown = true;
                    // With the flag set, the hover force and all further grab matching stop as
                    // well.
                    Destroy(_configJoint);
                    Debug.Log("Balloon was successfully pulled down");
                }
            }
            else
            {
                for (int i = 0; i < grabPoints.Length; i++)
                {
                    if (!grabPoints[i].HasGrabber())
                    {
                        for (int j = 0; j < grabbers.Length; j++)
                        {
                            // Grabbers are tried in array order, and the break hands each point to
                            // the first one that succeeds.
                            if (Vector3.Distance(grabPoints[i].GetPosition(), grabbers[j].transform.position) < grabDistance)
                            {
                                if(grabbers[j].TryGrab(balloonRigidbody, grabPoints[i].GetTransform()))
                                {
                                    grabPoints[i].OnGrab(grabbers[j]);
                                    _numGrabbersHanging++;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public float hoverSpring;
    public float hoverDamp;
    public float hoverMaxForce;

    private float desiredHeight;

    private int _numGrabbersHanging = 0;
    private bool _hasBeenPulledDown = false;

    private void OnDrawGizmos()
    {
        for (int i = 0; i < grabPoints.Length; i++)
        {
            grabPoints[i].DrawGizmos();
        }
    }
}
