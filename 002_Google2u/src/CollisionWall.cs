/*
 * Marks collision walls; IsExterior flags buffer walls offset beside a spline.
 */
using UnityEngine;

public class CollisionWall : MonoBehaviour {

	[HideInInspector]
	public bool IsExterior;

}
