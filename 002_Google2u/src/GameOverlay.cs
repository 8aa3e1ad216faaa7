/*
 * Drives one overlay renderer through a float shader property on its own material instance; Init
 * must run before the setters, and the object is active only while the value is above 0.01.
 */
using UnityEngine;

[System.Serializable]
public class GameOverlay {

	public OS1OverlayManager.OverlayType type;
	public Renderer r;

	Material _mat;
	int propertyID;

	string propertyName = "_Amount";

	public void Init() {
		_mat = r.material;
		propertyID = Shader.PropertyToID(propertyName);
		SetProperty(0);
	}

	public void Reset() {
		SetProperty(0);
	}

	public void SetProperty(float t) {
		_mat.SetFloat(propertyID, t);
		r.gameObject.SetActive(t > 0.01f);
	}

	public float GetProperty() {
		return _mat.GetFloat(propertyID);
	}
}
