/*
 * Runs a one-shot coop sequence: the first chicken-tagged collider to enter the trigger is frozen
 * and parented to the elevator, the door slides shut, the camera advances, the elevator rises,
 * then the chicken model is swapped in and six eggs are thrown. Start must run first because it
 * records the rest positions that every lerp starts from and raises the door 1 unit to its open
 * spot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoopTrigger : MonoBehaviour
{
    public Transform elevator;
    private Vector3 elevatorStartPos;
    public Transform counterweight;
    public Transform chicken;
    public Transform door;
    private Vector3 doorStartPos;
    public float doorTime = 1;
    public float elevatorTime = 2.4f;
    /// <summary>
    /// Elapsed seconds for each slide; they are never reset, so a later run of EnterCoop finds them
    /// at their limits and jumps to the end positions.
    /// </summary>
    private float doorTimer;
    private float elevatorTimer;

    public GameObject eggPrefab;
    public Transform launchPoint;

    private int numEggs = 6;
    private int eggIndex = 0;
    private float eggDelay = 1f;
    private float launchForce = 3f;

    public GameObject chickenModel;
    public GameObject chickenModelInElevator;

    // Start is called before the first frame update
    void Start()
    {
        elevatorStartPos = elevator.localPosition;
        doorStartPos = door.localPosition;
        door.localPosition = doorStartPos + new Vector3(0, 1, 0);

        // The prefab field points at a template that stays hidden; each egg is an activated copy
        // of it.
        eggPrefab.SetActive(false);
        SetChickenModelVis(false);
        SetChickenModelInElevatorVis(false);
    }
    void SetChickenModelVis(bool state)
    {
        chickenModel.SetActive(state);
    }
    void SetChickenModelInElevatorVis(bool state)
    {
        chickenModelInElevator.SetActive(state);
    }

    // Update is called once per frame
    void Update()
    {
        if (DebugControls.Key(KeyCode.X))
        {
            StartCoroutine(EnterCoop());
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("chicken"))
        {
            // While the field holds a chicken, further chickens are ignored.
            if (chicken == null)
            {
                chicken = other.transform;
                StartCoroutine(EnterCoop());
                Debug.Log("Chicken enter");
            } 
        }
    }
    IEnumerator EnterCoop()
    {
        MoveChicken(true);
        SetChickenModelInElevatorVis(true);
        Vector3 elevMovePos = elevatorStartPos + new Vector3(0, 1.3f, 0);
        Vector3 doorMovePos = doorStartPos + new Vector3(0, 1, 0);

        while (doorTimer < doorTime)
        {
            // Slides from 1 unit above rest down to rest; with doorTime 1, after 0.5 s the door is
            // 0.5 units up.
            door.localPosition = Vector3.Lerp(doorMovePos, doorStartPos, doorTimer / doorTime);
            doorTimer += 1f * Time.deltaTime;
            yield return null;
        }
        // The loop ends before the blend reaches 1, so the end position is set exactly here.
        door.localPosition = doorStartPos;
        RM.cameraManager.NextCamera();
        while (elevatorTimer < elevatorTime)
        {
            // Rises 1.3 units; with elevatorTime 2.4, after 1.2 s the elevator is 0.65 units up.
            elevator.localPosition = Vector3.Lerp(elevatorStartPos, elevMovePos, elevatorTimer / elevatorTime);
            elevatorTimer += 1f * Time.deltaTime;
            yield return null;
        }
        elevator.localPosition = elevMovePos;
        Debug.Log("Finished");

        if (chicken != null)
        {
            chicken.gameObject.SetActive(false);
        }
        else
        {
            Debug.LogWarning("why is chicken null");
        }
        SetChickenModelVis(true);
        SetChickenModelInElevatorVis(false);
        StartCoroutine(LaunchEggs());

        yield return null;
    }
    private void MoveChicken(bool state)
    {
        // While riding, the chicken's fall and AI scripts are off and its body is kinematic so the
        // elevator carries it; false reverses this and drops the reference.
        chicken.GetComponent<FallState>().enabled = !state;
        chicken.GetComponent<AIBehavior>().enabled = !state;
        chicken.GetComponent<Rigidbody>().isKinematic = state;
        chicken.gameObject.SetActive(false);
        
        if (state)
        {
            chicken.position = elevator.position;
            chicken.parent = elevator;
        }
        else
        {
            chicken.parent = null;
            chicken = null;
        }
    }

    IEnumerator LaunchEggs()
    {
        while (eggIndex < numEggs)
        {
            var newObj = Instantiate(eggPrefab);
            newObj.SetActive(true);
            newObj.transform.position = launchPoint.position;
            // Impulse is random in 3 to 6 along the launch point's up axis, and eggs are spaced 1
            // to 2 seconds apart.
            newObj.GetComponent<Rigidbody>().AddForce(launchPoint.transform.up * Random.Range(launchForce, launchForce * 2), ForceMode.Impulse);
            eggIndex++;
            yield return new WaitForSeconds(Random.Range(eggDelay, eggDelay * 2));
        }
    }
}
