/*
 * Scrolls a RawImage's texture by moving its UV rect each second by offset, e.g. 0.1 on x pans one
 * texture width every 10 s.
 */
using UnityEngine;

public class ScrollRawImage : MonoBehaviour {
	public Vector2 offset;
	private UnityEngine.UI.RawImage _rawImage;
	void Start () {
		_rawImage = GetComponent<UnityEngine.UI.RawImage> ();
	
	}
	void Update () {
		Rect rect = _rawImage.uvRect;
		rect.x += offset.x*Time.deltaTime;
		rect.y += offset.y*Time.deltaTime;
		_rawImage.uvRect = rect;
	}
}
