using UnityEngine;

public class RoomTransitionTrigger : MonoBehaviour
{
	public Transform destination;
	public Transform nextCam;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
	/// <summary>
	/// Only colliders tagged "bus" are moved. nextCam is not used here.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("bus"))
		{
			print("Bus has entered room transition trigger");
			RoomTransition(other.transform);
		}
	}

	void RoomTransition(Transform agent)
	{
		// Only the position is teleported, and the agent keeps its rotation.
		agent.position = destination.position;
	}
}
