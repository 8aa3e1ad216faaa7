/*
 * Holds one camera reference, goalCam, and has no behaviour.
 */
using UnityEngine;

public class Swapper : MonoBehaviour {

	public Camera goalCam;
	
	
}
