/*
 * Keeps an object hidden until this rigidbody moves upward faster than 2 units per second. It then
 * launches the object from launchPoint; while the object stays active, no further launch happens.
 */
using UnityEngine;

public class SpawnObjectWhenKnocked : MonoBehaviour {

    public GameObject objToSpawn;
    public Transform launchPoint;
    public float launchForce = 3f;
    
    // Start is called before the first frame update
    void Start() {
        objToSpawn.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        if (!objToSpawn.activeSelf) {
            if (GetComponent<Rigidbody>().velocity.y > 2f) {
                Spawn();
            }
        }
    }

    public void Spawn() {
        objToSpawn.SetActive(true);
        // Zeroing velocity first gives every launch the same velocity change of launchForce along
        // launchPoint's forward.
        objToSpawn.GetComponent<Rigidbody>().velocity = Vector3.zero;
        objToSpawn.transform.position = launchPoint.position;
        objToSpawn.GetComponent<Rigidbody>().AddForce(launchPoint.forward * launchForce, ForceMode.VelocityChange);
        Debug.Log("Spawned object " + objToSpawn.name);
    }
}
