/*
 * Tracks whether a pooled object may be handed out again. OnReused marks it busy and fires
 * onReset. OnReusable frees it after reusableTimer seconds, or at once when the timer is negative.
 */
using UnityEngine;
using UnityEngine.Events;

public class PoolableGameObject : MonoBehaviour
{
    public GameObjectPool pool;
    public UnityEvent onReset;

    private bool reusable = true;
    public float reusableTimer;

    public bool GetReusable()
    {
        return reusable;
    }

    public void SetReusable(bool r)
    {
        reusable = r;
    }

    public void OnReusable()
    {
        if (reusableTimer >= 0)
        {
            // Invoke looks up the method by its string name, so renaming Reusable would silently
            // stop the delayed release.
            Invoke("Reusable", reusableTimer);
        }
        else
        {
            reusable = true;
        }
    }

    void Reusable()
    {
        reusable = true;
    }

    public void OnReused()
    {
        reusable = false;
        onReset.Invoke();
    }
}
