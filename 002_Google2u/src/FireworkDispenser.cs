/*
 * Launches fireworks one at a time while spawning is enabled and the camera index is below a
 * threshold. A new firework is launched nextFireworkTime seconds after the previous one is gone or
 * has dropped below world y -5.
 */
using UnityEngine;

public class FireworkDispenser : MonoBehaviour {
    public GameObject firework;
    public Transform lastFirework;
    public Transform fireworkSpawnPoint;
    public bool canSpawnFirework = true;
    public float fireworkSpawnForce = 2f;
    private float nextFireworkTimer;
    public float nextFireworkTime = 1f;
    public int stopSpawningOnCameraIndex = 3;

    private void Update() {
        if (canSpawnFirework && RM.cameraManager.GetIndex() < stopSpawningOnCameraIndex) {
            // The timer only counts while there is no active firework. Time already counted is
            // kept when this condition stops holding, so a later wait can be shorter.
            if (lastFirework == null || lastFirework.position.y < -5f) {
                nextFireworkTimer += 1f * Time.deltaTime;
                if (nextFireworkTimer >= nextFireworkTime) {
                    nextFireworkTimer = 0f;
                    CreateFirework();
                }
            }
        }
    }
    public void CreateFirework() {
        AudioController.Play("Pop");
        Debug.Log("Creating firework");
        // The spawned firework takes the prefab's own rotation, not the spawn point's. It is
        // launched with a velocity change of fireworkSpawnForce along the spawn point's up axis.
        GameObject flyingFirework = Instantiate(firework, fireworkSpawnPoint.position, firework.transform.rotation);
        flyingFirework.GetComponent<Rigidbody>().AddForce(fireworkSpawnPoint.up * fireworkSpawnForce, ForceMode.VelocityChange);
        lastFirework = flyingFirework.transform;
    }
    private void OnDrawGizmosSelected() {
        // The ray's length equals the launch speed, showing both the direction and the strength of
        // the launch.
        Gizmos.DrawRay(fireworkSpawnPoint.position, fireworkSpawnPoint.up * fireworkSpawnForce);
    }
}
