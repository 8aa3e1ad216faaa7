using UnityEngine;

/// <summary>
/// Tracks which of two rooms is current. Each call flips it.
/// </summary>
public class RoomSwapper : MonoBehaviour
{
	public Transform otherCamPosition;
	bool atOriginalPosition = true;
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		CheckForLevelSwapKey();
	}
	void CheckForLevelSwapKey()
	{
		if (Input.GetKeyDown(KeyCode.Z))
		{
		}
	}
	public void SwapLevel()
	{
		if(atOriginalPosition)
		{
			print("going to low room");
		}else
		{
			print("returning to top room");
		}
		// Toggled after logging, so the message describes the room being entered.
		atOriginalPosition = !atOriginalPosition;
	}
}
