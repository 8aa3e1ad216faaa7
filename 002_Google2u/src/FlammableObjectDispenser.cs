/*
 * Launches copies of an inactive template object from a spawn point, either when hit by the hole
 * trigger or when SpawnObject is called. lastObject holds the latest copy and blocks any new spawn
 * while it is set.
 */
using UnityEngine;

public class FlammableObjectDispenser : MonoBehaviour
{
    public bool canBeTriggeredByHole;
    public GameObject obj;
    public Transform spawnPosition;
    public bool onlyLaunchOne = true;
    public float launchForce = 4f;
    public float launchTorque = 10f;
    Transform lastObject = null;
    public Animation anim;
    public string animName;

    void Start()
    {
        obj.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (lastObject != null)
        {
            if (lastObject.position.y <= -1f)
            {
                // The gate reopens once the copy falls below y = -1, unless onlyLaunchOne keeps it
                // shut.
                if (!onlyLaunchOne)
                {
                    lastObject = null;
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(canBeTriggeredByHole && other.gameObject.layer == LayerMask.NameToLayer("HoleTrigger"))
        {
            Debug.Log("hit hole");
            SpawnObject();
        }
    }

    public void SpawnObject()
    {
        // A destroyed copy also compares equal to null in Unity, which reopens the gate as well.
        if (lastObject == null)
        {
            AudioController.Play("Tick");
            GameObject character = Instantiate(obj, spawnPosition.position, Random.rotation);
            character.SetActive(true);
            // VelocityChange ignores mass, so every copy leaves at launchForce units per second
            // along the spawn point's forward.
            character.GetComponent<Rigidbody>().AddForce(spawnPosition.forward * launchForce, ForceMode.VelocityChange);
            character.GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * launchTorque);
            lastObject = character.transform;
            anim.Play(animName);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawRay(spawnPosition.position, spawnPosition.forward);
        Gizmos.DrawWireSphere(spawnPosition.position, 0.1f);
    }
}
