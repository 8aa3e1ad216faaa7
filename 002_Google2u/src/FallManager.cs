/*
 * Runs a falling scene: it plays the configured sound and, when playResults is set, swaps the desk
 * character for a delivery's falling prefab and starts the results intro after resultsDelay
 * seconds.
 */
using UnityEngine;

public class FallManager : MonoBehaviour
{
	public Transform characterHolder;
	public string fallingSound;

	public bool playResults = true;
	public float resultsDelay = 3f;	//in seconds

	// Use this for initialization
	void Start()
	{
		if (playResults)
		{
			Setup();
			Invoke("PlayResults", resultsDelay);
		}

		AudioController.Play(fallingSound);
	}

	private void PlayResults()
	{
		RM.results.PlayIntro();
	}
    
    private void Setup()
	{
		// Hide falling from desk character
		characterHolder.GetChild(0).gameObject.SetActive(false);

		// Instantiate custom character for this level
		int level = Mathf.Max(0, DataManager.GetCurrentDelivery() - 1);
		// The level is the current delivery minus one, clamped at zero: current 4 reads delivery
		// 3, and current 0 reads 0.
		OS1Delivery delivery = DataManager.GetDeliveryData(level);
		if (delivery.customerFallingPrefab != null)
		{
			GameObject c = Instantiate<GameObject>(delivery.customerFallingPrefab, characterHolder);
			c.transform.Zero();
			c.SetLayer(0, true);
		}
		else
		{
			Debug.LogWarning("Couldn't find a character falling prefab for "+delivery.name);
		}
	}
}
