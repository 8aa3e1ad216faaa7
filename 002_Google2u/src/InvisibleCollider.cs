/*
 * Tags renderers by which of five Resources materials they use, and shows or hides them as groups.
 * The index of the matching material in _mats becomes the Type value, so the array and the enum
 * must stay in the same order. Start hides each renderer. SetAll shows or hides every instance or
 * one Type, and SetupComponentsInScene adds the component to each renderer that uses one of the
 * materials.
 */
using UnityEngine;

public class InvisibleCollider : MonoBehaviour {

	public enum Type{Collision, CollisionSky, CollisionCamera, CollisionCameraSky, Trigger}
	private Type _type;

	public static string[] _mats = new string[]{"Collision.mat","CollisionSky.mat", "CollisionCamera.mat", "CollisionCameraSky.mat", "DebugTrigger.mat"};

	private Renderer _renderer;
	public Renderer R{
		get{
			if (_renderer == null) {
				_renderer = GetComponent<Renderer> ();
			}
			return _renderer;
		}
		set{ _renderer = value; }
	}
		
	void Reset(){
		R = GetComponent<Renderer> ();
		UpdateType ();
	}

	/// <summary>
	/// Compares the shared material with each loaded material. A match at index i sets _type to
	/// (Type)i; no match only logs an error and leaves _type unchanged.
	/// </summary>
	public void UpdateType(){
		bool _success = false;

		Material[] mats = GetMats ();
		for (int i = 0; i < mats.Length; i++) {
			if (R.sharedMaterial == mats [i]) {
				_type = (Type)i;
				_success = true;
			}
		}

		if(!_success)
		Debug.LogError ("Are you sure this InvisibleCollider has a proper material? " + name);
	}

	void Start(){
		Set (false);
	}

	public void Set(bool on){
		R.enabled = on;
	}

	public static void SetAll(Type t, bool on){
		InvisibleCollider[] cols = FindObjectsOfType<InvisibleCollider> ();

		for (int i = 0; i < cols.Length; i++) {
			if (cols [i]._type == t)
				cols [i].Set (on);
		}
	}

	public static void SetAll(bool on){
		InvisibleCollider[] cols = FindObjectsOfType<InvisibleCollider> ();

		for (int i = 0; i < cols.Length; i++) {
				cols [i].Set (on);
		}
	}

	public static void SetupComponentsInScene(){

		Material[] mats = GetMats ();
		Renderer[] rends = FindObjectsOfType<Renderer> ();

		for (int i = 0; i < rends.Length; i++) {
			for (int j = 0; j < mats.Length; j++) {
				if (rends [i].sharedMaterial == mats [j]) {
					InvisibleCollider ic = rends [i].gameObject.GetComponent<InvisibleCollider> ();
					if (ic == null) {
						ic = rends [i].gameObject.AddComponent<InvisibleCollider> ();
						ic.Set (false);
					}
					ic.UpdateType ();
				}
			}
		}
	}

	public static Material[] GetMats(){
		Material[] mats = new Material[_mats.Length];
		for (int i = 0; i < _mats.Length; i++) {
			// Loads Materials/<name without .mat> from a Resources folder; a missing asset leaves
			// a null entry.
			mats [i] =  Resources.Load ("Materials/"+System.IO.Path.GetFileNameWithoutExtension(_mats[i]), typeof(Material))as Material;
		}
		return mats;
	}
}
