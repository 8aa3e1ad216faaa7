/*
 * Turns off the Renderer of every active object carrying tag t, skipping objects that have none.
 */
using UnityEngine;

public class HideTagAtRuntime : MonoBehaviour {

	public static void HideTag(string t){
		GameObject[] objs = GameObject.FindGameObjectsWithTag (t);
		for (int i = 0; i < objs.Length; i++) {
			if (objs [i].GetComponent<Renderer> ()) {
				objs [i].GetComponent<Renderer> ().enabled = false;
			}
		}
	}
}
