using UnityEngine;

/// <summary>
/// Empty Start and Update; this component adds no behaviour.
/// </summary>
public class CameraShake : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
