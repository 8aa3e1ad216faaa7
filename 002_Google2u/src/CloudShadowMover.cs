using UnityEngine;

/// <summary>
/// Wobbles a shadow around its start position; the random phases keep several instances out of
/// sync.
/// </summary>
public class CloudShadowMover : MonoBehaviour {
	private float xOffset;
	private float yOffset;
	private float dist = 0.08f;
	private float speed = 0.35f;
	public float intensity = 1;
	private Vector3 origPos = new Vector3();
	// Use this for initialization
	void Start () {
		origPos = transform.localPosition;
		xOffset = Random.value * 90f * Mathf.Deg2Rad;
		yOffset = Random.value * 90f * Mathf.Deg2Rad;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = transform.localPosition;
		// Sway is at most dist*intensity, 0.08 at intensity 1.
		pos.x = origPos.x + Mathf.Sin ((Time.time * (speed * intensity)) + xOffset) * (dist * intensity);
		transform.localPosition = pos;
		pos = transform.localPosition;
		// The Z sway runs at twice the X frequency with half the amplitude, and is based on
		// origPos.z.
		pos.z = origPos.z + Mathf.Sin ((Time.time * (speed * intensity)) * 2f + yOffset) * (dist * intensity) / 2f;
		transform.localPosition = pos;
	}
}
