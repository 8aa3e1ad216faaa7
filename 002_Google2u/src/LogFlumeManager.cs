/*
 * Moves a log along a spline in stages, then launches it with physics. Start subscribes to the
 * water wheel's progress, start and completion events and to the track piece's fixed event; these
 * handlers and a per-frame poll advance currentState from Initial through Chain, Slide, Stuck and
 * Final to Complete. Each frame Update turns the current stage into a 0..1 progress value, and
 * UpdateLogPosition maps that into the stage's slice of the spline to place and orient the log.
 * Once the log is launched, position updates stop and its rigidbody takes over.
 */
using UnityEngine;

public class LogFlumeManager : MonoBehaviour
{
    public enum LogFlumeState
    {
        Initial,
        Chain,
        Slide,
        Stuck,
        Final,
        Complete
    }
    [Header("Track Data")]
    public Spline trackSpline;
    public bool debugVisualizeTrackRanges;
    /// <summary>
    /// Each range holds spline parameters, x for the stage start and y for its end, that
    /// UpdateLogPosition lerps between using the stage's 0..1 progress; for example a Chain range
    /// of (0.1, 0.4) at wheel progress 0.5 places the log at 0.25 on the spline.
    /// </summary>
    public Vector2 trackRangeChain;
    public Vector2 trackRangeSlide;
    public Vector2 trackRangeStuck;
    public Vector2 trackRangeFinal;
    /// <summary>
    /// Progress gained per second in the Slide and Final stages: at 1 each stage takes about one
    /// second, at 0.5 about two.
    /// </summary>
    public float logSlideSpeed = 1f;
    public GameObject log;
    private Rigidbody _logRigidbody;
    public WaterWheelBehavior waterWheel;
    /// <summary>
    /// Last value pushed through the wheel's UpdateWheelProgress event; Update reads it only in the
    /// Chain stage.
    /// </summary>
    private float waterWheelProgress;
    [Header("Broken Track Piece")]
    public LogFlumeTrackPiece trackPiece;
    public bool moveCameraOnWaterWheelStart = true;
    public bool moveCameraOnLogLaunch = true;
    public ParticleSystem preTrackDripParticles;
    public ParticleSystem postTrackDripParticles;
    public GameObject postTrackWaterVolume;
    private LogFlumeState currentState;
    /// <summary>
    /// Shared by the Slide and Final stages; it is reset to 0 only when Stuck hands over to Final,
    /// so Final starts again from the beginning of its range.
    /// </summary>
    private float logSlideProgress;
    [Header("Log Launch Off Track")]
    public float logLaunchForce = 3f;
    public PolaroidCamera polaroidCam;
    /// <summary>
    /// Progress in the Final stage from which the polaroid camera is asked to shoot, until the
    /// launch at 1.
    /// </summary>
    public float photoShootThreshold = 0.75f;

    private void Start()
    {
        // The rigidbody is cached here because the launch in Update needs it without another
        // lookup.
        _logRigidbody = log.GetComponent<Rigidbody>();
        waterWheel.OnWheelRotationComplete += OnWaterWheelComplete;
        waterWheel.UpdateWheelProgress += UpdateWheelProgress;
        waterWheel.OnInitialBlast += OnWaterWheelStart;
        trackPiece.OnTrackFixed += OnTrackPieceFixed;
        // Starts in the disconnected look, with drips before the gap and no water volume past it,
        // until the track piece reports that it is fixed.
        SetBrokenTrackPieceState(false);
    }

    /// <summary>
    /// Switches the two drip particle systems and the downstream water volume together, so the
    /// visuals match whether water can flow past the broken piece.
    /// </summary>
    void SetBrokenTrackPieceState(bool trackPieceConnected)
    {
        if (trackPieceConnected)
        {
            postTrackDripParticles.Play();
            preTrackDripParticles.Stop();
            postTrackWaterVolume.SetActive(true);
        }
        else
        {
            postTrackDripParticles.Stop();
            preTrackDripParticles.Play();
            postTrackWaterVolume.SetActive(false);
        }
    }

    void Update()
    {
        float posOnSpline = 0f;
        // Initial and Stuck hold progress at 0, so the log rests at the start of the Stuck range.
        // Chain follows the wheel, and Slide and Final advance on their own with time.
        switch (currentState)
        {
            case LogFlumeState.Initial:
                posOnSpline = 0f;
                break;
            case LogFlumeState.Chain:
                posOnSpline = waterWheelProgress;
                break;
            case LogFlumeState.Slide:
                logSlideProgress += logSlideSpeed * Time.deltaTime;
                posOnSpline = logSlideProgress;
                // Slide ends at progress 1 and Stuck waits until the track piece is fixed.
                if (logSlideProgress >= 1)
                {
                    SetState(LogFlumeState.Stuck);
                }
                break;
            case LogFlumeState.Stuck:
                posOnSpline = 0f;
                // Polled every frame, so Final can begin even if the OnTrackFixed event fired
                // before this stage was reached.
                if (trackPiece.GetTrackFixed())
                {
                    SetState(LogFlumeState.Final);
                    logSlideProgress = 0;
                }
                break;
            case LogFlumeState.Final:
                logSlideProgress += logSlideSpeed * Time.deltaTime;
                posOnSpline = logSlideProgress;
                if (logSlideProgress >= 1)
                {
                    // At the end of Final the log is released. Its FallState freeze is cleared,
                    // the rigidbody turns non-kinematic, and it gets a velocity change of
                    // logLaunchForce along the log's forward axis. With the default 3, that is 3
                    // units per second regardless of mass.
                    log.GetComponent<FallState>().freezeUntilCamera = 0;
                    _logRigidbody.isKinematic = false;
                    _logRigidbody.AddForce(log.transform.forward * logLaunchForce, ForceMode.VelocityChange);
                    SetState(LogFlumeState.Complete);
                    if (moveCameraOnLogLaunch)
                    {
                        RM.cameraManager.NextCamera();
                    }
                }
                else if (logSlideProgress >= photoShootThreshold)
                {
                    // Reached only while progress lies in [photoShootThreshold, 1), because the
                    // launch branch takes priority. With the default 0.75 and speed 1, this covers
                    // roughly the last quarter second of Final, checked once per frame.
                    if(polaroidCam.GetCanShoot())
                    {
                        polaroidCam.DoTakePhoto();
                    }
                }
                break;
        }
        // In Complete the spline no longer places the log, leaving it to physics. This includes
        // the launch frame itself, so the log is not snapped again after AddForce.
        if(currentState != LogFlumeState.Complete)
        {
            UpdateLogPosition(currentState, posOnSpline);
        }
    }

    /// <summary>
    /// Picks the stage's range and lerps into it with t. Mathf.Lerp clamps t to 0..1, so overshoot
    /// such as 1.02 on the last slide frame maps to the range end. Initial ignores t and uses
    /// spline position 0.
    /// </summary>
    public void UpdateLogPosition(LogFlumeState state, float t)
    {
        float p = 0;
        switch(state)
        {
            case LogFlumeState.Initial:
                p = 0;
                break;
            case LogFlumeState.Chain:
                p = Mathf.Lerp(trackRangeChain.x, trackRangeChain.y, t);
                break;
            case LogFlumeState.Slide:
                p = Mathf.Lerp(trackRangeSlide.x, trackRangeSlide.y, t);
                break;
            case LogFlumeState.Stuck:
                p = Mathf.Lerp(trackRangeStuck.x, trackRangeStuck.y, t);
                break;
            case LogFlumeState.Final:
                p = Mathf.Lerp(trackRangeFinal.x, trackRangeFinal.y, t);
                break;
        }
        // Both position and rotation come from the same parameter, so the log stays aligned with
        // the track tangent as it moves.
        log.transform.position = trackSpline.GetPositionOnSpline(p);
        log.transform.rotation = trackSpline.GetOrientationOnSpline(p);
    }

    void SetState(LogFlumeState newState)
    {
        Debug.Log("Log Flume State changed to: " + newState);
        currentState = newState;
    }

    void UpdateWheelProgress(float progress)
    {
        waterWheelProgress = progress;
    }

    void OnWaterWheelStart()
    {
        SetState(LogFlumeState.Chain);
        if(moveCameraOnWaterWheelStart)
        {
            RM.cameraManager.NextCamera();
        }
    }

    void OnWaterWheelComplete()
    {
        SetState(LogFlumeState.Slide);
    }

    void OnTrackPieceFixed()
    {
        SetBrokenTrackPieceState(true);
    }

    /// <summary>
    /// Editor-only helper that draws the Chain, Slide and Final ranges when the debug flag is on.
    /// The spline null check lets it run before the field is assigned.
    /// </summary>
    void OnDrawGizmos()
    {
        if(debugVisualizeTrackRanges && trackSpline != null)
        {
            DrawRangeGizmo(trackRangeChain, Color.yellow);
            DrawRangeGizmo(trackRangeSlide, Color.white);
            DrawRangeGizmo(trackRangeFinal, Color.blue);
        }
    }

    /// <summary>
    /// Draws a line between the range's endpoints on the spline, with an upward ray at each end to
    /// mark where the stage starts and stops.
    /// </summary>
    void DrawRangeGizmo(Vector2 range, Color c)
    {
        Gizmos.color = c;
        Vector3 start = trackSpline.GetPositionOnSpline(range.x);
        Vector3 end = trackSpline.GetPositionOnSpline(range.y);
        Gizmos.DrawLine(start, end);
        Gizmos.DrawRay(start, Vector3.up);
        Gizmos.DrawRay(end, Vector3.up);
    }
}
