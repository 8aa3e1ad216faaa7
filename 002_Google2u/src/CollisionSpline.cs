/*
 * Creates collision spline children, bakes them and draws editor gizmos for their walls.
 * CreateCollisionSplineComponent builds a linear two-node Spline with a CollisionSplineComponent,
 * parents it here and adds it to CollisionComponents. BakeAllComponents runs Bake on each non-null
 * entry of that list, then names this object after the cameras enabled in CameraCollision.
 * OnDrawGizmos walks the same list and draws each wall that has a mesh as a thin box beside it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionSpline : MonoBehaviour {

    /// <summary>
    /// Entries may be null; every loop here skips them.
    /// </summary>
    public List<CollisionSplineComponent> CollisionComponents = new List<CollisionSplineComponent>();
	/// <summary>
	/// When null, the walls count as outer collision: red gizmos and the name OuterCollision.
	/// </summary>
	public SetCollisionOnCameraMove CameraCollision;

    /// <summary>
    /// Draws builder's shapes in a frame 0.1 units to one side of the wall, using the wall's
    /// rotation and z scale but a fixed 0.05 by 0.2 x-y size; side is 1 for right and -1 for left.
    /// </summary>
    private void GizmoRotator(Transform localTransform, System.Action builder, int side = 1) {
        var scale = new Vector3(0.05f, 0.2f, localTransform.localScale.z);

        var setTrans = localTransform.position + localTransform.right * 0.1f * side;
        var multTrans = Matrix4x4.TRS(setTrans, localTransform.rotation, scale);

        // The previous matrix is restored after builder so later gizmos are not drawn in this
        // frame.
        var prevTrans = Gizmos.matrix;
        Gizmos.matrix *= multTrans;

        builder();

        Gizmos.matrix = prevTrans;
    }

    private void OnDrawGizmos() {
        var initColor = Gizmos.color;

        // OH GOD IT'S A TERRIBLE HACK TO FIGURE OUT IF I SHOULD BE DRAWING GIZMOS
        if (CameraCollision == null || CameraCollision.cameras == null || CameraCollision.cameras[Globals.debugCamIndex]) {

            foreach (var component in CollisionComponents) {

                if (component == null)
                    continue;

                foreach (var child in component.gameObject.GetComponentsInChildren<CollisionWall>()) {

                    // Only mesh walls are drawn; the CollisionParent container also carries
                    // CollisionWall but has no MeshFilter.
                    if (!!child.GetComponent<MeshFilter>()) {
                        if (CameraCollision == null)
                            Gizmos.color = Color.red;
                        else if (child.IsExterior)
                            Gizmos.color = Color.green;
                        else
                            Gizmos.color = Color.blue;

                        GizmoRotator(child.transform, () => {
                            Gizmos.DrawCube(Vector3.zero, Vector3.one);
                        }, component.BuildOnRightHandSide ? 1 : -1);
                    }
                }
            }
        }

        Gizmos.color = initColor;
    }

    /// <summary>
    /// Left-pads with one zero for each of 10, 100 and 1000 that num is below: 0 gives 0000, 42
    /// gives 0042, 1000 gives 1000.
    /// </summary>
    private string GetNodeName(int num) {
        string toRet = string.Empty;
        for (int i = 1; i < 4; i++) {
            if (num < Mathf.Pow(10, i)) {
                toRet += "0";
            }
        }
        return toRet + num.ToString();
    }

    private void SetupChildren(Spline spline) {

        GameObject[] createNodes = new GameObject[2];

        for (int i = 0; i < createNodes.Length; i++) {

            createNodes[i] = new GameObject();
            createNodes[i].name = GetNodeName(i);

            //Create child node and store it in master spline array
            createNodes[i].transform.parent = spline.transform;
            // Node 0 sits at local z -1.5 and node 1 at 3.5, a 5-unit straight segment.
            createNodes[i].transform.localPosition = (-Vector3.forward * 1.5f) + (Vector3.forward * i * 5f);

            createNodes[i].transform.localRotation = Quaternion.identity;
            createNodes[i].transform.localScale = Vector3.one;
            SplineNode node = createNodes[i].AddComponent<SplineNode>();
            spline.splineNodesArray.Add(node);
        }

    }

	public void BakeAllComponents()
	{
        foreach (CollisionSplineComponent component in CollisionComponents)
        {
			if (component == null)
				continue;

			component.Bake();

			if (CameraCollision != null)
			{
				string camIndices = string.Empty;
				// With no camera array, all digits 0 to 9 are used; otherwise cameras [true,
				// false, true] give 02Collision.
				if (CameraCollision.cameras == null)
					camIndices = "0123456789";
				else
					for (int i = 0; i < CameraCollision.cameras.Length; i++)
						if (CameraCollision.cameras[i])
							camIndices += i.ToString();

				gameObject.name = camIndices + "Collision";
			}
			else {
				gameObject.name = "OuterCollision";
			}
        }
	}

    public GameObject CreateCollisionSplineComponent() {
        //Setup new game object with proper pos
        GameObject newSpline = new GameObject();
        newSpline.name = "Collision Spline Component";
        // The object has no parent yet, so these set its world pose; assigning the parent below
        // keeps that world pose.
        newSpline.transform.localPosition = Vector3.zero;
        newSpline.transform.localRotation = Quaternion.identity;
        newSpline.transform.localScale = Vector3.one;

        //Add spline to game object
        Spline newSplineComponent = newSpline.AddComponent<Spline>();
        newSplineComponent.interpolationMode = Spline.InterpolationMode.Linear;
        SetupChildren(newSplineComponent);

        //Add this spline to collision builder component
        CollisionSplineComponent newConnectedSplineComponent = newSpline.AddComponent<CollisionSplineComponent>();

        //Nest under collisions object
        newSpline.transform.parent = transform;

        //Add to our list of components
        CollisionComponents.Add(newConnectedSplineComponent);

        return newSpline;
    }
}
