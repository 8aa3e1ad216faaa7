/*
 * Squashes and stretches a mesh along its Rigidbody's direction of travel without turning the mesh
 * itself. Start inserts a generated SquashHolder between this object and meshTransform. Each
 * Update turns the holder so its up axis follows velocity, maps squared speed to a target Y scale
 * that squashSpring eases toward, and sets X and Z opposite to Y. With keepChildrenUpright, the
 * mesh's descendants get their start world rotations back every frame.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class FauxSquashStretch : MonoBehaviour {

	[Tooltip("This must be a child object that contains the mesh as a child")]
	public Transform meshTransform;

	public SpringFloat squashSpring;
	public Vector2 velocityRange;

	private Vector3 meshStartScale;

	private Transform squashHolder;
	private Rigidbody _r;

	public float squashRatio=1.35f;
	public float yOffset;

	public bool keepChildrenUpright;
	private Transform[] contentChildren;
	private Quaternion[] contentChildrenStartRotations;

	private float rotationSpeed = 40.0f;

	void Start () {
		_r = gameObject.GetComponent<Rigidbody> ();
		meshStartScale = meshTransform.localScale;

		squashHolder = new GameObject ("SquashHolder").transform;
		squashHolder.SetParent (this.transform);
		squashHolder.localPosition = Vector3.zero;
		squashHolder.localRotation = Quaternion.identity;
		squashHolder.localScale = Vector3.one;

		meshTransform.SetParent (squashHolder);
		meshTransform.localPosition = Vector3.zero;

		if (keepChildrenUpright) {
			// GetComponentsInChildren includes meshTransform itself, so it is removed here.
			List<Transform> c = new List<Transform>(meshTransform.GetComponentsInChildren<Transform> ());
			c.Remove (meshTransform);
			this.contentChildren = c.ToArray ();

			contentChildrenStartRotations = new Quaternion[contentChildren.Length];

			for (int i = 0; i < contentChildren.Length; i++) {
				contentChildrenStartRotations [i] = contentChildren [i].rotation;
			}
		}
	}

	void Update(){

		// The mesh leaves the holder before the holder turns and rejoins it with its world pose
		// kept, so the new rotation aims only the squash axis and not the mesh. localScale is
		// reset afterwards because rejoining a rotated, scaled parent changes it.
		meshTransform.SetParent (this.transform);

		squashHolder.rotation = Quaternion.Slerp (squashHolder.rotation, _r.velocity == Vector3.zero ? Quaternion.identity : Quaternion.FromToRotation (Vector3.up, _r.velocity), rotationSpeed*Time.deltaTime);

		meshTransform.SetParent (squashHolder);
		meshTransform.localScale = meshStartScale;
		Vector3 pos = squashHolder.position;
		pos.y += yOffset;
		meshTransform.position = pos;

		//Do modifications in the Y axis

		float clampStretch = 1f + (1f - squashRatio);
		// velocityRange is compared with squared speed, so (0, 100) covers speeds 0 to 10. With
		// squashRatio 1.35, clampStretch is 0.65 and the target is (eased + 0.65) * 1.35, clamped
		// to 0.65..1.35. An eased 0 gives 0.8775, and anything from 0.35 up reaches 1.35.
		float stretchVal = TorvaBexEasing.Evaluate (TorvaBexEasing.EaseType.EaseInOutQuad, Mathf.InverseLerp (velocityRange.x,velocityRange.y , _r.velocity.sqrMagnitude));

		stretchVal += clampStretch;
		stretchVal *= squashRatio;
		stretchVal = Mathf.Clamp (stretchVal, clampStretch, squashRatio);

		squashSpring.TargetValue = stretchVal;

		squashSpring.Update ();

		Vector3 newScale = Vector3.one;
		newScale.y = squashSpring.CurrentValue;
		// X and Z mirror Y around 1: a Y of 1.35 gives 0.65, and a Y of 0.8775 gives 1.1225, with
		// a floor of 0.5.
		newScale.x = Mathf.Clamp (1f + (1f - newScale.y), 0.5f ,squashRatio);
		newScale.z = newScale.x;
		squashHolder.localScale = newScale;

		if (keepChildrenUpright) {
			//This works, but doesnt look good, since direction is based off velocity, instead of forward animation
			for (int i = 0; i < contentChildren.Length; i++) {
				contentChildren [i].rotation = contentChildrenStartRotations [i];
			}
		}
	}
}
