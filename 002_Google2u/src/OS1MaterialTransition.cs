/*
 * Animates one shader property on each of several renderer materials toward a target float or
 * color. Initialize must run first to fetch the materials. Each coroutine captures the current
 * values through OnTransitionStart, eases from them toward the target over the given time, and
 * then writes the exact target.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OS1MaterialTransition {

	public OS1MaterialTransitionMaterial[] _mats;
	public bool useUnscaledTime;

	public void Initialize () {
		for(int i = 0; i<_mats.Length; i++){
			_mats[i].Init();
		}
	}

	public void SetFloat(float t){
		for(int i = 0; i<_mats.Length; i++){
			_mats[i].SetFloat(t);
		}
	}

	void OnTransitionStart(){
		for(int i = 0; i<_mats.Length; i++){
			_mats[i].OnTransitionStart();
		}
	}

	public IEnumerator SetFloat(float t, float time, TorvaBexEasing.EaseType easeType){
		OnTransitionStart();
		float timer = 0f;
		// Progress is timer/time passed through easeType. For example, a time of 0.5 and a timer
		// of 0.25 give a ratio of 0.5 before easing. The last frame can leave the timer past time,
		// so the loop after this one writes the target exactly.
		while(timer<=time){
			for(int i = 0; i<_mats.Length; i++){
				_mats[i].SetFloat(t,TorvaBexEasing.Ease(0f,1f,timer/time,easeType));
			}
			yield return 0f;
			// The timer advances after the yield, so the first frame uses a ratio of 0.
			timer += 1f * (useUnscaledTime?Time.unscaledDeltaTime:Time.deltaTime);
		}
		for(int i = 0; i<_mats.Length; i++){
			_mats[i].SetFloat(t);
		}
	}

	public IEnumerator SetColor(Color c, float time, TorvaBexEasing.EaseType easeType){
		OnTransitionStart();
		float timer = 0f;
		while(timer<=time){
			for(int i = 0; i<_mats.Length; i++){
				_mats[i].SetColor(c,TorvaBexEasing.Ease(0f,1f,timer/time,easeType));
			}
			yield return 0f;
			timer += 1f * (useUnscaledTime?Time.unscaledDeltaTime:Time.deltaTime);
		}
		for(int i = 0; i<_mats.Length; i++){
			_mats[i].SetColor(c);
		}
	}


	public void SetColor(Color c){
		for(int i = 0; i<_mats.Length; i++){
			_mats[i].SetColor(c);
		}
	}

	[System.Serializable]
	public class OS1MaterialTransitionMaterial {
		public Renderer _renderer;
		public int _matIndex;

		public Type _type;

		Material _mat;
		Color _colorStart;
		Color _colorTransition;
		float _floatStart;
		float _floatTransition;

		public Vector2 _floatRange = new Vector2(0f,1f);

		public string key;

		public void Init(){
			// This must run before any getter or setter, because they all read _mat.
			_mat = _renderer.materials[_matIndex];

			switch(_type){
				case Type.Color:
					_colorStart = _mat.GetColor(key);
					break;
				case Type.Float:
					_floatStart = _mat.GetFloat(key);
					break;
			}
		}

		public Color GetStartColor(){
			return _colorStart;
		}

		public float GetStartFloat(){
			return _floatStart;
		}

		public Color GetColor(){
			return _mat.GetColor(key);
		}

		public float GetFloat(){
			return _mat.GetFloat(key);
		}

		public void SetColor(Color newColor){
			_mat.SetColor(key,newColor);
		}

		public void SetColor(Color newColor, float transitionAmount){
			// Blends from the color captured at transition start, not from _colorStart.
			SetColor(Color.Lerp(_colorTransition,newColor,transitionAmount));
		}

		public void SetFloat(float t){
			_mat.SetFloat(key,_floatRange.Lerp(t));
		}

		public void SetFloat(float t, float transitionAmount){
			// Blends from the float captured at transition start toward t as mapped by
			// _floatRange.Lerp.
			_mat.SetFloat(key,Mathf.Lerp(_floatTransition,_floatRange.Lerp(t),transitionAmount));
		}

		public void OnTransitionStart(){
			switch(_type){
				case Type.Color:
					_colorTransition = _mat.GetColor(key);
					break;
				case Type.Float:
					_floatTransition = _mat.GetFloat(key);
					break;	
			}
		}

		public enum Type {
			Float,
			Color
		}
	}
}
