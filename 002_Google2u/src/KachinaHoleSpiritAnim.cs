/*
 * Plays the popup animation timeBeforeAnimation seconds after Start, and destroys its game object
 * timeBeforeDestroy seconds after Start.
 */
using UnityEngine;

public class KachinaHoleSpiritAnim : MonoBehaviour
{
    public float timeBeforeAnimation = 1f;
    public float timeBeforeDestroy = 6f;

    void Start()
    {
        Invoke("PlayAnimation", timeBeforeAnimation);
        Invoke("Destroy", timeBeforeDestroy);
    }

    void PlayAnimation ()
    {
        GetComponent<Animation>().Play("popup");
    }

    void Destroy () 
    {
        Destroy(gameObject);
    }
}
