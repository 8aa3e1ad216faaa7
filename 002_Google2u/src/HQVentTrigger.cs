/*
 * Hides its renderer at start and passes OnHit to the onVentHit event.
 */
using UnityEngine;

public class HQVentTrigger : MonoBehaviour
{

	public UnityEngine.Events.UnityEvent onVentHit;

	public void Start () {
		this.GetComponent<Renderer>().enabled = false;
	}

	public void OnHit ()
	{
		onVentHit.Invoke();
	}
}
