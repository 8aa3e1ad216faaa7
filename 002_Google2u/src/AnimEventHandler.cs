/*
 * Lets animation clips trigger behaviour wired up in the inspector. Ten parameterless methods each
 * fire one fixed slot of the events array, and PlayParticles starts a particle system. The methods
 * share only these two serialized fields, and none depends on another being called first.
 */
using UnityEngine;

public class AnimEventHandler : MonoBehaviour {

	/// <summary>
	/// Slot N is fired only by InvokeEventN, so the array must hold at least N+1 entries before
	/// that method is called, or the index throws; InvokeEvent9 needs ten entries.
	/// </summary>
	public UnityEngine.Events.UnityEvent[] events;
    public ParticleSystem particles;

    public void PlayParticles()
    {
        particles.Play();
    }

	/// <summary>
	/// Every InvokeEventN method has this shape: a null slot logs a warning instead of invoking,
	/// while an empty but non-null UnityEvent invokes silently.
	/// </summary>
	public void InvokeEvent0(){
        if (events[0] != null)
        {
            events[0].Invoke();
        }
        else
        {
            Debug.LogWarning("No event");
        }
	}
    public void InvokeEvent1()
    {
        if (events[1] != null)
        {
            events[1].Invoke();
        }
        else
        {
            Debug.LogWarning("No event");
        }
    }
    public void InvokeEvent2()
    {
        if (events[2] != null)
        {
            events[2].Invoke();
        }
        else
        {
            Debug.LogWarning("No event");
        }
    }
    public void InvokeEvent3()
    {
        if (events[3] != null)
        {
            events[3].Invoke();
        }
        else
        {
            Debug.LogWarning("No event");
        }
    }
    public void InvokeEvent4()
    {
        if (events[4] != null)
        {
            events[4].Invoke();
        }
        else
        {
            Debug.LogWarning("No event");
        }
    }
    public void InvokeEvent5()
    {
        if (events[5] != null)
        {
            events[5].Invoke();
        }
        else
        {
            Debug.LogWarning("No event");
        }
    }
    public void InvokeEvent6()
    {
        if (events[6] != null)
        {
            events[6].Invoke();
        }
        else
        {
            Debug.LogWarning("No event");
        }
    }
    public void InvokeEvent7()
    {
        if (events[7] != null)
        {
            events[7].Invoke();
        }
        else
        {
            Debug.LogWarning("No event");
        }
    }
    public void InvokeEvent8()
    {
        if (events[8] != null)
        {
            events[8].Invoke();
        }
        else
        {
            Debug.LogWarning("No event");
        }
    }
    public void InvokeEvent9()
    {
        if (events[9] != null)
        {
            events[9].Invoke();
        }
        else
        {
            Debug.LogWarning("No event");
        }
    }
}
