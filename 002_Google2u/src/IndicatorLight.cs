/*
 * Fades a material color from colorA toward colorB with a spring. SetTargetColor sets
 * colorSpring's target, clamped to 0..1. Each Update, while update is true, steps the spring and
 * writes the lerped color into the property named by colorName on this renderer's own material
 * instance.
 */
using UnityEngine;

public class IndicatorLight : MonoBehaviour {
	
	public SpringFloat colorSpring;

	public Color colorA = Color.green;
	public Color colorB = Color.red;

	private Renderer _renderer;
	private Material _mat;

	public string colorName = "_TintColor";

	public bool update = true;

	void Start(){
		_renderer = GetComponent<Renderer> ();
		_mat = _renderer.material;
	}

	void Update(){
		if (update) {
			colorSpring.Update ();
			Color c = Color.Lerp (colorA, colorB, colorSpring.CurrentValue);
			_mat.SetColor (colorName, c);
		}
	}

	public void SetTargetColor(float val){
		val = Mathf.Clamp01 (val);
		colorSpring.TargetValue = val;
	}

	public void SetCurrentColor(float val){
		colorSpring.CurrentValue = val;
	}

	public void SetColorA(Color c){
		colorA = c;
	}

	public void SetColorB(Color c){
		colorB = c;
	}
}
