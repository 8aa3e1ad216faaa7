/*
 * Holds an inspector-editable list of CollisionSpline objects, with no behavior.
 */
using UnityEngine;

public class CollisionSplineParent : MonoBehaviour {

	public System.Collections.Generic.List<CollisionSpline> CollisionSplines = new System.Collections.Generic.List<CollisionSpline>();
}
