/*
 * Hides the object at zero scale in Awake, then after timeBeforeScaleUp plays stretchSound at the
 * world origin and scales the object back to its original size over two seconds.
 */
using UnityEngine;

public class TitleShake : MonoBehaviour {

	public AudioClip stretchSound;

	Vector3 originalScale;

	public float timeBeforeScaleUp = 4;

	void Awake()
	{
		originalScale = transform.localScale;
		transform.localScale = new Vector3(0, 0, 0);
	}

	// Use this for initialization
	void Start ()
	{
		Invoke ("ScaleUp", timeBeforeScaleUp);
	}

	void Shake()
	{
		iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 1));
	}

	void ScaleUp()
	{
		AudioSource.PlayClipAtPoint(stretchSound, new Vector3(0,0,0));

		iTween.ScaleTo(this.gameObject, iTween.Hash("x", originalScale.x, "y", originalScale.y, "z", originalScale.z, "time", 2));
	}
}
