/*
 * Keeps one HUD object alive across scene loads, parked at (0, 999, 999), and destroys its
 * ButtonDeluxe children after every load.
 */
using UnityEngine;

public class HUDManager : MonoBehaviour {

	void Awake()
	{
		// bring into world space
		transform.position = new Vector3 (0f, 999f, 999f);
		DontDestroyOnLoad(gameObject); 
		
		// sceneLoaded is a static event, so OnDestroy must unsubscribe or the handler would
		// outlive this object.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;

		// turn all children back on
		foreach (Transform child in transform) 
		{
			child.gameObject.SetActive(true);
		}
	}

	void OnSceneLoaded (UnityEngine.SceneManagement.Scene scn, UnityEngine.SceneManagement.LoadSceneMode mode) {

		foreach (Transform child in transform) {
			if (child.GetComponent<ButtonDeluxe>() != null) {
				Destroy(child.gameObject);
			}
		}
	}

	void OnDestroy()
	{
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
	}
}
