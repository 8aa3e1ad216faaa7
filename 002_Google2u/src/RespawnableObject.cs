/*
 * Marks a game object as respawnable. CheckRespawnable lets any caller test a game object and
 * respawn it on the spot if it has this component. OnRespawn moves the optional particles to the
 * object, plays them, and hands the object to the scene's ObjectRespawner, logging an error if
 * there is none.
 */
using UnityEngine;

public class RespawnableObject : MonoBehaviour
{
    public ParticleSystem particles;
    void Update()
    {
        
    }

    public void OnRespawn()
    {
        Debug.Log("Respawning " + gameObject.name);

        // The scene is searched on every respawn.
        var respawner = FindObjectOfType<ObjectRespawner>();

        if (respawner != null)
        {
            if (particles != null)
            {
                particles.transform.position = transform.position;
                particles.Play();
            }

            respawner.OnRespawn(gameObject);
        }
        else
        {
            Debug.LogError("Tried to respawn an object without an ObjectRespawner in the scene");
        }
    }

    public static bool CheckRespawnable (GameObject g)
    {
        RespawnableObject r = g.GetComponent<RespawnableObject>();
        if (r != null)
        {
            r.OnRespawn();
            // True means a respawn was attempted; false tells the caller the object lacks this
            // component.
            return true;
        }

        return false;
    }
}
