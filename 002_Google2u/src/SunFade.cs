/*
 * Fades this renderer's material in as the sun sinks. It starts fully transparent, and while the
 * sun is below y = 4, alpha is mapped linearly from the sun's height: 1 at y = -11 and 0 at y = 3.
 */
using UnityEngine;

public class SunFade : MonoBehaviour {
	public Transform sun;
	// Use this for initialization
	void Start () {
		Color c = GetComponent<Renderer>().material.color;
		c.a = 0;
		GetComponent<Renderer>().material.color = c;
	}
	
	void FixedUpdate () {
		if(sun.position.y < 4){
			Color c = GetComponent<Renderer>().material.color;
			c.a = MapValue(-11, 3, 1, 0, sun.position.y);
			print(c.a);
			GetComponent<Renderer>().material.color = c;
		}
	}

	/// <summary>
	/// Linear remap without clamping. Example: a height of -4 gives 7/14 = 0.5, so alpha is 0.5; a
	/// height of 3.5 gives about -0.036.
	/// </summary>
	float MapValue(float inValLow, float inValHigh, float outValLow, float outValHigh, float inVal) {
		float a = inVal - inValLow;
		float b = inValHigh - inValLow;
		float c = a / b;
		float d = outValHigh - outValLow;
		float e = c * d;
		float f = outValLow + e;
		return f;
	}
}
