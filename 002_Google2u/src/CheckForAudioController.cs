/*
 * In Awake, creates the AudioController prefab only if no object has that name; the clone is
 * renamed so later checks find it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckForAudioController : MonoBehaviour {
	public GameObject audioController;
	void Awake () {
		if (GameObject.Find ("AudioController") == null) {
			GameObject obj = (GameObject)Instantiate (audioController);
			obj.name = "AudioController";
		}
	}

}
