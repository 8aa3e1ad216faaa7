/*
 * Turns the platform's list of supported screen modes into distinct width and height choices for
 * an options menu, and applies a chosen size. Both lists are built lazily on first access. Each
 * SetResolution call cancels any change still in progress and runs a coroutine that sets
 * fullscreen, waits two frames, and corrects the size if it differs. Start registers the instance
 * in RM.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class OS1ResolutionManager : MonoBehaviour {
	
	List<Resolution> resolutions;

	public List<Resolution> Resolutions {
		get{ 
			if(resolutions == null){
				resolutions = new List<Resolution>(Screen.resolutions);
			}
			return resolutions;
		}
	}

	List<OS1Resolution> basicResolutions;

	/// <summary>
	/// Entries differing only in other fields, such as refresh rate, collapse into one, because
	/// Contains uses the width and height Equals below. For example, 1920x1080 at 60 Hz and at 144
	/// Hz give one entry.
	/// </summary>
	public List<OS1Resolution> BasicResolutions {
		get{ 
			if(basicResolutions == null){
				basicResolutions = new List<OS1Resolution>();
				for(int i = 0; i < Resolutions.Count; i++){
					OS1Resolution newElem = new OS1Resolution(Resolutions[i].width, Resolutions[i].height);
					if(!basicResolutions.Contains(newElem)){
						basicResolutions.Add(newElem);
					}
				}
			}
			return basicResolutions;
		}
	}

	void Start(){
		RM.os1ResolutionManager = this;
	}

	Coroutine _screenChangeRoutine;
	
	public void SetResolution(OS1Resolution res, bool fullscreen){
		SetResolution(res, fullscreen, null);
	}

	/// <summary>
	/// Only the latest request survives; the onComplete of a cancelled request never runs.
	/// </summary>
	public void SetResolution(OS1Resolution res, bool fullscreen, Action onComplete){
		if(_screenChangeRoutine != null){
			StopCoroutine(_screenChangeRoutine);
		}
		_screenChangeRoutine = StartCoroutine(WaitForScreenChange(res, fullscreen, onComplete));
	}

	public List<OS1Option<OS1Resolution>> GetResolutionOptions(){
		List<OS1Option<OS1Resolution>> newOptionsList = new List<OS1Option<OS1Resolution>>();
		for(int i = 0; i < BasicResolutions.Count; i++){
			OS1Option<OS1Resolution> newRes = new OS1Option<OS1Resolution>();
			// The label reads like "1280x720".
			newRes.nameValue = BasicResolutions[i].width + "x" + BasicResolutions[i].height;
			newRes.value = BasicResolutions[i];
			newOptionsList.Add(newRes);
		}
		return newOptionsList;
	}

	public OS1Resolution GetCurrentResolution(){
		OS1Resolution res = new OS1Resolution(Screen.currentResolution.width, Screen.currentResolution.height);
		return res;
	}
		
	/// <summary>
	/// When leaving fullscreen, a size one pixel smaller in each dimension is requested first.
	/// After two end-of-frame waits, the exact size is applied if the screen does not yet match it,
	/// and onComplete runs one frame later.
	/// </summary>
	IEnumerator WaitForScreenChange(OS1Resolution res, bool fullscreen, Action onComplete){
		if(Screen.fullScreen && !fullscreen){
			Screen.SetResolution(res.width - 1, res.height - 1, fullscreen);
		} 
		Screen.fullScreen = fullscreen;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if(Screen.width != res.width || Screen.height != res.height){
			Screen.SetResolution(res.width, res.height, fullscreen);
		}
		yield return 0;

		if(onComplete != null){
			onComplete();
		}

		_screenChangeRoutine = null;
	}
}

public class OS1Resolution{
	public int width;
	public int height;

	public OS1Resolution(int w, int h){
		width = w;
		height = h;
	}

	/// <summary>
	/// Two resolutions are equal when they have the same exact type, width and height.
	/// </summary>
	public override bool Equals(System.Object obj)
	{
		if (obj == null || GetType () != obj.GetType ()) {
			return false;
		} else {
			OS1Resolution comp = (OS1Resolution) obj;
			return width == comp.width && height == comp.height;
		}
	}

	/// <summary>
	/// Equal resolutions get equal hashes. Swapped sizes such as 800x600 and 600x800 share a hash
	/// but still compare unequal.
	/// </summary>
	public override int GetHashCode()
	{
		return width ^ height;
	}
}
