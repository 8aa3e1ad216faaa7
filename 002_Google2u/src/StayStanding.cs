using UnityEngine;

/// <summary>
/// Every turnFrequency seconds faces a fixed direction from its position when stayStanding is on.
/// </summary>
public class StayStanding : MonoBehaviour {
	public bool stayStanding = true;

	/// <summary>
	/// A fixed offset, so every turn faces the same world direction.
	/// </summary>
	Vector3 lookPoint = new Vector3(5, 0, 2);
	// Use this for initialization
	void Start () {
		InvokeRepeating ("NewDirection", 0, Globals.turnFrequency);
	}
	
	// Update is called once per frame
	void Update () {
		if (stayStanding) {
			if (gameObject.layer != Globals.deadLayer) {

			}
		}
	}

	void NewDirection()
    {
		if (stayStanding)
        {
			transform.LookAt (transform.position + lookPoint);
		}
	}
}
