using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// surfaceObj is hidden at start and used as the drag-sound source in place of this object's own
/// Rigidbody.
/// </summary>
public class Draggable : MonoBehaviour
{
	public bool surface;
	public Rigidbody surfaceObj;

	public string dragLoop;
	public Rigidbody dragSoundSource;

	public UnityEvent onGrab;
	public UnityEvent onRelease;
		
	// Use this for initialization
	void Start()
	{
		if (surface && surfaceObj == null)
		{
			Debug.LogError("Draggable " + gameObject.name + " requires a surfaceObj");
		}

		if (surfaceObj)
		{
			surfaceObj.gameObject.SetActive(false);
		}

		// no dragSoundSource? use Rigidbody object this is attached to!
		if (!dragSoundSource)
		{
			// sound source on surface if applicable
			if (surfaceObj)
			{
				dragSoundSource = surfaceObj;
			}
			else
			{
				// May be null when this object has no Rigidbody.
				dragSoundSource = GetComponent<Rigidbody>();
			}
		}
	}
		
	public void OnGrab()
	{		
        // Invoke throws when the event is null, which can happen when this is added by script
        // without inspector setup.
        onGrab.Invoke();
	}

	public void OnRelease()
	{
        onRelease.Invoke();
	}
}
