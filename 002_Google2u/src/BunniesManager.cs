/*
 * Runs two scripted level events: a cutscene that holds the hole at a fixed spot until an outside
 * call ends it, and an earthquake that shakes a house object and then breaks it into chunks. Start
 * freezes the listed FallState objects, and only the earthquake routine unfreezes them, after the
 * break. The cutscene coroutine polls a flag that OnOrgySequenceComplete clears, so that call must
 * arrive for the routine to finish. In Normal level behavior it then advances the camera. Update
 * keeps the cutscene holder on the hole's position every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class BunniesManager : MonoBehaviour
{
    public GameCutscene orgyCutscene;
    public Transform orgyCutsceneHolder;
    public Transform holeCutscenePosition;

    public Transform carrotHouseHolder;
    
    public ParticleSystem carrotHouseBreakParticles;
    public FracturedObject carrotHouseFrac;
    public Animator carrotHouseAnimator;
    private const string carrotHouseAnimatorTrigger = "Earthquake";

    public FallState[] freezeFallStates;
    public GameObject[] setInactiveOnExplode;

    private CheckForNumberOfBunnies _buns;
    private bool _waitForOrgyComplete = true;

    public UnityEngine.Events.UnityEvent _onBreak;

    void Start()
    {
        _buns = FindObjectOfType<CheckForNumberOfBunnies>();

        for (int i = 0; i < freezeFallStates.Length; i++)
        {
            freezeFallStates[i].Freeze();
        }
    }
    
    public void OnPlayOrgyCutscene(float duration)
    {
        StartCoroutine(OrgyCutsceneRoutine());
    }

    IEnumerator OrgyCutsceneRoutine()
    {
        // Reset on every start, so a second play waits again instead of ending at once because of
        // an earlier completion.
        _waitForOrgyComplete = true;
        orgyCutscene.OnPlay();
        
        RM.holeMovement.DisableMovement(true);
        RM.holeMovement.SetCurrentTarget(holeCutscenePosition.position);

        // Each pass yields one frame, so the flag is checked once per frame until
        // OnOrgySequenceComplete clears it.
        while (_waitForOrgyComplete)
        {
            yield return 0;
        }
        orgyCutscene.OnStop();
        // In HQ behavior the camera is left where it is after the cutscene stops.
        if (_buns.behavior == CheckForNumberOfBunnies.LevelBehavior.Normal)
        {
            RM.cameraManager.NextCamera();
        }
    }

    public void OnOrgySequenceComplete()
    {
        _waitForOrgyComplete = false;
    }

    [DisableInEditorMode]
    [Button(ButtonSizes.Small)]
    public void StartEarthquake()
    {
        StartCoroutine(EarthquakeRoutine());
    }

    IEnumerator EarthquakeRoutine()
    {
        RM.os1RumbleManager.Rumble_ImpactSmall();
        AudioController.Play("sfx_earthquake_jump");
        RM.cameraManager.ShakeDirectional(150.0f, Vector3.down);
        
        carrotHouseAnimator.SetTrigger(carrotHouseAnimatorTrigger);
        // Lets the Earthquake trigger play for 0.75 s before playback is halted.
        yield return new WaitForSeconds(0.75f);
        carrotHouseAnimator.StopPlayback();
        yield return 0;

        // Unparented with its world position kept, so the shake and the fracture below are no
        // longer tied to the parent's transform.
        carrotHouseHolder.SetParent(null);
        
        carrotHouseBreakParticles.Play();
        RM.cameraManager.ShakeDirectional(150.0f, Vector3.up);
        AudioController.Play("sfx_earthquake_tremor");
        
        RM.os1RumbleManager.Rumble_Impact();
        
        float shakeTimeMax = 0.4f;
        float shakeTimer = 0.0f;

        Vector3 origPos = carrotHouseHolder.position;

        // The timer advances after each yielded frame, so about 0.4 s of frames each get a fresh
        // offset around the same original position rather than a drifting one.
        while (shakeTimer < shakeTimeMax)
        {
            Vector3 newPos = Utils.GetShakeOffsetPosition(origPos, 1.5f, 50.0f, 1.0f, 0.0f);
            Debug.Log(newPos);
            carrotHouseHolder.position = newPos;
            
            yield return 0;
            shakeTimer += 1.0f * Time.deltaTime;
        }

        for (int i = 0; i < setInactiveOnExplode.Length; i++)
        {
            setInactiveOnExplode[i].SetActive(false);
        }

        // Put back at the unshaken spot before the fracture starts.
        carrotHouseHolder.position = origPos;
        
        RM.cameraManager.ShakeDirectional(200.0f, Vector3.down);
        AudioController.Play("Rock Break");
        RM.os1RumbleManager.Rumble_ImpactHuge();

        // Unfreezing only after the break lets the objects frozen in Start fall along with the
        // collapsing chunks.
        for (int i = 0; i < freezeFallStates.Length; i++)
        {
            freezeFallStates[i].Unfreeze();
        }
        
        carrotHouseFrac.CollapseChunks();
        StartCoroutine(Extensions.ChunkDragSequence(carrotHouseFrac, 70f, 0.45f));

        _onBreak.Invoke();
    }

    private void Update()
    {
        // Runs every frame, whether or not a cutscene is playing.
        orgyCutsceneHolder.position = RM.holePos;
    }
}
