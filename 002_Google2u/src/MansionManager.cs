using System.Collections;
using System.Collections.Generic;
using UnityEngine;

///<Summary> Conatains and runs logic for the mansion falling </Summary>
public class MansionManager : MonoBehaviour
{
	/// <summary>
	/// The curtain tweens only its X scale, so closed is curtainEndScale and open is a scale of 1.
	/// </summary>
	[Header("Stun Mansion")]
	public Transform curtain;
	public float curtainEndScale;

	/// <summary>
	/// The window tweens between windowStartY (open) and windowEndY (closed) in local space.
	/// </summary>
	public Transform window;
	public float windowStartY;
	public float windowEndY;
	public Transform stunPos; //the position the hole should go at wehenever the mansion is stunned

	[Space]
	[Header("Track Objects")]
	public Transform[] trackObjects;

	[Space]
	[Header("Launch")]
	public float launchPower = 2;
	private bool _objectsFell;
	public Rigidbody[] objectsToLaunch;
	public Vector3 forceDirection;
	public ParticleSystem windowParticles;
	public ParticleSystem[] turnOffWhenWindowOpen;
	private bool _objectsLaunched;
	private bool _curtainIsClosed;

	
	void Start () 
	{
	}

	///<Summary> Launches objects and sends them falling </Summary>
	void LaunchObjects()
	{
		// The flag makes this run once even if both the debug key and the stun routine call it.
		if (!_objectsLaunched)
		{
			_objectsLaunched = true;
			
			AudioController.Play("Metal Break");
			for (int i = 0; i < objectsToLaunch.Length; i++)
			{
				//turn on the rigidbody so that they can fall and collide with the ground
				objectsToLaunch[i].GetComponent<Rigidbody>().isKinematic = false;
				//apply the launch
				objectsToLaunch[i].AddTorque(forceDirection.normalized * launchPower);
				// A random 0 to 2 is added per object so launched objects spread out instead of
				// moving as one.
				objectsToLaunch[i].AddForce(forceDirection.normalized * (launchPower + Random.Range(0.0f, 2)), ForceMode.VelocityChange);
			}
		}
	}

	private void OnDrawGizmosSelected()
	{
		// This reads element 0, so the gizmo needs at least one object to launch.
		Gizmos.DrawRay(objectsToLaunch[0].transform.position, forceDirection.normalized * launchPower);
	}

	///<Summary> handles the particles on the window being opened and closed </Summary>
	void SetWindowOpenObjects(bool state)
	{

		for (int i = 0; i < turnOffWhenWindowOpen.Length; i++)
		{
			if (state) turnOffWhenWindowOpen[i].Play();
			else turnOffWhenWindowOpen[i].Stop();
		}
	}

	///<Summary> tracks the objects check if it's time for them to launch </Summary>
	void Update () 
	{
		if (DebugControls.Key(KeyCode.C))
        {
			LaunchObjects();
        }

		// Once every tracked object is at or below Y 0 the fall is handled once, and _objectsFell
		// stops the check.
		if (!_objectsFell)
		{
			for (int i = 0; i < trackObjects.Length; i++)
			{
				//we return because it means not every item has hit the ground
				if (trackObjects[i].GetPositionY() > 0)
				{
					// Returning ends the whole Update for this frame, so no code may go after this
					// loop that has to run every frame.
					return;
				}
			}

			//if we've made it out of the loop without returning, that means all of the items have reached the ground
			StartCoroutine(OnObjectsFell());
		}
	}

	public Vector3 GetStunPosition()
	{
		return stunPos.position;
	}

	///<Summary> cleans things up after the objects have reached the ground </Summary>
	IEnumerator OnObjectsFell()
	{
		Debug.Log("Objects fell!");
		// The flag is set in the same frame the check passes, before the first yield, so the
		// coroutine starts only once.
		_objectsFell = true;
		
        RM.cameraManager.NextCamera();
		SetCurtain(false);
		yield return new WaitForSeconds(0.8f);
		SetWindow(true);
	}

	///<Summary> be honked at </Summary>
	public void OnStun()
	{
		// A stun does nothing unless the curtain is closed. It stays closed until OnObjectsFell
		// reopens it, so a second honk mid-sequence is ignored.
		if (_curtainIsClosed)
		{
			Debug.Log("Mansion Stunned");

			StartCoroutine(StunRoutine());
		}
	}


	/// <summary>
	/// The waits match the 0.8 second tweens, so the window only moves after the curtain has
	/// finished.
	/// </summary>
	IEnumerator StunRoutine()
    {
		yield return new WaitForSeconds(0.1f);
		SetCurtain(true);
		yield return new WaitForSeconds(0.8f);
		SetWindow(false);
		yield return new WaitForSeconds(0.32f);
		RM.cameraManager.Shake();

		LaunchObjects();
    }

	///<Summary> set the window to it's new position </Summary>
	void SetWindow(bool open)
	{
		// Particles listed in turnOffWhenWindowOpen play while the window is closed and stop when
		// it opens.
		SetWindowOpenObjects(!open);
		
		float targetY = windowStartY;
		if (!open)
		{
			targetY = windowEndY;
		}

        if (open)
        {
			windowParticles.Play();
        }

		iTween.MoveTo(window.gameObject, iTween.Hash("y", targetY, "time", 0.8f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));

		AudioController.Play("Click");
	}

	///<Summary> set the curtain to it's new scale </Summary>
	void SetCurtain(bool open)
	{
		_curtainIsClosed = !open;

		float targetX = curtainEndScale;
		if (open)
        {
			targetX = 1;
        }

		AudioController.Play("Slide", 0.5f, 0, 0);
		iTween.ScaleTo(curtain.gameObject, iTween.Hash("x", targetX, "time", 0.8f, "easetype", iTween.EaseType.easeOutQuad));
	}
}
