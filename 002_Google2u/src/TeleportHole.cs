/*
 * Hides the hole, waits the given seconds, moves it to destination, then shows it and resets its
 * movement; a new call cancels any pending teleport.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeleportHole : MonoBehaviour
{
	public bool dummy;

	Coroutine timedTeleport;
	public Vector3 destination = Vector3.zero;
	public void TimedTeleport(float time)
	{
		if(timedTeleport != null)
		{
			StopCoroutine(timedTeleport);
		}
		timedTeleport = StartCoroutine(TimedTeleportRoutine(time));
	}

	IEnumerator TimedTeleportRoutine(float time)
	{
		RM.holeScale.Hide();
		yield return new WaitForSeconds(time);
		RM.holeMovement.TeleportTo(destination);
		RM.holeScale.Show();
		RM.holeMovement.ResetMod();

	}
	/// <summary>
	/// The gizmo marks the destination with a circle and a downward arrow.
	/// </summary>
	void OnDrawGizmos()
	{
		Utils.DrawCircle(destination, 0.44f);
		
		Utils.DrawArrowRay(destination + Vector3.up, Vector3.down, 0.34f);


	}
}
