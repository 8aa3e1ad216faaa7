/*
 * Declares a component whose Start and Update do nothing.
 */
using UnityEngine;

public class HomeCamera : MonoBehaviour {

	void Start () {
	}

	void Update () {
	
	}
}
