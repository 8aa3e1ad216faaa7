/*
 * In Awake, destroys any object named GameMusic and keeps this object alive across scene loads.
 */
using UnityEngine;

public class MenuMusic : MonoBehaviour {
	void Awake () {
        GameObject game = GameObject.Find ("GameMusic");
        if (game) {
            Destroy (game);
        }
			DontDestroyOnLoad (gameObject);

		}

}
