/*
 * Runs a crank-driven balloon dispenser that can be knocked loose. Any FallState entering the
 * trigger spins the crank, which fires a balloon through the launcher and adds it to a tracker.
 * Each frame, Update animates the crank and a spring-driven door and checks whether the dispenser
 * body has been pushed away. Once it has moved far enough it breaks for good and dispenses nothing
 * more. When the log is collected, the dispenser body is released to physics.
 */
using System;
using UnityEngine;

public class WaterBalloonDispenser : MonoBehaviour
{
    public GameObject balloonPrefab;
    public GameObject crank;
    public SpringFloat crankSpinSpring;
    public Vector2 crankSpinAmount = new Vector2(130f, 220f);
    public Transform balloonInventoryHolder;
    public Vector2 balloonInventoryHolderSpinAmount = new Vector2(90f, 220f);
    public Transform door;
    public float doorUpHeight = 0.5f;
    /// <summary>
    /// Spring that eases the door between its start and raised local positions; Start sets its
    /// current position so the door does not jump on the first frame.
    /// </summary>
    SpringVector3 _doorPos = new SpringVector3(20f, 0.8f);
    private Vector3 _doorStartPos;
    private Vector3 _doorEndPos;
    /// <summary>
    /// How far the dispenser body may move from where it started before it counts as broken.
    /// </summary>
    public float dispenserBreakDistance = 0.2f;

    private FallStateTracker balloonTracker;
    public FallState log;
    public Launcher balloonLauncher;
    public Vector2 balloonLaunchForce;
    public FallState dispenserFallState;
    private Vector3 dispenserStartPosition;
    /// <summary>
    /// Once the tracker holds this many balloons, the door closes and TryDispenseBalloon refuses to
    /// create more.
    /// </summary>
    public int maxBalloons = 5;
    [Header("Break Stuff")]
    private bool isBroken;
    public GameObject brokenWaterVolumes;
    public ParticleSystem brokenWaterParticles;
    public float breakExplosionForce;

    private void Start()
    {
        balloonTracker = new FallStateTracker(true, false);
        dispenserStartPosition = dispenserFallState.transform.position;
        brokenWaterVolumes.gameObject.SetActive(false);
        // The log's collection event makes the dispenser itself collectible.
        log.OnObjectCollected += MakeDispenserCollectible;
        _doorStartPos = door.localPosition;
        _doorEndPos = door.localPosition + Vector3.up * doorUpHeight;
        _doorPos.CurrentPos = _doorStartPos;
    }

    void Update()
    {
        crankSpinSpring.Update();
        // Only the z euler angle is replaced by the spring value; x and y are kept from the
        // current rotation.
        Vector3 doorSpin = crank.transform.localRotation.eulerAngles;
        doorSpin.z = crankSpinSpring.CurrentValue;
        crank.transform.localRotation = Quaternion.Euler(doorSpin);

        balloonTracker.Update();

        // The door sits at its raised position while fewer than maxBalloons are tracked and
        // returns to its start when the limit is reached. With maxBalloons 5, the fifth balloon
        // drops it.
        _doorPos.TargetValue = balloonTracker.GetCount() >= maxBalloons ? _doorStartPos : _doorEndPos;
        _doorPos.Update();
        door.localPosition = _doorPos.CurrentPos;

        // The isBroken check keeps OnBreak from firing every frame after the body has moved.
        if(!isBroken && Vector3.Distance(dispenserStartPosition, dispenserFallState.transform.position) > dispenserBreakDistance)
        {
            OnBreak();
        }
    }

    public void OnBreak()
    {
        Debug.Log("Broke water balloon dispenser");
        isBroken = true;
        brokenWaterParticles.Play();
        brokenWaterVolumes.gameObject.SetActive(true);
        RM.cameraManager.Shake();
        // Pushes the body away from the broken water volumes, using a velocity change so mass does
        // not matter.
        dispenserFallState.GetRigidbody().AddForce((dispenserFallState.transform.position - brokenWaterVolumes.transform.position).normalized * breakExplosionForce, ForceMode.VelocityChange);
        dispenserFallState.SetOriginalLayer(0, true);
        AudioController.Play("Metal Break");
    }

    public void SpinCrank()
    {
        // The amount is added to the spring target rather than set, so repeated cranks keep
        // turning the crank further instead of snapping it back.
        crankSpinSpring.TargetValue += crankSpinAmount.Random();
        AudioController.Play("Key Windup");
        TryDispenseBalloon();
    }

    public void TryDispenseBalloon()
    {
        // Both limits are checked here, so SpinCrank still animates and plays a sound when no
        // balloon can be dispensed.
        if (!isBroken && balloonTracker.GetCount() < maxBalloons)
        {
            GameObject newB = Instantiate(balloonPrefab);
            balloonLauncher.Launch(newB, balloonLaunchForce.x, balloonLaunchForce.y);
            balloonTracker.Add(newB);
            Vector3 rot = balloonInventoryHolder.localRotation.eulerAngles;
            // The inventory holder is turned by an extra yaw each time, eased over 1.25 seconds.
            rot.y += balloonInventoryHolderSpinAmount.Random();
            TorvaBexEasing.EaseLocalRotationTo(balloonInventoryHolder, Quaternion.Euler(rot), 1.25f, TorvaBexEasing.EaseType.EaseOutQuad);
        }
    }

    void MakeDispenserCollectible()
    {
        Debug.Log("Dispenser is now collectible");
        // Clearing the freeze and making the rigidbody non-kinematic hands the dispenser body to
        // physics.
        dispenserFallState.freezeUntilCamera = 0;
        dispenserFallState.GetRigidbody().isKinematic = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Any object with a FallState counts as a crank trigger, not only balloons.
        if(!isBroken && other.GetComponent<FallState>())
        {
            SpinCrank();
        }
    }
}
