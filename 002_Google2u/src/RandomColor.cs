/*
 * Gives the renderer a color from colorSet, or a random HSV color when no set is assigned. The
 * color goes through a MaterialPropertyBlock, so the shared material is not modified.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RandomColor : MonoBehaviour {

	public RandomColorSet colorSet;

	public int materialIndex;

	private const string _colorPropertyName = "_Color";
	private Renderer _renderer;
	private MaterialPropertyBlock _block;
	private int _colorID;

	void Reset () {
		_renderer = GetComponent<Renderer>();
	}

	void Start () {
		if (!_renderer) {
			_renderer = GetComponent<Renderer>();
		}
		_colorID = Shader.PropertyToID(_colorPropertyName);
		_block = new MaterialPropertyBlock();
		AssignRandomColor();
	}

	/// <summary>
	/// Start must run first, since it creates _block and _colorID.
	/// </summary>
	public void AssignRandomColor () {
		Color c;
		if (colorSet) {
			c = colorSet.GetColor();
		} else {
			c = Random.ColorHSV();
		}
		_block.SetColor(_colorID, c);
		_renderer.SetPropertyBlock(_block);
	}
}
