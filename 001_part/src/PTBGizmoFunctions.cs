/*
 * Static helpers that draw wireframe shapes with Gizmos.DrawLine, so they belong in gizmo drawing
 * callbacks and use whatever Gizmos.color the caller has set. Each helper takes unit point sets
 * from PTBShapePoints and scales them. Some also rotate the points so +Z points along an
 * orientation, and each then offsets them by a position. The WithTransform variants also map the
 * points from the given Transform's local space into world space. Consecutive points are then
 * joined with lines, and closed shapes use a modulo index to wrap the last point back to the
 * first.
 */
using UnityEngine;
	
[AddComponentMenu("")]
public class PTBGizmoFunctions : MonoBehaviour {
	
	public static float MaxGizmoSize = 50;
	
	public static void DrawPlane(Vector3 position, Vector3 orientation, Vector3 size) {
		// The shared point set is cloned so the changes below do not alter it.
		Vector3[] planePoints = PTBShapePoints.PlanePoints.Clone() as Vector3[];
		
		// This rotation turns +Z onto orientation. The steps run as scale, then rotate, then
		// translate, so size is applied along the unrotated axes.
		Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, orientation);
		
		for(int i=0; i<4; i++ )
		{
			//scale to size
			planePoints[i] = Vector3.Scale(planePoints[i], size);
			planePoints[i] = rotation * planePoints[i];
			planePoints[i] += position;
		}
		
		for(int i=0; i<4; i++) {
			// Wraps index 3 back to 0 to close the outline.
			int next = (i+1) % 4;
			Gizmos.DrawLine(planePoints[i], planePoints[next]);
		}
	}
	
	public static void DrawArc(Vector3 position, Vector3 orientation, float radius, float startRotation, float rotationAmount) {
		// The loops below assume the arc holds 64 points; they draw 63 segments and leave the arc
		// open.
		Vector3[] archPoints = PTBShapePoints.ArchPoints(startRotation, rotationAmount);
		Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, orientation);
		
		
		for(int i=0; i < 64; i++) {
			archPoints[i] *= radius;
			archPoints[i] = rotation * archPoints[i];
			archPoints[i] += position;
		}
		
		for(int i=0; i < 63; i++) {
			Gizmos.DrawLine (archPoints[i], archPoints[i+1]);
		}
	}
	
	/// <summary>
	/// Draws three 64-point rings, one for each named axis circle, each scaled by radius and
	/// centred on position.
	/// </summary>
	public static void DrawSphere(Vector3 position, float radius) {
		Vector3[] circlePoints1 = PTBShapePoints.XCirclePoints;
		Vector3[] circlePoints2 = PTBShapePoints.YCirclePoints;
		Vector3[] circlePoints3 = PTBShapePoints.ZCirclePoints;
		
		
		for(int i = 0; i < 64; i++)
		{
			circlePoints1[i] *= radius;
			circlePoints2[i] *= radius;
			circlePoints3[i] *= radius;
			
			circlePoints1[i] += position;
			circlePoints2[i] += position;
			circlePoints3[i] += position;
		}
		
		for(int i=0; i<64; i++) {
			int next = (i+1) % 64;
			Gizmos.DrawLine(circlePoints1[i], circlePoints1[next]);
			Gizmos.DrawLine(circlePoints2[i], circlePoints2[next]);
			Gizmos.DrawLine(circlePoints3[i], circlePoints3[next]);
		}
	}
	
	/// <summary>
	/// position and radius are in the transform's local space. TransformPoint then applies the
	/// transform's position, rotation and scale, so a non-uniform scale draws ellipses.
	/// </summary>
	public static void DrawSphereWithTransform(Vector3 position, float radius, Transform transform) {
		Vector3[] circlePoints1 = PTBShapePoints.XCirclePoints;
		Vector3[] circlePoints2 = PTBShapePoints.YCirclePoints;
		Vector3[] circlePoints3 = PTBShapePoints.ZCirclePoints;
		
		
		for(int i = 0; i < 64; i++)
		{
			circlePoints1[i] *= radius;
			circlePoints2[i] *= radius;
			circlePoints3[i] *= radius;
			
			circlePoints1[i] += position;
			circlePoints2[i] += position;
			circlePoints3[i] += position;
		}
		
		for(int i = 0; i < 64; i++)
		{
			circlePoints1[i] = transform.TransformPoint(circlePoints1[i]);
			circlePoints2[i] = transform.TransformPoint(circlePoints2[i]);
			circlePoints3[i] = transform.TransformPoint(circlePoints3[i]);
		}
		
		
		for(int i=0; i<64; i++) {
			int next = (i+1) % 64;
			Gizmos.DrawLine(circlePoints1[i], circlePoints1[next]);
			Gizmos.DrawLine(circlePoints2[i], circlePoints2[next]);
			Gizmos.DrawLine(circlePoints3[i], circlePoints3[next]);
		}
	}
	
	/// <summary>
	/// Draws two Y rings at plus and minus half the height. For example, height 2 places them at y
	/// = 1 and y = -1 about position.
	/// </summary>
	public static void DrawCylinder(Vector3 position, float radius, float height) {
		Vector3[] circlePoints1 =  PTBShapePoints.YCirclePoints;
		Vector3[] circlePoints2 =  PTBShapePoints.YCirclePoints;
		
		Vector3 offset = new Vector3(0, height*0.5f, 0);
		for(int i = 0; i < 64; i++)
		{
			circlePoints1[i] *= radius;
			circlePoints1[i] += offset;
			circlePoints1[i] += position;
			
			circlePoints2[i] *= radius;
			circlePoints2[i] += -offset;
			circlePoints2[i] += position;
		}
		
		for(int i=0; i<64; i++) {
			int next = (i+1) % 64;
			Gizmos.DrawLine(circlePoints1[i], circlePoints1[next]);
			Gizmos.DrawLine(circlePoints2[i], circlePoints2[next]);
		}
		
		// Indices 0, 16, 32 and 48 are quarter turns around a 64-point ring, giving four vertical
		// side edges.
		for(int i=0; i<4; i++) {
			Gizmos.DrawLine(circlePoints1[i*16], circlePoints2[i*16]);
		}
	}
	
	/// <summary>
	/// Works like DrawCylinder, but the finished points are also mapped from the transform's local
	/// space into world space.
	/// </summary>
	public static void DrawCylinderWithTransform(Vector3 position, float radius, float height, Transform transform) {
		Vector3[] circlePoints1 =  PTBShapePoints.YCirclePoints;
		Vector3[] circlePoints2 =  PTBShapePoints.YCirclePoints;
		
		Vector3 offset = new Vector3(0, height*0.5f, 0);
		for(int i = 0; i < 64; i++)
		{
			circlePoints1[i] *= radius;
			circlePoints1[i] += offset;
			circlePoints1[i] += position;
			
			circlePoints2[i] *= radius;
			circlePoints2[i] += -offset;
			circlePoints2[i] += position;
		}
		
		for(int i = 0; i < 64; i++)
		{
			circlePoints1[i] = transform.TransformPoint(circlePoints1[i]);
			circlePoints2[i] = transform.TransformPoint(circlePoints2[i]);
		}
		
		for(int i=0; i<64; i++) {
			int next = (i+1) % 64;
			Gizmos.DrawLine(circlePoints1[i], circlePoints1[next]);
			Gizmos.DrawLine(circlePoints2[i], circlePoints2[next]);
		}
		
		for(int i=0; i<4; i++) {
			Gizmos.DrawLine(circlePoints1[i*16], circlePoints2[i*16]);
		}
	}
	
	/// <summary>
	/// Expects eight cube points, with 0 to 3 on one face and 4 to 7 on the opposite face, scaled
	/// per axis by size.
	/// </summary>
	public static void DrawCube(Vector3 position, Vector3 size) {
		Vector3[] cubePoints = PTBShapePoints.CubePoints;
		for(int i =0; i < cubePoints.Length; i++)
		{
			cubePoints[i] = Vector3.Scale(cubePoints[i], size)+position;
		}
		
		for(int i = 0; i < 4; i++)
		{
			int next = (i+1) % 4;
			
			Gizmos.DrawLine(cubePoints[i], cubePoints[next]);
		}
		
		for(int i = 4; i < 8; i++)
		{
			// Keeps the second face's indices within 4 to 7; for example, i = 7 gives 8 % 4 + 4 =
			// 4.
			int next = (i+1) % 4 + 4;
			
			Gizmos.DrawLine(cubePoints[i], cubePoints[next]);
		}
		
		// Joins each corner to its counterpart on the other face.
		for(int i = 0; i < 4; i++) {
			
			Gizmos.DrawLine(cubePoints[i], cubePoints[i+4]);
		}
	}
	
	public static void DrawCubeWithTransform(Vector3 position, Vector3 size, Transform transform) {
		Vector3[] cubePoints = PTBShapePoints.CubePoints;
		for(int i =0; i < cubePoints.Length; i++)
		{
			cubePoints[i] = Vector3.Scale(cubePoints[i], size)+position;
			cubePoints[i] = transform.TransformPoint(cubePoints[i]);
		}
		
		for(int i = 0; i < 4; i++)
		{
			int next = (i+1) % 4;
			
			Gizmos.DrawLine(cubePoints[i], cubePoints[next]);
		}
		
		for(int i = 4; i < 8; i++)
		{
			int next = (i+1) % 4 + 4;
			
			Gizmos.DrawLine(cubePoints[i], cubePoints[next]);
		}
		
		for(int i = 0; i < 4; i++) {
			
			Gizmos.DrawLine(cubePoints[i], cubePoints[i+4]);
		}
	}
	
	public static void DrawArrow(float localScale, Vector3 localOrientation, Vector3 localPosition, Quaternion globalRotation, Vector3 globalPosition)
	{
		// Cloned so the shared cap points are not handed to TransformPoints directly.
		Vector3[] arrowPoints = PTBShapePoints.ArrowCapPoints.Clone() as Vector3[];
		
		arrowPoints = PTBShapePoints.TransformPoints(arrowPoints, localScale, localOrientation, localPosition, globalRotation, globalPosition);

		// Point 4 is joined to each of points 0 to 3, which then form a closed loop, giving a
		// four-sided pyramid outline.
		Gizmos.DrawLine(arrowPoints[4], arrowPoints[0]);
		Gizmos.DrawLine(arrowPoints[4], arrowPoints[1]);
		Gizmos.DrawLine(arrowPoints[4], arrowPoints[2]);
		Gizmos.DrawLine(arrowPoints[4], arrowPoints[3]);
		
		Gizmos.DrawLine(arrowPoints[0], arrowPoints[1]);
		Gizmos.DrawLine(arrowPoints[1], arrowPoints[2]);
		Gizmos.DrawLine(arrowPoints[2], arrowPoints[3]);
		Gizmos.DrawLine(arrowPoints[3], arrowPoints[0]);
	}
	
}
