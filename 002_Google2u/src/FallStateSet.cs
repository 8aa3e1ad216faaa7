/*
 * Tracks a named group of FallStates and runs a completion action when they are all in the hole: a
 * camera move, a UnityEvent and a music change. Setup must run before TryCollect or TryRemove,
 * because those read the dictionary it builds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class FallStateSet {
	Dictionary<FallState, bool> _dict;

	public string setName = "New FSS";
	public int goToCamera;
	public List<FallState> fallStates = new List<FallState>();
	bool completed = false;
	public bool onlyCompleteOnce = true;
	public Color editorColor = Color.white;

	public MusicAction musicActionOnComplete;
    public MusicTrack newMusicTrack;

	public UnityEvent eventOnComplete;

	public void Setup() {
		_dict = new Dictionary<FallState, bool>();
		for (int i = 0; i < fallStates.Count; i ++) {
			// Adding the same FallState twice makes Dictionary.Add throw.
			_dict.Add(fallStates[i], false);
		}
	}

	public void TryCollect(FallState newFallState) {
		if (_dict.ContainsKey(newFallState)) {
			_dict[newFallState] = true;
			CheckComplete();
		}
	}

	public void TryRemove(FallState newFallState) {
		if (_dict.ContainsKey(newFallState)) {
			_dict[newFallState] = false;
		}
	}

	/// <summary>
	/// An uncollected entry blocks completion only if its object still exists and is active, or has
	/// mustBeActiveInSet; uncollected inactive objects are skipped. Example: A collected and B
	/// uncollected but inactive means the set completes.
	/// </summary>
	public void CheckComplete() {
		foreach (KeyValuePair<FallState, bool> kvp in _dict) {
			if (!kvp.Value) {
				if (kvp.Key.gameObject != null) {
					if (kvp.Key.gameObject.activeInHierarchy || kvp.Key.mustBeActiveInSet) {
						return;
					}
				}
				//make sure all items are inactive, game object might go inactive after being added at the last minute.
			}
		}


		Complete();
	}

	public void Complete() {
		
		// Runs once when onlyCompleteOnce is set, otherwise on every call; a negative goToCamera
		// skips the camera move.
		if (onlyCompleteOnce && !completed || !onlyCompleteOnce) {
			if (goToCamera >= 0) {
				RM.cameraManager.GoToCamera(goToCamera);
			}

			if (eventOnComplete != null) {
			    eventOnComplete.Invoke();
			}

			if (musicActionOnComplete == MusicAction.StartMusic)
            {
				if (newMusicTrack != MusicTrack.None)
                {
					RM.musicManager.SetMusic(newMusicTrack);
                }
                RM.musicManager.StartMusic();
                // StartMusic resets itself to None after it fires, so a repeat completion does not
                // restart the music.
                musicActionOnComplete = MusicAction.None;
            }
            else if (musicActionOnComplete == MusicAction.StopMusic)
            {
                RM.musicManager.StopMusic();
            }
            else if (musicActionOnComplete == MusicAction.SetTrack)
            {
                RM.musicManager.SetMusic(newMusicTrack);
            }
			completed = true;
		}
	}

	/// <summary>
	/// Marks each member collected, fires its collected events and then deactivates it.
	/// </summary>
	public void DebugComplete() {
		for (int i = 0; i < fallStates.Count; i ++) {
			fallStates[i].SetInHole(true);
			fallStates[i].OnCollected();
			fallStates[i].gameObject.SetActive(false);
		}
	}

	public void UpdateGizmos() {
		if (fallStates.Count > 0) {
			Gizmos.color = editorColor;
			Vector3 avgPosition = new Vector3(0, 0, 0);
			int divisor = 0;
			foreach (FallState fallState in fallStates) {
				if (fallState != null) {
					avgPosition += fallState.transform.position;
					divisor += 1;
				}
			}
			// The label sits at the average position of the non-null members, raised to y = 7,
			// with a line from each member to it.
			avgPosition /= divisor;
			avgPosition.y = 7;

			Utils.DrawText(GUI.skin, goToCamera + ". " + setName, avgPosition + Vector3.up, Color.white, 14, 0.25f);

			for (int i = 0; i < fallStates.Count; i ++) {
				if (fallStates[i] != null) {
					Vector3 dotPosition = fallStates[i].transform.position;
					dotPosition.y = 7;

					Utils.DrawText(GUI.skin, fallStates[i].name, fallStates[i].transform.position, Color.black, 8, 0);
					Gizmos.DrawLine(fallStates[i].transform.position, dotPosition);
					Gizmos.DrawRay(dotPosition, (avgPosition - dotPosition) * 0.8f);
					Gizmos.DrawIcon(fallStates[i].transform.position, "fallStateSetGizmo.psd", false);
				}
			}
		}
	}
}
