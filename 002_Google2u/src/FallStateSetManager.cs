/*
 * Holds the level's FallStateSets and passes each collect or remove event to all of them, so one
 * FallState can count toward several sets. Setup must be called before OnCollect. ForceComplete
 * runs a set's completion by index and skips the membership check.
 */
using UnityEngine;
using System.Collections.Generic;

public class FallStateSetManager : MonoBehaviour {
	public List<FallStateSet> fallStateSets = new List<FallStateSet>();
	[HideInInspector]
	public bool drawViz;


	void OnDrawGizmos() {
		if (drawViz) {
			if (fallStateSets != null) {
				if (fallStateSets.Count > 0) {
					for (int i = 0; i < fallStateSets.Count; i ++) {
						fallStateSets[i].UpdateGizmos();
					}
				}
			}
		}
	}

	public void OnCollect(FallState newFallState) {
		for (int i = 0; i < fallStateSets.Count; i ++) {
			fallStateSets[i].TryCollect(newFallState);
		}
	}

	public void OnRemove(FallState newFallState) {
		for (int i = 0; i < fallStateSets.Count; i ++) {
			fallStateSets[i].TryRemove(newFallState);
		}
	}

	public void Setup() {
		for (int i = 0; i < fallStateSets.Count; i++)
		{
			fallStateSets[i].Setup();
		}
	}

	public void ForceComplete(int index)
	{
		fallStateSets[index].Complete();
	}
	
}
