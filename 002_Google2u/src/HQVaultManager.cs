/*
 * Keeps a static flag across scene loads. OnSecretUnlocked raises the event and sets the flag. The
 * next Start then plays the vault door's open animation and clears the flag, so each unlock opens
 * the vault once.
 */
using UnityEngine;

public class HQVaultManager : MonoBehaviour
{
	public static bool secretUnlocked = false;

	public Animator vaultDoorAnimator;
	public UnityEngine.Events.UnityEvent onSecretUnlocked;

	void Start()
	{
		if (secretUnlocked)
		{
			vaultDoorAnimator.Play("vaultDoorOpen");
			ResetSecret();
		}
	}

	public void OnSecretUnlocked()
	{
		onSecretUnlocked.Invoke();
		secretUnlocked = true;
	}

	public void ResetSecret()
	{
		secretUnlocked = false;
	}

	public static void Unlock(){
		// Uses whichever HQVaultManager is found in the loaded scene.
		HQVaultManager m = GameObject.FindObjectOfType<HQVaultManager>();
		m.OnSecretUnlocked();
	}
}
