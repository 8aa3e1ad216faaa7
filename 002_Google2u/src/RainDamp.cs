/*
 * Scales an object by 4 at Start, then by 1 + deltaTime/2 each frame. It lowers alpha by 0.01 per
 * second and destroys the object once its three-second life runs out.
 */
using UnityEngine;

public class RainDamp : MonoBehaviour {

	private float currentLife;
	private float lifetime = 3f;
	private float scale = 4f;

	void Start () {
		currentLife = lifetime;
		transform.localScale *= scale;
	}
	
	void Update () {
		currentLife -= 1f * Time.deltaTime;
		Color c = GetComponent<Renderer> ().material.color;
		c.a -= 1f * Time.deltaTime/100f;
		GetComponent<Renderer> ().material.color = c;

		transform.localScale *= (1f + Time.deltaTime/2f);

		if (currentLife < 0f) {
			DestroyImmediate (gameObject);
		}
	}
}
