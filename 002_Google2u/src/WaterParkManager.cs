/*
 * Stages the ferris wheel crash that wrecks the castle. The wheel's start event puts the park into
 * the windup state and its completion event calls Explode. Explode starts ExplodeRoutine once, and
 * the routine detaches the wheel, flies it into castleHitPoint, bursts the fractured castle
 * chunks, launches police and fireworks, and finally frees the log flume scenery. Start collects
 * every fractured chunk's rigidbody so the routine can change drag and collision on all of them
 * together.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaterParkManager : MonoBehaviour
{
    public enum WaterParkState
    {
        Idle,
        FerrisWheelWindup,
        Explosion,
        Destroyed
    }

    public WaterWheelBehavior ferrisWheel;
    public GameObject[] ferrisWheelCars;
    public float _explosionForce = 8f;
    public float _explosionUpForce = 3f;
    /// <summary>
    /// Rigidbodies of every chunk of every fractured object, gathered in Start and used by
    /// SetChunkDrag and SetChunkCollision.
    /// </summary>
    private List<Rigidbody> _fracturedChunks = new List<Rigidbody>();
    /// <summary>
    /// Drag given to chunks at the moment of explosion, fading to 0 over _maxExplosionDragTime
    /// seconds.
    /// </summary>
    public float _maxExplosionDrag = 5f;
    public float _maxExplosionDragTime = 1f;
    private WaterParkState _waterParkState;
    [Tooltip("This is where the ferris wheel hits the castle")]
    public Transform castleHitPoint;
    [Tooltip("Use this to add force to the ferris wheel after it hits the castle")]
    public Vector3 ferrisWheelBounceVector;
    [Header("Castle Objects")]
    public FracturedObject[] fracturedObjects;
    /// <summary>
    /// Each entry pairs a firework prefab with its spawn point; the entries are spawned in array
    /// order near the end of the explosion.
    /// </summary>
    [SerializeField] private ParkFirework[] castleFireworks;
    [Serializable]
    private struct ParkFirework
    {
        public GameObject fireworkPrefab;
        public Transform fireworkLaunchPosition;
    }
    /// <summary>
    /// Each entry pairs a piece with a launch vector drawn as a gizmo ray; LaunchCastlePiece
    /// doubles the vector when it is applied.
    /// </summary>
    [SerializeField] private CastlePiece[] castlePieces;
    [Serializable]
    private struct CastlePiece
    {
        public GameObject piece;
        public Vector3 launchForce;
    }
    public GameCutscene castleCutscene;
    public GameObject logFlumeMountain;
    public WaterWheelBehavior logFlumeWaterWheel;
    public LauncherUnique policeLauncher;
    public float postFireworksDelay = 3f;
    public GameObject[] hideOnExplode;

    /// <summary>
    /// Non-null while the explosion sequence is running; it guards Explode against starting a
    /// second sequence and is cleared near the end of the routine.
    /// </summary>
    private Coroutine _explodeRoutine;
    private void Start()
    {
        ferrisWheel.OnInitialBlast += OnFerrisWheelInitialBlast;
        ferrisWheel.OnWheelRotationComplete += OnFerrisWheelComplete;
        for (int i = 0; i < fracturedObjects.Length; i++)
        {
            // Every chunk is expected to carry a Rigidbody, since the chunk lists read and write
            // drag and layer through it.
            for (int j = 0; j < fracturedObjects[i].ListFracturedChunks.Count; j++)
            {
                _fracturedChunks.Add(fracturedObjects[i].ListFracturedChunks[j].GetComponent<Rigidbody>());
            }
        }
    }

    private void Update()
    {
        switch (_waterParkState)
        {
            case WaterParkState.Idle:
                break;
            case WaterParkState.FerrisWheelWindup:
                UpdateFerrisWheelProgress(ferrisWheel.GetCompletionAmount());
                break;
            case WaterParkState.Explosion:
                break;
        }
    }

    private void SetState(WaterParkState newState)
    {
        _waterParkState = newState;
    }

    [Button(ButtonSizes.Small), DisableInEditorMode]
    public void Explode()
    {
        // A second call while the routine is running is ignored with a warning.
        if(_explodeRoutine != null)
        {
            Debug.LogWarning("Tried to explode twice");
            return;
        }
        _explodeRoutine = StartCoroutine(ExplodeRoutine());
        // Launching is turned off and its force locked for the rest of the sequence, the hole is
        // scaled up, and the listed objects are hidden; null entries are skipped.
        RM.abilitiesManager.SetLaunch(false, null);
        RM.abilitiesManager.SetLaunchForceLocked(true);
        RM.holeScale.ChangeScale(HoleScale.ScaleAction.up, 9);
        for (int i = 0; i < hideOnExplode.Length; i++)
        {
            if (hideOnExplode[i] != null)
            {
                hideOnExplode[i].SetActive(false);
            }
        }
    }

    private IEnumerator ExplodeRoutine()
    {
        castleCutscene.OnPlay();
        SetState(WaterParkState.Explosion);
        AudioController.Play("Ferris Wheel Break");
        RM.os1RumbleManager.RumbleStartPriority(0.2f);
        // This wait lets the windup sound and rumble play before the wheel breaks off.
        yield return new WaitForSeconds(1.38f);
        StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.ActionLines, 1f, 0.3f, TorvaBexEasing.EaseType.EaseOutExpo));
        Rigidbody _ferrisRigidbody = ferrisWheel.gameObject.GetComponent<Rigidbody>();
        ferrisWheel.BreakJoint();
        // While it flies to the castle, the wheel is kinematic so the ease fully controls its
        // path. The cars lose their hinges, become kinematic and are parented to the wheel so they
        // travel with it.
        _ferrisRigidbody.isKinematic = true;
        _ferrisRigidbody.GetComponent<FallState>().freezeUntilCamera = 999;
        for (int i = 0; i < ferrisWheelCars.Length; i++)
        {
            Destroy(ferrisWheelCars[i].GetComponent<HingeJoint>());
            ferrisWheelCars[i].GetComponent<Rigidbody>().isKinematic = true;
            ferrisWheelCars[i].transform.SetParent(ferrisWheel.transform);
        }
        RM.os1RumbleManager.RumbleStopPriority();
        bool translatingFerrisWheel = true;
        float ferrisWheelFlyTime = 0.25f;
        // The ease takes 0.25 seconds, and its completion callback clears the flag that the loop
        // below waits on.
        TorvaBexEasing.EasePositionTo(ferrisWheel.transform, castleHitPoint.transform.position, ferrisWheelFlyTime, TorvaBexEasing.EaseType.EaseInExpo, () =>
        {
            translatingFerrisWheel = false;
        });
        while (translatingFerrisWheel)
        {
            yield return null;
        }
        RM.cameraManager.Shake();
        RM.os1RumbleManager.Rumble_ImpactSmall();
        yield return new WaitForSeconds(0.3f);
        RM.os1RumbleManager.Rumble_ImpactHuge();
        AudioController.Play("Rock Break");
        RM.cameraManager.ShakeDirectional(20, Vector3.right);
        // After the impact pause the wheel goes back to physics, with its freeze cleared, and
        // bounces off by ferrisWheelBounceVector with a forward spin.
        _ferrisRigidbody.isKinematic = false;
        _ferrisRigidbody.GetComponent<FallState>().freezeUntilCamera = 0;
        _ferrisRigidbody.AddForce(ferrisWheelBounceVector, ForceMode.VelocityChange);
        _ferrisRigidbody.AddRelativeTorque(Vector3.right * 15f, ForceMode.VelocityChange);

        // Chunks are moved to the SelfCollision layer before bursting, so they can separate
        // without colliding with other objects right away.
        SetChunkCollision(false);
        for (int i = 0; i < fracturedObjects.Length; i++)
        {
            fracturedObjects[i].ExplodeChunks(_explosionForce, castleHitPoint.position, _explosionUpForce);
        }
        float dragTimer = 0;
        float dragTimeMax = _maxExplosionDragTime;
        // Drag fades linearly from _maxExplosionDrag to 0. With the defaults 5 and 1 second, drag
        // is 2.5 at 0.5 seconds, so chunks slow quickly at first and then fly freely. Collision
        // returns to the Default layer once 0.2 seconds have passed.
        while(dragTimer < dragTimeMax)
        {
            SetChunkDrag(Mathf.Lerp(_maxExplosionDrag, 0, dragTimer/ dragTimeMax));
            yield return null;
            dragTimer += Time.deltaTime * 1;
            SetChunkCollision(dragTimer > 0.2f);
        }
        policeLauncher.LaunchUnique();
        RM.cameraManager.Shake();
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < castleFireworks.Length; i++)
        {
            GameObject firework = Instantiate(castleFireworks[i].fireworkPrefab);
            firework.transform.position = castleFireworks[i].fireworkLaunchPosition.transform.position;
            // Each firework is spawned after a random gap of 0.1 to 0.3 seconds from the previous
            // one.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));
        }
        yield return new WaitForSeconds(postFireworksDelay);
        castleCutscene.OnStop();
        RM.cameraManager.NextCamera();
        // The action-line overlay fades out over 0.75 seconds while the camera advances past the
        // cutscene.
        StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.ActionLines, 0f, 0.75f, TorvaBexEasing.EaseType.EaseOutExpo));
        yield return null;
        SetState(WaterParkState.Destroyed);
        // Clearing the handle marks the sequence as finished. After this the routine frees the log
        // flume mountain and wheel, switches the music, stops every water volume from filling the
        // hole and, one frame later, turns off the water animation.
        _explodeRoutine = null;
        logFlumeMountain.GetComponent<FallState>().freezeUntilCamera = 0;
        logFlumeWaterWheel.BreakJoint();
        RM.musicManager.SetMusic(MusicTrack.slowguitar);
        RM.musicManager.StartMusic();
        var waterVolumes = FindObjectsOfType<WaterVolume>();
        for (int i = 0; i < waterVolumes.Length; i++)
        {
            waterVolumes[i].fillHole = false;
        }
        yield return null;
        RM.water.SetAnimation(false);
    }

    void SetChunkDrag(float drag)
    {
        for (int i = 0; i < _fracturedChunks.Count; i++)
        {
            _fracturedChunks[i].drag = drag;
        }
    }

    /// <summary>
    /// Chunk collision is toggled by layer: SelfCollision when false, Default when true.
    /// </summary>
    void SetChunkCollision(bool col)
    {
        for (int i = 0; i < _fracturedChunks.Count; i++)
        {
            if (!col)
            {
                _fracturedChunks[i].gameObject.SetLayer(LayerMask.NameToLayer("SelfCollision"));
            }
            else
            {
                _fracturedChunks[i].gameObject.SetLayer(LayerMask.NameToLayer("Default"));
            }
        }
    }

    /// <summary>
    /// Detaches the piece from its parent, clears its freeze and makes it non-kinematic, then
    /// applies twice its launch vector as a velocity change.
    /// </summary>
    void LaunchCastlePiece(CastlePiece p)
    {
        FallState f = p.piece.GetComponent<FallState>();
        f.freezeUntilCamera = 0;
        p.piece.transform.SetParent(null);
        f.GetRigidbody().isKinematic = false;
        f.GetRigidbody().AddForce(p.launchForce * 2, ForceMode.VelocityChange);
    }

    void OnFerrisWheelInitialBlast()
    {
        SetState(WaterParkState.FerrisWheelWindup);
    }

    void OnFerrisWheelComplete()
    {
        Explode();
    }

    void UpdateFerrisWheelProgress(float completion)
    {

    }

    void OnDrawGizmos()
    {
        if(castleHitPoint != null)
        {
            Gizmos.DrawLine(ferrisWheel.transform.position, castleHitPoint.position);
            Gizmos.DrawRay(castleHitPoint.position, ferrisWheelBounceVector);
        }
        // Draws each castle piece's launch vector from the piece's position.
        if(castlePieces.Length > 0)
        {
            for (int i = 0; i < castlePieces.Length; i++)
            {
                Gizmos.DrawRay(castlePieces[i].piece.transform.position, castlePieces[i].launchForce);
            }
        }
    }
}
