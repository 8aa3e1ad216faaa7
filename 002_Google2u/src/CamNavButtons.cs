/*
 * Switches a set of navigation button objects on or off together and draws blue editor lines to
 * each of them; every array entry must be assigned.
 */
using UnityEngine;

public class CamNavButtons : MonoBehaviour {

	public GameObject[] navButtons;

    public void SetNavButtons(bool state)
    {
        foreach (GameObject computerCamera in navButtons)
        {
            computerCamera.SetActive(state);
        }
    }

	void OnDrawGizmos () {
		if (navButtons.Length > 0) {
			Gizmos.color = Color.blue;
			foreach (GameObject nav in navButtons) {
				Gizmos.DrawLine(transform.position, nav.transform.position);
			}
		}
	}
}
