/*
 * Swings a pair of doors to mirrored angles: the left door to minus 85 degrees and the right door
 * to plus 85 degrees around y when open, both to zero when closed. SetDoors waits 0.4 seconds,
 * toggles collision, eases over 0.4 seconds and plays sounds. SetDoorsForce snaps the rotation and
 * leaves collision and sound alone.
 */
using UnityEngine;
using System.Collections;

public class HQLabDoors : MonoBehaviour
{
	public Transform doorLeft;
	public Transform doorRight;
	public GameObject collision;

	public string sfxName;
	public string sfxEndName;

	public void SetDoors(bool open)
	{
		StartCoroutine(SetDoorsRoutine(open));
	}

	public void SetDoorsForce(bool open)
	{
		Vector3 goalRot = new Vector3(0, 85, 0);

		if (!open)
			goalRot = Vector3.zero;

		doorLeft.localRotation = Quaternion.Euler( goalRot * -1 );
		doorRight.localRotation = Quaternion.Euler( goalRot );
	}

	private IEnumerator SetDoorsRoutine( bool open )
	{
		yield return new WaitForSeconds( 0.4f );
		// The blocking collider is active only while the doors are closed.
		collision.SetActive( !open );
		Vector3 goalRot = new Vector3( 0, 85, 0 );

		if(!open)
			goalRot = Vector3.zero;

		TorvaBexEasing.EaseLocalRotationTo(doorLeft, Quaternion.Euler(-1*goalRot), 0.4f, TorvaBexEasing.EaseType.EaseOutExpo);
		TorvaBexEasing.EaseLocalRotationTo(doorRight, Quaternion.Euler(goalRot), 0.4f, TorvaBexEasing.EaseType.EaseOutExpo, delegate() {
			// An empty name skips the sound. The end sound plays when the right door's ease
			// finishes.
			if (sfxEndName != string.Empty)
				AudioController.Play(sfxEndName);
		});

		if (sfxName != string.Empty)
			AudioController.Play(sfxName);
	}
}
