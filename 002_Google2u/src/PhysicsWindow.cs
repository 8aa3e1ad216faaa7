/*
 * Runs a window whose drawer slides along a rail from railStart to railEnd and spreads a row of
 * hinged blinds behind it. Start spawns one blind and one hinge anchor per point along the rail.
 * Each frame, the anchors move to points spread between the drawer and railEnd, so the blinds
 * bunch up as the drawer nears the end. The drawer counts as open within 1.5 units of railEnd;
 * that raises the lock pin and lets OpenWindowScreen swing the screen open and park the drawer at
 * the end. A touch point pushes nearby bodies, SetUnlock shows or hides the puller, and Reset and
 * ForceOpen pull the drawer toward either end by force.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

public class PhysicsWindow : MonoBehaviour
{
    public Transform railStart;
    public Transform railEnd;

    /// <summary>
    /// Start replaces this with numBlinds points, and Update rewrites it in place every frame, so
    /// values set in the inspector do not survive play.
    /// </summary>
    public Vector3[] jointPos;
    public GameObject[] blinds;
    public GameObject[] blindJoints;

    float length;

    public GameObject blindTemplate;
    public GameObject blindJointTemplate;
    /// <summary>
    /// Number of blinds spawned at Start; 0 spawns none.
    /// </summary>
    public int numBlinds = 1;

    public GameObject touchPoint;

    public GameObject drawer;

    LineRenderer drawerRodRenderer;

    public Transform pullerBead;

    public GameObject puller;

    public GameObject railJoint;

    public GameObject windowScreen;

    /// <summary>
    /// Update recomputes this every frame from the drawer's distance to railEnd, which overwrites
    /// whatever other methods set.
    /// </summary>
    bool open;

    /// <summary>
    /// Latches true on the first successful OpenWindowScreen; this private field is never cleared,
    /// so the opening sequence runs once.
    /// </summary>
    bool screenOpen;

    public bool unlocked = false;

    public float touchPower = 0.75f;
    public float touchRadius = 1f;

    public GameObject[] dragPlanes;

    public GameObject lockPin;
    /// <summary>
    /// The lock pin's rest position in local space. Update eases the pin toward it, or toward 0.1
    /// above it while the drawer is open.
    /// </summary>
    Vector3 lockPinStartPos;

    public ParticleSystem starParticles;

    public UnityEvent onOpenWindowScreen;

    /// <summary>
    /// Stays missing until the drawer passes railStart. Unity removes a joint once it breaks, so
    /// after a break this reads as missing again and FixedUpdate can lock the drawer anew.
    /// </summary>
    FixedJoint fixedJoint;

    void Start()
    {
        // Registers this window on RM so other scripts can reach it.
        RM.window = this;
        drawer.transform.position = railStart.position;

        drawerRodRenderer = drawer.GetComponent<LineRenderer>();

        // Must run before the first Update, which indexes blindJoints and jointPos.
        CreateJoints();

        lockPinStartPos = lockPin.transform.localPosition;
    }

    void Update()
    {
        // While the touch point object is active, it pushes nearby bodies every frame.
        if (touchPoint.activeSelf)
        {
            Touch(touchPoint.transform.position);
        }

        // Debug keys for the editor only: Space pulls the drawer back, U unlocks the puller.
        if(Input.GetKeyDown(KeyCode.Space) && Application.isEditor)
        {
            StartCoroutine(Reset());
        }

        if (Input.GetKeyDown(KeyCode.U) && Application.isEditor)
        {
            SetUnlock(true);
        }

        // UpdateBlinds runs before DistributePoints, so the anchors take the points computed on
        // the previous frame, one frame behind the drawer.
        UpdateBlinds();
        // Spreads the points between the drawer and railEnd with t = i/N, so the last point falls
        // short of railEnd. With 4 blinds, the drawer at x 0 and railEnd at x 4, the points are 0,
        // 1, 2 and 3.
        DistributePoints(drawer.transform.position, railEnd.position, jointPos);

        //update drawer bar line renderer
        drawerRodRenderer.material = drawer.GetComponent<Renderer>().material;
        // The rod is drawn from the drawer, shifted in z by the bead parent's local z, to the
        // puller bead. The drawer's material is copied onto the rod so the two match.
        drawerRodRenderer.positionCount = 2;
        drawerRodRenderer.SetPosition(0, drawer.transform.position + new Vector3(0, 0, pullerBead.parent.localPosition.z));
        drawerRodRenderer.SetPosition(1,  pullerBead.position);

        Vector3 targetLockedPos = lockPinStartPos;

        // Within 1.5 units of railEnd the drawer counts as open: the pin's target rises 0.1 and
        // the star particles stop.
        float distOpen = Vector3.Distance(drawer.transform.position, railEnd.position);
        if(distOpen < 1.5f)
        {
            open = true;
            targetLockedPos = lockPinStartPos + new Vector3(0, 0.1f, 0);
            starParticles.Stop();
        }
        else
        {
            open = false;
        }

        // Lerping by 12.5 times deltaTime eases the pin toward its target. At 60 fps, each frame
        // covers about 21% of the remaining gap.
        lockPin.transform.localPosition = Vector3.Lerp(lockPin.transform.localPosition, targetLockedPos, 12.5f * Time.deltaTime);
    }

    void FixedUpdate ()
    {
        //update rail joint  
        railJoint.transform.position = Vector3.Lerp(railStart.position, railEnd.position, 0.5f);
        // The joint is centred on the rail, with its axis along the rail and its linear limit set
        // to half the rail length, so the allowed travel from the centre reaches each rail end.
        // All three are set again every physics step.
        var joint = railJoint.GetComponent<ConfigurableJoint>();
        joint.axis = railStart.position - railEnd.position;
        float halfDist = Vector3.Distance(railStart.position, railEnd.position) / 2;
        // SoftJointLimit is a struct, so it is copied, changed and assigned back.
        SoftJointLimit hl = joint.linearLimit;
        hl.limit = halfDist;
        joint.linearLimit = hl;

        //if this rail is far enough open, lock the drawer in
        if (!fixedJoint)
        {
            // Only the x axis is compared: the lock engages once the drawer's x drops below
            // railStart's x.
            if (drawer.transform.position.x < railStart.position.x)
            {
                Debug.Log("creating fixed joint");
                AudioController.Play("Click");
                Debug.DrawRay(railStart.position + Vector3.right * 0.015f, Vector3.up, Color.red, 100);
                // The drawer is shifted 0.01 along +x first. A FixedJoint with no connected body
                // then pins it to the world at that spot until a force above 10 breaks it.
                drawer.transform.position += Vector3.right * 0.01f;
                fixedJoint = drawer.AddComponent<FixedJoint>();
                fixedJoint.breakForce = 10f;
            }
        }
    }

    /// <summary>
    /// With the drawer closed, this only shakes the screen. With the drawer open, it runs the
    /// opening sequence once.
    /// </summary>
    public void OpenWindowScreen()
    {
        //if drawer is closed, trigger a shake
        if (!open)
        {
            iTween.ShakeRotation(windowScreen, iTween.Hash("x", -1.2f, "time", 0.25f));
        }

        //if the drawer is open, open the window screen
        if (open && !screenOpen)
        {
            AudioController.Play("Squeek");
            iTween.RotateTo(windowScreen, iTween.Hash("x", -87f, "time", 1f, "easetype", iTween.EaseType.easeOutExpo));
            screenOpen = true;
            // Turning off the puller's collider takes it out of further contact once the screen is
            // open.
            puller.GetComponent<Collider>().enabled = false;
            //force the drawer to stay open after opening window screen 
            drawer.GetComponent<Rigidbody>().isKinematic = true;
            foreach(var g in dragPlanes)
            {
                g.SetActive(false);
            }
            // The drawer is kinematic by now, so iTween moves it to railEnd over 0.9 s without
            // physics pushing back.
            iTween.MoveTo(drawer.gameObject, iTween.Hash("position", railEnd.position, "time", 0.9f, "easetype", iTween.EaseType.easeInOutQuad));
            onOpenWindowScreen.Invoke();
        }
    }

    void OnBlindsOpen()
    {
        Debug.Log("Blinds Open");

        open = true;
        // Moves the lock pin 0.1 up in local y over 0.75 s.
        iTween.MoveAdd(lockPin, iTween.Hash("y", 0.1f, "time", 0.75f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true));
        starParticles.Stop();
    }

    /// <summary>
    /// Each frame, pushes the drawer toward railStart with a force of resetForce times its offset,
    /// so 2 units away gives a force of 20. It stops within 0.1 of railStart and only then clears
    /// open.
    /// </summary>
    public IEnumerator Reset()
    {
        while (Vector3.Distance(drawer.transform.position, railStart.position) > 0.1f)
        {
            Vector3 dir = railStart.position - drawer.transform.position;
            drawer.GetComponent<Rigidbody>().AddForce(dir * resetForce);
            yield return null;
        }
        open = false;
    }

    /// <summary>
    /// Gain shared by Reset and ForceOpen for their offset-proportional pull.
    /// </summary>
    float resetForce = 10f;

    /// <summary>
    /// Same pull as Reset but toward railEnd; open is set before the drawer starts moving.
    /// </summary>
    public IEnumerator ForceOpen()
    {
        open = true;

        while (Vector3.Distance(drawer.transform.position, railEnd.position) > 0.1f)
        {
            Vector3 dir = railEnd.position - drawer.transform.position;
            drawer.GetComponent<Rigidbody>().AddForce(dir * resetForce);
            yield return null;
        }
    }

    /// <summary>
    /// Turns the puller on or off as a whole: every child renderer, its cursor hint and its
    /// Draggable. Its collider is not changed here.
    /// </summary>
    void ShowPuller(bool state)
    {
        //toggle the renderer, collider, etc
        var renderers = puller.GetComponentsInChildren<Renderer>();
        foreach (var r in renderers)
        {
            r.enabled = state;
        }

        CursorHotspot chs = puller.GetComponent<CursorHotspot>();
        if (chs)
        {
            if (state)
            {
                chs.type = CursorType.Action;
            }
            else
            {
                chs.type = CursorType.Normal;
            }
        }

        Draggable d = puller.GetComponent<Draggable>();
        if (d)
        {
            d.enabled = state;
        }
    }

    /// <summary>
    /// The editor U key and outside callers both come here, so the flag and the puller's visibility
    /// change together.
    /// </summary>
    public void SetUnlock(bool state)
    {
        unlocked = state;
        ShowPuller(state);
    }

    /// <summary>
    /// Pushes the Rigidbody on each hit collider's parent rather than on the collider itself, so
    /// colliders with no parent are skipped. A body with several child colliders in range is pushed
    /// once per collider. An upwards modifier of 0 pushes straight away from the touch point.
    /// </summary>
    void Touch(Vector3 position)
    {
        Vector3 pos = position;

        Collider[] hits = Physics.OverlapSphere(pos, touchRadius);

        foreach(var c in hits)
        {
            if(c != null)
            {
                if(c.transform.parent != null)
                {
                    if(c.transform.parent.GetComponent<Rigidbody>() != null)
                    {
                        c.transform.parent.GetComponent<Rigidbody>().AddExplosionForce(touchPower, pos, touchRadius, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a fresh numBlinds-sized point array along the whole rail. DistributePoints stores it
    /// in jointPos, which CreateBlinds then reads.
    /// </summary>
    void CreateJoints()
    {
        Vector3[] points = new Vector3[numBlinds];

        DistributePoints(railStart.position, railEnd.position, points);

        CreateBlinds();
    }

    void DistributePoints(Vector3 start, Vector3 end, Vector3[] points)
    {
        for (int i = 0; i < points.Length; i++)
        {
            float t = (float)i / (float)points.Length;
            points[i] = Vector3.Lerp(start, end, t);
        }

        jointPos = points;
    }

    /// <summary>
    /// Each blind is hinged to its own anchor object; Update moves only the anchors, and the hinges
    /// drag the blinds along.
    /// </summary>
    void CreateBlinds()
    {
        blinds = new GameObject[jointPos.Length];
        blindJoints = new GameObject[jointPos.Length];
        for (int i = 0; i < jointPos.Length; i++)
        {
            //create blind and joint
            GameObject blind = Instantiate(blindTemplate, jointPos[i], Quaternion.identity);
            blind.name = "Blind" + i;
            blind.transform.parent = transform;
            // An extra angular drag between 0.1 and 1.25 makes each blind settle at its own rate.
            blind.GetComponent<Rigidbody>().angularDrag += UnityEngine.Random.Range(0.1f, 1.25f);

            GameObject blindJoint = Instantiate(blindJointTemplate, jointPos[i], Quaternion.identity);
            blindJoint.name = "BlindJoint" + i;
            blindJoint.transform.parent = transform;

            blindJoint.GetComponent<HingeJoint>().connectedBody = blind.GetComponent<Rigidbody>();

            blinds[i] = blind;
            blindJoints[i] = blindJoint;
        }

        // The templates are hidden only after cloning, because Instantiate copies their active
        // state.
        blindTemplate.SetActive(false);
        blindJointTemplate.SetActive(false);
    }

    void UpdateBlinds()
    {
        for (int i = 0; i < jointPos.Length; i++)
        {
            blindJoints[i].transform.position = jointPos[i];
        }
    }

    /// <summary>
    /// Editor gizmos showing both rail ends, the line between them, each anchor point and the touch
    /// radius.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(railStart.position, 0.1f);
        Gizmos.DrawWireSphere(railEnd.position, 0.1f);
        Gizmos.DrawLine(railStart.position, railEnd.position);

        foreach (Vector3 p in jointPos)
        {
            Gizmos.DrawWireSphere(p, 0.05f);
        }

        Gizmos.DrawWireSphere(touchPoint.transform.position, touchRadius);
    }
}
