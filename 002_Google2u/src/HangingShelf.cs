/*
 * Holds a hinged shelf shut until it is hit. Start locks the hinge with an added FixedJoint and
 * high friction. Either hit method removes that lock and makes the shelf frictionless. It swings
 * the prop to 90 degrees and, two seconds later, moves the shelf body to the SelfCollision layer.
 */
using System;
using System.Collections;
using UnityEngine;

public class HangingShelf : MonoBehaviour
{
	public HingeJoint shelfJoint;

	private FixedJoint _fixedJoint;

	public Transform shelfProp;

	public BoxCollider preCollision;

	private void Start()
	{
		// While this FixedJoint exists it pins the hinged body, so the HingeJoint cannot swing.
		_fixedJoint = shelfJoint.gameObject.AddComponent<FixedJoint>();
		SetShelfFriction(1f);
	}

	public void ForceShelfHit()
	{
		preCollision.enabled = false;
		SetShelfFriction(0f);
		UnityEngine.Object.Destroy(_fixedJoint);
		// This path snaps the prop straight to its open rotation with no sound, unlike
		// OnHitShelf's 0.4 second eased swing.
		shelfProp.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
		StartCoroutine(DisableShelfRoutine());
	}

	public void OnHitShelf()
	{
		preCollision.enabled = false;
		SetShelfFriction(0f);
		UnityEngine.Object.Destroy(_fixedJoint);
		AudioController.Play("Metal Break");
		TorvaBexEasing.EaseLocalRotationTo(shelfProp, Quaternion.Euler(new Vector3(0f, 90f, 0f)), 0.4f, TorvaBexEasing.EaseType.EaseOutExpo, delegate
		{
			AudioController.Play("Click");
		}, false);
		StartCoroutine(DisableShelfRoutine());
	}

	private IEnumerator DisableShelfRoutine()
	{
		yield return new WaitForSeconds(2f);
		// Only the shelf body itself changes layer, because includeChildren is passed as false.
		shelfJoint.gameObject.SetLayer(LayerMask.NameToLayer("SelfCollision"), false);
	}

	private void SetShelfFriction(float friction)
	{
		// A new material is made on each call. Above 0.5 the Maximum combine lets the shelf's
		// friction win against lower-friction contacts. At or below 0.5, Minimum lets the zero
		// friction win, so contacts slide.
		PhysicMaterial physicMaterial = new PhysicMaterial();
		if (friction > 0.5f)
		{
			physicMaterial.frictionCombine = PhysicMaterialCombine.Maximum;
		}
		else
		{
			physicMaterial.frictionCombine = PhysicMaterialCombine.Minimum;
		}
		physicMaterial.staticFriction = friction;
		physicMaterial.dynamicFriction = friction;
		shelfJoint.gameObject.GetComponent<Collider>().material = physicMaterial;
	}
}
