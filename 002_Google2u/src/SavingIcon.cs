/*
 * Animates a saving indicator that registers itself as RM.savingIcon and starts hidden at zero
 * scale. StartSave grows it and holds it until EndSave, while SaveOneshot grows it and, once that
 * ease finishes, waits oneshotHoldTime real seconds before calling EndSave. Each transition stops
 * the previous ease, and every public call cancels a pending one-shot timer, so the latest call
 * wins.
 */
using UnityEngine;
using System.Collections;
public class SavingIcon : MonoBehaviour {

	public Transform icon;

	Coroutine oneShotTimerCoroutine;
	Coroutine sizeEase;
	
	Vector3 _startSize;
	
	public float oneshotHoldTime = 2;
	
	public float fadeTime = 1;

	void Start ()
	{
		RM.savingIcon = this;
		
		_startSize = icon.localScale;
		
		icon.localScale = Vector3.zero;
	}
	
	void PlaySaveTransition (bool fadeIn, bool usesOneShotTimer)
	{
		var startSize = _startSize;
		var easeType = TorvaBexEasing.EaseType.EaseOutBack;
		if (!fadeIn) {
			startSize = Vector3.zero;
			easeType = TorvaBexEasing.EaseType.EaseOutExpo;
		}

		if (sizeEase != null) {
			TorvaBexEasing.StopEase(icon, sizeEase);
		}

		sizeEase = TorvaBexEasing.EaseLocalScaleTo(icon, startSize, fadeTime, easeType,()=>
	                  {
						if (usesOneShotTimer)
							oneShotTimerCoroutine = StartCoroutine (StartOneShotTimer ());
				}, true);
	}
	
	IEnumerator StartOneShotTimer ()
	{
		yield return new WaitForSecondsRealtime (oneshotHoldTime);
		EndSave ();
	}
	
	public void SaveOneshot ()
	{
		// Both start calls do nothing while game UI is disabled, but EndSave still runs.
		if (Globals.disableGameUI)
			return;

		if (oneShotTimerCoroutine != null) {
			StopCoroutine (oneShotTimerCoroutine);
		}
			
		PlaySaveTransition (true, true);
	}
	
	public void StartSave ()
	{
		if (Globals.disableGameUI)
			return;
		
		if (oneShotTimerCoroutine != null) {
			StopCoroutine (oneShotTimerCoroutine);
		}
			
		PlaySaveTransition (true, false);
	}
	
	public void EndSave ()
	{
		if (oneShotTimerCoroutine != null) {
			StopCoroutine (oneShotTimerCoroutine);
		}

		PlaySaveTransition (false, false);
	}
}
