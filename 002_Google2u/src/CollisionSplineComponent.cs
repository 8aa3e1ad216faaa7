/*
 * Bakes one spline into static box colliders: Bake clears and rebuilds a CollisionParent child,
 * flattens the nodes to y 0, and calls CreateCube once per segment, twice when a camera buffer is
 * wanted. Whether walls are camera or outer collision comes from the CameraCollision of the
 * CollisionSpline on this object's parent, so that parent must exist and carry one. Bake also
 * renames this object and creates a CollisionSky cube if none is found.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class CollisionSplineComponent : MonoBehaviour {

	public float SegmentWidth = .4f;
	public bool CreateCollisionBuffer = true;
	[ShowIf("CreateCollisionBuffer", true)]
	public float CollisionBufferOffsetDistance = 0.4f;
	[ShowIf("CreateCollisionBuffer", true)]
	public bool BuildOnRightHandSide = true;

	public CollisionLayer collisionLayer = CollisionLayer.HoleBlocker;

	/// <summary>
	/// Values are Unity layer indices; they are cast to int and assigned to GameObject.layer.
	/// </summary>
	public enum CollisionLayer {

		Default = 0,
		HoleBlocker = 26,
		Sky = 16,
		HoleDriver = 27,
		OnlyBlockHole = 28,
		SelfCollision = 24

	}

	/// <summary>
	/// Walls are centered at y 0, so an 80-unit height spans y -40 to 40.
	/// </summary>
	const float COLLISION_Y_SCALE = 80f;

	private void CreateCube(SplineSegment segment, GameObject clParent, bool asExterior = false) {

		// Find the camera collision controller, if any
		var setComponent = GetComponent<Transform>().parent.GetComponent<CollisionSpline>();
		var cameraController = setComponent.CameraCollision;

		GameObject newWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
		newWall.name = "CollisionWall";
		newWall.gameObject.isStatic = true;

		// Place it at the start and end nodes
		float xOffset = (segment.StartNode.Position.x + segment.EndNode.Position.x) / 2f;
		float zOffset = (segment.StartNode.Position.z + segment.EndNode.Position.z) / 2f;
		// The wall is centered at the segment midpoint: nodes at (0,0,0) and (4,0,2) give (2,0,1).
		newWall.GetComponent<Transform>().position = new Vector3(xOffset, 0f, zOffset);

		// Parent it to the container, and rotate it
		newWall.GetComponent<Transform>().parent = clParent.GetComponent<Transform>();
		// Facing the end node aligns the cube's z axis with the segment, so the z scale of
		// segment.Length below spans it.
		newWall.GetComponent<Transform>().LookAt(segment.EndNode.transform);

		// Resize it
		newWall.GetComponent<Transform>().localScale = new Vector3(SegmentWidth, COLLISION_Y_SCALE, segment.Length);

		var wallScript = newWall.AddComponent<CollisionWall>();
		newWall.layer = (int)collisionLayer;

		if (cameraController != null)
		{
			newWall.name += " Camera";
			newWall.GetComponent<MeshRenderer>().material = Resources.Load<Material>("Materials/CollisionCamera");
			newWall.GetComponent<MeshRenderer>().enabled = Globals.debugShowCameraCollision;

			// Buffer walls are shifted sideways after the rotation, so they run parallel to the
			// main wall.
			if (asExterior)
            {
				var subNodes = (segment.EndNode.Position - segment.StartNode.Position);
				// Up cross direction points to the right of travel: a segment along +z gives +x.
				var normalDir = Vector3.Cross(Vector3.up, subNodes.normalized);

				if (BuildOnRightHandSide)
					newWall.transform.position += normalDir * CollisionBufferOffsetDistance;
				else
					newWall.transform.position += normalDir * CollisionBufferOffsetDistance * -1;

				wallScript.IsExterior = true;
				// Buffer walls go on the Default layer whatever collisionLayer is set to.
				newWall.layer = (int)CollisionLayer.Default;

				newWall.name += "Buffer";
			}
		}
		else {
			newWall.name += " Outer";
			newWall.GetComponent<MeshRenderer>().material = Resources.Load<Material>("Materials/Collision");
			newWall.GetComponent<MeshRenderer>().enabled = Globals.debugShowCollision;
		}
	}

	public void Bake() {

		var setComponent = GetComponent<Transform>().parent.GetComponent<CollisionSpline>();
		var cameraController = setComponent.CameraCollision;

		Spline spline = GetComponent<Spline>();

		// Look to see if we already have a collision wall    
		Transform collisionParentObj = GetComponent<Transform>().Find("CollisionParent");

		// If we have an existing container then axe it
		if (collisionParentObj != null)
		{
			// Removing the old container first keeps repeated bakes from stacking duplicate walls.
			DestroyImmediate(collisionParentObj.gameObject);
		}

		// Create new collision parent object
		GameObject newCollisionParent = new GameObject();
		newCollisionParent.name = "CollisionParent";
		newCollisionParent.GetComponent<Transform>().parent = GetComponent<Transform>();
		newCollisionParent.AddComponent<CollisionWall>();

		// Flatten the spline nodes to y 0
		foreach (SplineNode node in spline.SplineNodes) {
			node.Position = new Vector3(node.Position.x, 0f, node.Position.z);
		}

		foreach (SplineSegment segment in spline.SplineSegments) {
			CreateCube(segment, newCollisionParent);

			if (cameraController != null && CreateCollisionBuffer)
			{
				CreateCube(segment, newCollisionParent, true);
			}
		}

		// Ensure this container's name is correct for the builder to find
		if (cameraController != null)
		{
			string camIndices = string.Empty;
			if (cameraController.cameras == null)
				camIndices = "0123456789";
			else
				for (int i = 0; i < cameraController.cameras.Length; i++)
					if (cameraController.cameras[i])
						camIndices += i.ToString();

			gameObject.name = camIndices + "Collision";
		}
		else
		{
			gameObject.name = "OuterCollision";
		}

		// Create the sky collision once, or reset its position
		GameObject skyObj = GameObject.Find("CollisionSky");
		if (skyObj == null)
		{
			// GameObject.Find returns whichever active CollisionParent it meets first, possibly
			// another spline's; if that container is later destroyed by a rebake, the sky goes
			// with it and is recreated on the next bake.
			GameObject skyParent = GameObject.Find("CollisionParent");
			GameObject newSky = GameObject.CreatePrimitive(PrimitiveType.Cube);
			newSky.name = "CollisionSky";
			newSky.gameObject.isStatic = true;
			newSky.transform.parent = skyParent.transform;
			// Height 40 puts the sky slab on top of the 80-unit walls.
			newSky.transform.position = new Vector3(0f, 40f, 0f);
			newSky.transform.localScale = new Vector3(100f, 0.4f, 100f);
			newSky.layer = (int)CollisionLayer.Sky;
			newSky.GetComponent<MeshRenderer>().material = Resources.Load<Material>("Materials/Collision");
		}
		else
		{
			skyObj.transform.position = new Vector3(0f, 40f, 0f);
		}
	}

}
