/*
 * Pulls an object into the hole once it touches a hole trigger and the hole scale is at least
 * minHoleScale. A short hop toward RM.holePos is followed by a 10 second sink below it, after
 * which the object is deactivated. In parallel, after 1.4 seconds, the object is added to
 * RM.holeContents if it has a FallState.
 */
using System.Collections;
using UnityEngine;

public class MoveOnHoleContact : MonoBehaviour
{
	private const float DEPTH = -66f;

	private Vector3 startPos;

	private bool moving;

	public float minHoleScale = 2f;

	private void Start()
	{
		startPos = base.transform.position;
	}

	private void OnTriggerEnter(Collider other)
	{
		// The moving flag lets collection start only once.
		if (!moving && other.gameObject.layer == LayerMask.NameToLayer("HoleTrigger") && RM.holeScale.GetScale() >= minHoleScale)
		{
			OnCollect();
		}
	}

	private void OnCollect()
	{
		moving = true;
		StartCoroutine(CollectRoutine());
	}

	private IEnumerator CollectRoutine()
	{
		StartCoroutine(HoleCollectRoutine());
		Vector3 targetPos = base.transform.position;
		float jumpTime = 0.12f;
		float jumpTimer = 0f;
		float jumpHeight = 0.3f;
		// The hop eases from the position recorded in Start toward 0.3 above the current height.
		// The loop stops at 75% of 0.12 seconds, about 0.09 seconds, so the ease never reaches its
		// peak.
		float jumpTarget = targetPos.y + jumpHeight;
		while (jumpTimer <= jumpTime * 0.75f)
		{
			targetPos = Vector3.Lerp(base.transform.position, RM.holePos, 6f * Time.deltaTime);
			targetPos.y = TorvaBexEasing.EaseOutSine(startPos.y, jumpTarget, jumpTimer / jumpTime);
			base.transform.position = targetPos;
			yield return 0;
			jumpTimer += Time.deltaTime;
		}
		float fallTime = 10f;
		float fallTimer = 0f;
		float fallHeight = targetPos.y;
		// The sink target drops a steady 9.81 units per second without accelerating, about 98
		// units over the 10 seconds. The object trails it at 15 × frame time per frame.
		float fallSpeed = 9.81f;
		while (fallTimer <= fallTime)
		{
			targetPos = Vector3.Lerp(base.transform.position, RM.holePos + Vector3.up * fallHeight, 15f * Time.deltaTime);
			base.transform.position = targetPos;
			yield return 0;
			fallTimer += Time.deltaTime;
			fallHeight -= fallSpeed * Time.deltaTime;
		}
		base.gameObject.SetActive(false);
	}

	private IEnumerator HoleCollectRoutine()
	{
		yield return new WaitForSeconds(1.4f);
		if ((bool)GetComponent<FallState>())
		{
			RM.holeContents.AddToHole(base.gameObject);
		}
	}
}
