/*
 * A button that clones a random object from a list at the throw point. A tenth of a second later
 * it launches the clone with randomized force and torque, while the model plays its throw
 * animation and crosses back to idle.
 */
using UnityEngine;
using System.Collections;

public class TurtleToss : Button
{
	public Transform model;
	public AudioClip soundLaunch;
	public Transform[] objectsToToss;
	public Transform throwPosition;
	public float launchSpeed = 600;
	private bool canToss = true;
	private float resetTime = 1f;

	private void Start()
	{
	}

	public override void Do()
	{
		if (canToss)
		{
			Transform objectSpawn = objectsToToss[Random.Range(0, objectsToToss.GetLength(0))];
			Transform objectToLaunch = Instantiate(objectSpawn.transform);
			objectToLaunch.transform.position = throwPosition.position;
			objectToLaunch.GetComponent<Rigidbody>().WakeUp();
			StartCoroutine(LaunchObject(objectToLaunch));
		}
	}

	private IEnumerator LaunchObject(Transform newObject)
	{
		yield return new WaitForSeconds(0.1f);
		// Integer Random.Range returns -50 to 49, so the x force spans -150 to -51 and the z force
		// spans -250 to -151.
		newObject.GetComponent<Rigidbody>().AddForce(new Vector3(-100 + Random.Range(-50, 50), launchSpeed, -200 + Random.Range(-50, 50)));
		newObject.GetComponent<Rigidbody>().AddForce(Vector3.forward * 100);
		newObject.GetComponent<Rigidbody>().AddTorque(new Vector3(-25 + Random.Range(-10, 10), 10, -10 + Random.Range(-10, 10)));
		model.GetComponent<Animation>().Play("throw");
		model.GetComponent<Animation>().CrossFadeQueued("idle", 2, QueueMode.CompleteOthers);
		AudioSource.PlayClipAtPoint(soundLaunch, new Vector3(0, 0, 0));
		canToss = false;
		Invoke("ResetToss", resetTime);
	}

	private void ResetToss()
	{
		canToss = true;
	}
}
