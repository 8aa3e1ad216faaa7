/*
 * Controls a flash camera in three modes. In PlayerControlled mode it fires once per toss above
 * yShootThreshold and re-arms when it drops below zero. In PhotographerLoop mode it fires at
 * random intervals once the camera manager index is high enough. In ScriptControlled mode it fires
 * only on external DoTakePhoto calls. Each shot flashes, may stun the nearest photo subject in
 * range, and may eject a photo copy. The flash sphere's alpha is driven every frame by a spring.
 */
using System.Collections;
using UnityEngine;

public class PolaroidCamera : MonoBehaviour
{
	public enum Mode
	{
		ScriptControlled,
		PhotographerLoop,
		PlayerControlled
	}

	private bool canShoot = true;

	public GameObject flashCone;

	public GameObject flashSphere;

	public GameObject photoObj;

	public float yShootThreshold = 3f;

	public bool createPhoto = true;

	private Vector3 startPos;

	public SpringFloat flashSpring;

	private Material flashMat;

	public float flashMatMaxAlpha;

	private Rigidbody _r;

	public bool scriptControlled;

	public Vector2 photographerLoopShotTimeRange = new Vector2(2f, 6f);

	public bool canStun;

	public int minCameraForPhotographerLoop;

	/// <summary>
	/// This caps the total photos this camera creates. The count never goes down.
	/// </summary>
	public int maxPhotoObjects = 50;

	private int _currentPhotoObjects;

	public float shootDelay = 0.4f;

	public float photoDelay = 0.26f;

	public float photoLaunchForce = 1f;

	public float stunRange = 2f;

	public Mode _mode;

	private float photographerShotTimer;

	private float photographerShotTimeMax;

	private void Start()
	{
		flashCone.GetComponent<Renderer>().enabled = true;
		// Both the flash cone and the photo template stay inactive until needed. Photos are
		// spawned as active clones of the template.
		flashCone.SetActive(false);
		photoObj.SetActive(false);
		flashSphere.GetComponent<Renderer>().enabled = true;
		// Renderer.material gives this camera its own material instance, so fading its alpha
		// leaves other users of the material unaffected.
		flashMat = flashSphere.GetComponent<Renderer>().material;
		flashMatMaxAlpha = flashMat.GetColor("_TintColor").a;
		_r = GetComponent<Rigidbody>();
		startPos = base.transform.position;
		photographerShotTimeMax = Extensions.Random(photographerLoopShotTimeRange);
	}

	public void SetScriptControlled()
	{
		_mode = Mode.ScriptControlled;
	}

	public void SetPhotographerLoop()
	{
		_mode = Mode.PhotographerLoop;
	}

	public void SetPlayerControlled()
	{
		_mode = Mode.PlayerControlled;
	}

	private void Update()
	{
		if (_mode == Mode.PlayerControlled)
		{
			// canShoot re-arms only after the camera falls below zero height, so one toss produces
			// one photo.
			if (base.transform.position.y < 0f && !canShoot)
			{
				canShoot = true;
			}
			if (base.transform.position.y > yShootThreshold && canShoot && !_r.isKinematic)
			{
				DoTakePhoto();
			}
		}
		else if (_mode == Mode.PhotographerLoop && RM.cameraManager.GetIndex() >= minCameraForPhotographerLoop)
		{
			// In loop mode canShoot stays false, so GetCanShoot reports false while the loop runs.
			canShoot = false;
			photographerShotTimer += Time.deltaTime;
			if (photographerShotTimer > photographerShotTimeMax)
			{
				DoTakePhoto();
				// Each shot draws a new interval from photographerLoopShotTimeRange, by default
				// between 2 and 6 seconds.
				photographerShotTimeMax = Extensions.Random(photographerLoopShotTimeRange);
				photographerShotTimer = 0f;
			}
		}
		flashSpring.Update();
		Color color = flashMat.GetColor("_TintColor");
		color.a = flashSpring.CurrentValue;
		flashMat.SetColor("_TintColor", color);
	}

	public void DoTakePhoto()
	{
		StartCoroutine(TakePhoto());
	}

	private IEnumerator TakePhoto()
	{
		canShoot = false;
		flashCone.SetActive(true);
		Debug.Log("Flash");
		AudioController.Play("Camera Flash");
		Transform subject = null;
		if (_mode != Mode.PhotographerLoop)
		{
			// The closest object tagged photosubject, if any, is looked up before the flash.
			subject = Utils.FindClosestTransformWithTag(base.transform, "photosubject", false);
			if (subject != null && Vector3.Distance(base.transform.position, subject.position) < stunRange)
			{
				// The turn lasts 0.05 seconds less than the shot delay, 0.35 seconds by default,
				// so it ends before the shot.
				iTween.LookTo(base.gameObject, iTween.Hash("time", shootDelay - 0.05f, "looktarget", subject, "easetype", iTween.EaseType.easeOutQuad));
			}
		}
		yield return new WaitForSeconds(shootDelay);
		Debug.Log("Shoot");
		Color fadeColor = Color.white;
		fadeColor.a = 0.5f;
		CameraFade.StartAlphaFade(fadeColor, true, 1f);
		float torqueForce = 2f;
		if ((bool)_r)
		{
			_r.AddRelativeTorque(Random.onUnitSphere * torqueForce, ForceMode.VelocityChange);
		}
		flashCone.SetActive(false);
		if (canStun && _mode != Mode.PhotographerLoop)
		{
			// StunObject checks the range again, because the subject may have moved out during the
			// delay.
			StunObject(subject);
		}
		// The flash jumps to the material's original alpha, and the spring then decays it to zero
		// in Update.
		flashSpring.CurrentValue = flashMatMaxAlpha;
		flashSpring.TargetValue = 0f;
		if (createPhoto && _currentPhotoObjects < maxPhotoObjects)
		{
			_currentPhotoObjects++;
			yield return new WaitForSeconds(photoDelay);
			CreatePhoto();
		}
	}

	private void CreatePhoto()
	{
		// The photo appears 0.4 units in front of the lens and is pushed forward plus one unit
		// upward.
		GameObject photo = Object.Instantiate(photoObj, base.transform.position + base.transform.forward * 0.4f, base.transform.rotation);
		photo.SetActive(true);
		photo.GetComponent<Rigidbody>().AddForce(base.transform.forward * photoLaunchForce + Vector3.up, ForceMode.Impulse);
	}

	public void StunObject(Transform stunTarget)
	{
		// Stunning is skipped for a null target or one at stunRange or beyond. It is also skipped
		// when the target has no Stunnable component.
		if (!(stunTarget != null) || !(Vector3.Distance(stunTarget.position, base.transform.position) < stunRange))
		{
			return;
		}
		Stunnable stunnable = stunTarget.GetComponent<Stunnable>();
		if ((bool)stunnable)
		{
			stunnable.OnStun();
		}
	}

	public bool GetCanShoot()
	{
		return canShoot;
	}

	private void OnDrawGizmos()
	{
		Vector3 thresholdPos = base.transform.position;
		thresholdPos.y = yShootThreshold;
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(base.transform.position, thresholdPos);
		Utils.DrawCircle(thresholdPos, 0.1f);
		Gizmos.color = Color.grey;
		Gizmos.DrawWireSphere(base.transform.position, stunRange);
	}
}
