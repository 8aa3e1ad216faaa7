/*
 * Draws a sagging rope with a LineRenderer between startPoint and endPoint. Start creates a
 * midpoint object and a three-node Spline set to linear mode. Each Update moves the midpoint with
 * midSpring toward a sag target, copies start, midpoint and end onto the spline nodes, then
 * samples the spline into the line's vertices.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class SimpleRope : MonoBehaviour {

	LineRenderer line;
	public int lineVertices = 10;

	public Transform startPoint, endPoint;
	private Transform _midPoint;
	public SpringVector3 midSpring;

	private Spline _spline;
	private Transform _splineStartNode, _splineMidNode, _splineEndNode;

	public float ropeLength = 5f;

	private float _balanceMod;

	void Start()
	{
		if (line == null) {
			line = GetComponent<LineRenderer> ();
		}

		_midPoint = new GameObject (name + " Midpoint").transform;
		_midPoint.parent = this.transform;
		_midPoint.position = Vector3.Lerp (startPoint.position, endPoint.position, 0.5f);

		// Position and target both start at the midpoint, so the spring begins there rather than
		// from its serialized values.
		midSpring.CurrentPos = _midPoint.position;
		midSpring.TargetValue = _midPoint.position;

		_spline = gameObject.AddComponent<Spline> ();
		_splineStartNode = _spline.AddSplineNode ().transform;
		_splineStartNode.name = name + " Spline Start Node";
		_splineStartNode.parent = this.transform;

		_splineMidNode = _spline.AddSplineNode ().transform;
		_splineMidNode.name = name + " Spline Mid Node";
		_splineMidNode.parent = this.transform;

		_splineEndNode = _spline.AddSplineNode ().transform;
		_splineEndNode.name = name + " Spline End Node";
		_splineEndNode.parent = this.transform;

		_spline.interpolationMode = Spline.InterpolationMode.Linear;
		_spline.updateMode = Spline.UpdateMode.FixedUpdate;

		line.positionCount = lineVertices;

	}

	void Update(){
		UpdateMidPoint ();
		UpdateSplinePositions ();
		UpdateLine ();
	}

	void UpdateLine(){

		// Samples sit at segment centers, (index + 0.5) / lineVertices, so 10 vertices give 0.05,
		// 0.15 … 0.95. The first and last samples are then replaced by the end nodes so the rope
		// meets its anchors exactly.
		_balanceMod = 1f / lineVertices * 0.5f;
		for(int index = 0; index < lineVertices; index++){
			
			float position = (float)index / (float)lineVertices + _balanceMod;
			Vector3 position3d = _spline.GetPositionOnSpline (position);

			if (index == 0) {
				position3d = _splineStartNode.position;
			} else if (index == lineVertices - 1) {
				position3d = _splineEndNode.position;
			}

			line.SetPosition (index, position3d);
		}
	}

	void UpdateMidPoint(){

		Vector3 straightLine = Vector3.Lerp (startPoint.position, endPoint.position, 0.5f);
		float currentLength = Vector3.Distance (startPoint.position, endPoint.position);
		// Sag shrinks as the ends move apart. With ropeLength 5 and the ends 3 apart, t is 0.6 and
		// lengthDiff is 2, lowering the midpoint by 1. At 5 or more apart the sag is 0, since
		// Mathf.Lerp clamps t.
		float lengthDiff = Mathf.Lerp (ropeLength, 0f, currentLength / ropeLength);
		straightLine.y -= lengthDiff * 0.5f;
		midSpring.TargetValue = straightLine;
		midSpring.Update();
		// Velocity is capped at a magnitude of 10 after each step, which limits how fast the
		// midpoint swings.
		midSpring.CurrentVelocity = Vector3.ClampMagnitude (midSpring.CurrentVelocity, 10f);
		_midPoint.position = midSpring.CurrentPos;
	}

	void UpdateSplinePositions(){
		
		_splineStartNode.position = startPoint.position;
		_splineMidNode.position = _midPoint.position;
		_splineEndNode.position = endPoint.position;
	}

	void OnDrawGizmosSelected () {
		if (startPoint != null) {
			Gizmos.DrawRay (startPoint.position, Vector3.up);
		}
		if (endPoint != null) {
			Gizmos.DrawRay (endPoint.position, Vector3.up);
		}
		if (startPoint != null && endPoint != null) {
			Gizmos.DrawRay(startPoint.position, (endPoint.position-startPoint.position).normalized * ropeLength);

			// In edit mode outside play, the line is drawn straight between the two points so the
			// rope shows in the Scene view. The first call only fetches the LineRenderer.
			if (Application.isEditor && !Application.isPlaying) {
				if (line == null) {
					line = GetComponent<LineRenderer>();
				} else {
					line.positionCount = 2;
					line.SetPosition (0, startPoint.position);
					line.SetPosition (1, endPoint.position);
				}
			}
		}
	}
}
