/*
 * Plays the inventory step. PlayInventory restarts a coroutine that waits for the camera to stop
 * moving and opens the window through the manager in RM. It then waits for the window to close and
 * triggers backButton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OS1InventoryPlayer : MonoBehaviour
{
	public ButtonToCam backButton;

	private void Start()
	{
		RM.os1InventoryPlayer = this;
	}

	private void Update()
	{

	}

	public void PlayInventory()
	{
		Debug.Log("Attempting to Playing message");
		// A repeat call restarts the sequence rather than running two at once.
		if (playInventoryRoutine != null) {
			StopCoroutine(playInventoryRoutine);
		}
		playInventoryRoutine = StartCoroutine(PlayInventoryRoutine());

	}

	private Coroutine playInventoryRoutine;

	private IEnumerator PlayInventoryRoutine()
	{
		while (RM.cameraManager.GetMoving()) {
			yield return 0;
		}

		RM.os1InventoryManager.SetInventoryWindow(true);

		while (RM.os1InventoryManager.GetIsInventoryActive()) {
			yield return 0;
		}

		OnInventoryComplete();
	}

	private void OnInventoryComplete()
	{
		backButton.Do();
	}
}
