/*
 * Makes this object follow a chosen parent transform without being its child in the hierarchy.
 * Start records offsets and starting poses once, so parent must be set before then, and Update
 * reapplies them every frame. Copy mode keeps constant position, Euler-rotation and local-scale
 * differences. True mode rebuilds the world pose from the parent's current position, rotation and
 * lossy scale, much as a real child would get it.
 */
using UnityEngine;

public class FakeChild : MonoBehaviour {
	public enum Type {Copy, True}

	public Type _type;
	public bool useScale = true;
	public bool useRotation = true;
	public bool usePosition = true;
	public Transform parent;
	
	Vector3 scaleOffset;
	Vector3 rotationOffset;
	Vector3 positionOffset;
	
	Vector3 startParentPosition;
	Quaternion startParentRotationQ;
	Vector3 startParentScale;
	
	Vector3 startChildPosition;
	Quaternion startChildRotationQ;
	Vector3 startChildScale;
	
	Matrix4x4 parentMatrix;
	
	void Start () {
	scaleOffset = parent.localScale - transform.localScale;
	rotationOffset = parent.rotation.eulerAngles - transform.rotation.eulerAngles;
	positionOffset = parent.position - transform.position;
	
	startParentPosition = parent.position;
	startParentRotationQ = parent.rotation;
	startParentScale = parent.lossyScale;
	
	startChildPosition = transform.position;
	startChildRotationQ = transform.rotation;
	startChildScale = transform.lossyScale;
	
	// Converts the child's starting world position into the parent's local space by undoing
	// translation, then rotation, then scale, so True mode can map it back through the parent's
	// current TRS matrix.
	startChildPosition = DivideVectors(Quaternion.Inverse(parent.rotation) * (startChildPosition - startParentPosition), startParentScale);
	}
	
	void Update () {
	if (_type == Type.Copy)
	{
	if (usePosition) transform.position = parent.position - positionOffset;
	if (useRotation) transform.rotation = Quaternion.Euler(parent.rotation.eulerAngles - rotationOffset);
	if (useScale) transform.localScale = parent.localScale - scaleOffset;
	}
	else if (_type == Type.True)
	{
	parentMatrix = Matrix4x4.TRS(parent.position, parent.rotation, parent.lossyScale);
	transform.position = parentMatrix.MultiplyPoint3x4(startChildPosition);
	
	// Applies only the parent's rotation change since Start to the child's starting rotation.
	transform.rotation = parent.rotation * Quaternion.Inverse(startParentRotationQ) * startChildRotationQ;
	
	if (useScale) transform.localScale = Vector3.Scale(startChildScale, DivideVectors(parent.lossyScale, startParentScale));
	
	}
	}
	
	/// <summary>
	/// Divides one component at a time; a zero component in den gives an infinite or NaN result on
	/// that axis.
	/// </summary>
	Vector3 DivideVectors(Vector3 num, Vector3 den)
	{
	return new Vector3(num.x / den.x, num.y / den.y, num.z / den.z);
	}
	
	void OnDrawGizmosSelected()
	{
	if (parent != null) Utils.DrawArrowLine(transform.position, parent.position, 0.25f, 20);
	}
}
