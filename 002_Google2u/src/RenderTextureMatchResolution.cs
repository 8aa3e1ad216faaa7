/*
 * Renders this camera into a screen-sized texture shown by darknessMask's material, and keeps the
 * camera matched to RM.mainCamera. Start launches Setup, which waits for the end of the frame,
 * builds the texture, wires the camera and the material, enables both and sets _setup. Update
 * copies position, rotation and field of view only once that flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RenderTextureMatchResolution : MonoBehaviour {

	private RenderTexture renderTexture;

	public GameObject darknessMask;
	private Material renderMat;

	private Camera _cam;

	private bool _setup = false;

	void Start () {

		StartCoroutine (Setup ());
	}

	IEnumerator Setup(){

		yield return new WaitForEndOfFrame ();
		_cam = GetComponent<Camera>();
		RenderTextureFormat rtFormat = (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf)) ? RenderTextureFormat.ARGBHalf : RenderTextureFormat.Default;
		renderTexture = new RenderTexture(Screen.width, Screen.height, 0, rtFormat);
		renderTexture.useMipMap = false;
		renderTexture.filterMode = FilterMode.Bilinear;
		renderTexture.antiAliasing = 2;
		renderTexture.anisoLevel = 1;
		_cam.targetTexture = renderTexture;

		renderMat = darknessMask.GetComponent<Renderer> ().material;
		renderMat.SetTexture ("_Texture", renderTexture);

		// Offset and scale follow the camera's viewport rect: a y of 0.1 and a height of 0.8 give
		// offset (0, 0.1) and scale (1, 0.8).
		renderMat.SetTextureOffset("_Texture", new Vector2(0,_cam.rect.y));
		renderMat.SetTextureScale("_Texture", new Vector2(1,_cam.rect.height));

		_cam.enabled = true;
		darknessMask.GetComponent<Renderer> ().enabled = true;

		_setup = true;
	}
	
	void Update () {

		if (_setup) {
			transform.position = RM.mainCamera.transform.position;
			transform.rotation = RM.mainCamera.transform.rotation;
			_cam.fieldOfView = RM.mainCamera.fieldOfView;
				
		}
	}
}
