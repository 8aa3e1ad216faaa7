/*
 * Makes two joint transforms trail their rest positions on springs, so they lag behind jointRoot
 * as it moves. Each joint's local position is captured at Start, and every frame it is passed
 * through jointRoot.TransformPoint to give that spring's target.
 */
using UnityEngine;

public class FlourBag : MonoBehaviour {

	public Transform topJoint;
	public Transform bottomJoint;

	Vector3 topStartPos;
	Vector3 bottomStartPos;

	public Transform jointRoot;

	public SpringVector3 topSpring;
	public SpringVector3 bottomSpring;

	float clampDist = 1f;

	void Start () {
		topStartPos = topJoint.localPosition;
		bottomStartPos = bottomJoint.localPosition;

	}
	
	void Update () {
		topSpring.TargetValue = jointRoot.TransformPoint(topStartPos);
		bottomSpring.TargetValue = jointRoot.TransformPoint(bottomStartPos);

		topSpring.Update();
		bottomSpring.Update();

		float distance = Vector3.Distance(topSpring.CurrentPos, topSpring.TargetValue);
		// A spring that lags more than clampDist jumps halfway to its target, so 3 units behind
		// becomes 1.5.
		if(distance > clampDist) {
			topSpring.CurrentPos = Vector3.Lerp(topSpring.CurrentPos, topSpring.TargetValue, 0.5f);
		}

		float distanceB = Vector3.Distance(bottomSpring.CurrentPos, bottomSpring.TargetValue);
		if(distanceB > clampDist) {
			bottomSpring.CurrentPos = Vector3.Lerp(bottomSpring.CurrentPos, bottomSpring.TargetValue, 0.5f);
		}

		topJoint.position = topSpring.CurrentPos;
		bottomJoint.position = bottomSpring.CurrentPos;
	}
}
