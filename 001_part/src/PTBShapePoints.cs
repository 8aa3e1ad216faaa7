using UnityEngine;

/// <summary>
/// Outline points of the unit gizmo shapes drawn by PTBGizmoFunctions. Every property builds a new
/// array, so callers may scale and move the points in place.
/// </summary>
public static class PTBShapePoints
{
	private const int CircleSegments = 64;

	/// <summary>64 points of the unit circle around the X axis (in the YZ plane).</summary>
	public static Vector3[] XCirclePoints
	{
		get { return Circle(Vector3.up, Vector3.forward); }
	}

	/// <summary>64 points of the unit circle around the Y axis (in the XZ plane).</summary>
	public static Vector3[] YCirclePoints
	{
		get { return Circle(Vector3.forward, Vector3.right); }
	}

	/// <summary>64 points of the unit circle around the Z axis (in the XY plane).</summary>
	public static Vector3[] ZCirclePoints
	{
		get { return Circle(Vector3.right, Vector3.up); }
	}

	/// <summary>
	/// The unit cube centred on the origin: points 0-3 are the back face (z = -0.5) and 4-7 the
	/// front face, point i+4 in front of point i.
	/// </summary>
	public static Vector3[] CubePoints
	{
		get
		{
			Vector3[] points = new Vector3[8];
			for(int i = 0; i < 4; i++)
			{
				Vector3 corner = Square(i);
				points[i] = new Vector3(corner.x, corner.y, -0.5f);
				points[i + 4] = new Vector3(corner.x, corner.y, 0.5f);
			}
			return points;
		}
	}

	/// <summary>The unit square in the XY plane, facing forward, corners in order around it.</summary>
	public static Vector3[] PlanePoints
	{
		get
		{
			Vector3[] points = new Vector3[4];
			for(int i = 0; i < 4; i++)
			{
				points[i] = Square(i);
			}
			return points;
		}
	}

	/// <summary>
	/// An arrow head pointing forward: points 0-3 are the corners of its base, one unit behind the
	/// tip, and point 4 is the tip at the origin.
	/// </summary>
	public static Vector3[] ArrowCapPoints
	{
		get
		{
			Vector3[] points = new Vector3[5];
			for(int i = 0; i < 4; i++)
			{
				points[i] = Square(i) + Vector3.back;
			}
			points[4] = Vector3.zero;
			return points;
		}
	}

	/// <summary>
	/// 64 points along the unit circle in the XY plane, from startRotation degrees (from the X axis
	/// toward Y) through rotationAmount degrees, both ends included.
	/// </summary>
	public static Vector3[] ArchPoints(float startRotation, float rotationAmount)
	{
		Vector3[] points = new Vector3[CircleSegments];
		for(int i = 0; i < CircleSegments; i++)
		{
			float angle = (startRotation + rotationAmount * i / (CircleSegments - 1)) * Mathf.Deg2Rad;
			points[i] = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
		}
		return points;
	}

	/// <summary>
	/// Places template points (modified in place and returned): scaled by localScale, turned so
	/// forward points along localOrientation, moved to localPosition, then turned by globalRotation
	/// and moved to globalPosition.
	/// </summary>
	public static Vector3[] TransformPoints(Vector3[] points, float localScale, Vector3 localOrientation, Vector3 localPosition, Quaternion globalRotation, Vector3 globalPosition)
	{
		Quaternion localRotation = Quaternion.FromToRotation(Vector3.forward, localOrientation);
		for(int i = 0; i < points.Length; i++)
		{
			Vector3 local = localRotation * (points[i] * localScale) + localPosition;
			points[i] = globalRotation * local + globalPosition;
		}
		return points;
	}

	/// <summary>Corner i (0-3) of the unit square in the XY plane, counter-clockwise.</summary>
	private static Vector3 Square(int i)
	{
		float x = (i == 1 || i == 2) ? 0.5f : -0.5f;
		float y = (i >= 2) ? 0.5f : -0.5f;
		return new Vector3(x, y, 0f);
	}

	/// <summary>The unit circle spanned by axis a (at angle 0) and axis b (at 90 degrees).</summary>
	private static Vector3[] Circle(Vector3 a, Vector3 b)
	{
		Vector3[] points = new Vector3[CircleSegments];
		for(int i = 0; i < CircleSegments; i++)
		{
			float angle = 2f * Mathf.PI * i / CircleSegments;
			points[i] = a * Mathf.Cos(angle) + b * Mathf.Sin(angle);
		}
		return points;
	}
}
