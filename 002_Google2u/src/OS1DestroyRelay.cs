/*
 * Public Destroy removes every non-null component listed in componentsToDestroy.
 */
using UnityEngine;

public class OS1DestroyRelay : MonoBehaviour {

	public Component[] componentsToDestroy;

	public void Destroy () {
		for(int i = 0; i < componentsToDestroy.Length; i++)
			if(componentsToDestroy[i] != null)
				Destroy (componentsToDestroy[i]);
	}
}
