using UnityEngine;

/// <summary>
/// Shows onMat while the body is falling faster than 0.1 units per second downward, and offMat
/// otherwise.
/// </summary>
public class PhysicsTester : MonoBehaviour
{
	public Material onMat;
	public Material offMat;

	// Use this for initialization
	void Start()
	{
		// Start off doing 0 physics stuff
		GetComponent<Renderer>().material = offMat;
	}

	// Update is called once per frame
	void Update()
	{
		if (GetComponent<Rigidbody>().velocity.y < -0.1f)
			GetComponent<Renderer>().material = onMat;
		else
			GetComponent<Renderer>().material = offMat;
	}
}
