/*
 * Draws a camera-facing halo quad whose alpha depends on viewing angle and, optionally, on
 * distance. Start puts the quad under a new holder that takes the quad's pose turned 180° about Y,
 * and gives the renderer a property block. Each LateUpdate turns the quad toward RM.camera, then
 * writes alpha, scale and color.
 */
using UnityEngine;

public class LightHalo : MonoBehaviour {

	public Transform quad;
	public float scale = 1f;
	public Color lightColor = Color.white;

	private Renderer quadRenderer;
	private bool isOn = true;

	private Transform holder;

	private MaterialPropertyBlock matBlock;

	/// <summary>
	/// lastScale starts at 0 and lastColor at clear black, so the defaults are pushed on the first
	/// LateUpdate. After that, scale and color are written only when they change.
	/// </summary>
	private float lastScale;
	private Color lastColor;

	public bool fadeByDistance;
	public float fadeCloserThanThis = 100;

	void Start(){
		
		holder = new GameObject ("Light Halo Holder_" + quad.name).transform;
		holder.position = quad.position;
		holder.rotation = quad.rotation;
		holder.parent = quad.parent;
		holder.Rotate(0f,180f,0f);

		quad.SetParent(holder);

		quadRenderer = quad.GetComponent<Renderer> ();

		matBlock = new MaterialPropertyBlock ();
		matBlock.SetColor ("_Color", lightColor);
		matBlock.SetFloat ("_Alpha", 1f);
		quadRenderer.SetPropertyBlock (matBlock);
	}

	void LateUpdate () {
		UpdateFaceCamera ();
		UpdateAlpha ();
		UpdateScale ();
		UpdateColor ();

		lastColor = lightColor;
		lastScale = scale;
	}

	void UpdateColor(){
		if (lightColor != lastColor) {
			matBlock.SetColor ("_Color", lightColor);
			quadRenderer.SetPropertyBlock (matBlock);
		}
	}

	void UpdateScale(){
		if (lastScale != scale) {
			quad.localScale = Vector3.one * scale;
		}
	}

	void UpdateAlpha(){
		if (isOn) {
			Vector3 dir = quad.position - RM.camera.position;
			// Because the holder was turned 180°, -holder.forward is the quad's starting forward.
			// dot is 1 when the camera-to-quad direction lies along that axis and 0 when it is
			// perpendicular.
			float dot = Vector3.Dot (-holder.forward, dir.normalized);
			float _a = TorvaBexEasing.EaseInOutExpo (0f, 1f, dot);
			if (fadeByDistance) {
				float dist = Vector3.Distance (RM.camera.position, transform.position);
				// With fadeCloserThanThis at 100, a distance of 50 feeds 0.5 and a distance of 100
				// or more feeds 1, so the halo fades as the camera nears this object.
				_a *= TorvaBexEasing.EaseInQuad (0f, 1f, Mathf.InverseLerp (0f, fadeCloserThanThis, dist));
			}
			matBlock.SetFloat ("_Alpha", _a);
		} else {
			matBlock.SetFloat ("_Alpha",0f);
		}
		quadRenderer.SetPropertyBlock (matBlock);
	}

	void UpdateFaceCamera(){
		quad.LookAt (RM.camera.position, Vector3.up);
		quad.Rotate(0f,180f, 0f);
	}

	void OnDrawGizmosSelected () {
		if (holder) {
			Gizmos.DrawRay (quad.position, holder.forward);
		}
	}

	void OnDrawGizmos(){
		Gizmos.DrawWireCube (quad.position, Vector3.one * 0.15f);
	}

	public void SetOn(bool newOn){
		this.isOn = newOn;
	}
}
