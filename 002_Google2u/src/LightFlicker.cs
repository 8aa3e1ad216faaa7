/*
 * Oscillates the light's range by up to brightScale either side of baseRange, with angular
 * frequency xScale per second.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour {
	public Light _light;
	public float baseRange;
	public float brightScale = 1;
	public float xScale = 1;
	void Update () {
		float scaleSin = brightScale * Mathf.Sin (Time.time * xScale);
		_light.range = baseRange + scaleSin;
	}
}
