// Stand-in for the SuperSplines asset's Spline component (not the asset's code). Positions run through
// the nodes (Hermite: Catmull-Rom tangents; Linear: straight segments), parameterised by arc length 0..1.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
    public enum InterpolationMode
    {
        Hermite,
        Linear,
    }

    public enum RotationMode
    {
        None,
        Tangent,
    }

    public enum UpdateMode
    {
        DontUpdate,
        EveryFrame,
        FixedUpdate,
    }

    private const int Samples = 16;

    public List<SplineNode> splineNodesArray = new List<SplineNode>();
    public InterpolationMode interpolationMode = InterpolationMode.Hermite;
    public RotationMode rotationMode = RotationMode.Tangent;
    /// <summary>Kept as state: positions are re-read whenever a node has moved.</summary>
    public UpdateMode updateMode = UpdateMode.EveryFrame;

    private readonly List<SplineNode> nodes = new List<SplineNode>();
    private Vector3[] points = new Vector3[0];
    private float[][] arc = new float[0][];
    private float totalLength;
    private InterpolationMode builtMode;

    public SplineNode[] SplineNodes
    {
        get
        {
            Refresh(false);
            return nodes.ToArray();
        }
    }

    public SplineSegment[] SplineSegments
    {
        get
        {
            Refresh(false);
            SplineSegment[] segments = new SplineSegment[arc.Length];
            for (int i = 0; i < segments.Length; i++)
            {
                segments[i] = new SplineSegment(nodes[i], nodes[i + 1], arc[i][Samples]);
            }
            return segments;
        }
    }

    /// <summary>Creates a child node at the end of the spline and returns its GameObject.</summary>
    public GameObject AddSplineNode()
    {
        GameObject go = new GameObject("Spline Node");
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        splineNodesArray.Add(go.AddComponent<SplineNode>());
        return go;
    }

    public void UpdateSpline()
    {
        Refresh(true);
    }

    public Vector3 GetPositionOnSpline(float param)
    {
        Refresh(false);
        if (points.Length < 2)
        {
            return points.Length == 1 ? points[0] : transform.position;
        }
        float u = Locate(param, out int segment);
        return Point(segment, u);
    }

    public Vector3 GetTangentToSpline(float param)
    {
        Refresh(false);
        if (points.Length < 2)
        {
            return Vector3.forward;
        }
        float u = Locate(param, out int segment);
        Vector3 d = Derivative(segment, u);
        return d.sqrMagnitude > 0f ? d.normalized : (points[segment + 1] - points[segment]).normalized;
    }

    public Quaternion GetOrientationOnSpline(float param)
    {
        Refresh(false);
        if (points.Length < 2)
        {
            return points.Length == 1 ? nodes[0].Rotation : transform.rotation;
        }
        float u = Locate(param, out int segment);
        Quaternion blend = Quaternion.Slerp(nodes[segment].Rotation, nodes[segment + 1].Rotation, u);
        if (rotationMode == RotationMode.None)
        {
            return blend;
        }
        Vector3 tangent = GetTangentToSpline(param);
        return tangent.sqrMagnitude > 0f ? Quaternion.LookRotation(tangent, blend * Vector3.up) : blend;
    }

    public float GetCustomValueOnSpline(float param)
    {
        Refresh(false);
        if (points.Length < 2)
        {
            return points.Length == 1 ? nodes[0].customValue : 0f;
        }
        float u = Locate(param, out int segment);
        return Mathf.Lerp(nodes[segment].customValue, nodes[segment + 1].customValue, u);
    }

    /// <summary>Samples [start, end] by step, then refines around the best sample, halving the step each iteration.</summary>
    public float GetClosestPointParam(Vector3 point, int iterations, float start = 0f, float end = 1f, float step = 0.01f)
    {
        step = Mathf.Max(step, 1e-5f);
        float best = start;
        float bestDistance = float.MaxValue;
        for (float p = start; p <= end + step * 0.5f; p += step)
        {
            Check(point, Mathf.Min(p, end), ref best, ref bestDistance);
        }
        for (int i = 0; i < iterations; i++)
        {
            float center = best;
            step *= 0.5f;
            Check(point, Mathf.Max(start, center - step), ref best, ref bestDistance);
            Check(point, Mathf.Min(end, center + step), ref best, ref bestDistance);
        }
        return best;
    }

    private void Check(Vector3 point, float param, ref float best, ref float bestDistance)
    {
        float distance = (GetPositionOnSpline(param) - point).sqrMagnitude;
        if (distance < bestDistance)
        {
            bestDistance = distance;
            best = param;
        }
    }

    /// <summary>Maps a 0..1 arc-length parameter to a segment and its local 0..1 curve parameter.</summary>
    private float Locate(float param, out int segment)
    {
        float distance = Mathf.Clamp01(param) * totalLength;
        segment = 0;
        while (segment < arc.Length - 1 && distance > arc[segment][Samples])
        {
            distance -= arc[segment][Samples];
            segment++;
        }
        float[] table = arc[segment];
        for (int i = 1; i <= Samples; i++)
        {
            if (distance <= table[i] || i == Samples)
            {
                float span = table[i] - table[i - 1];
                float f = span > 0f ? Mathf.Clamp01((distance - table[i - 1]) / span) : 0f;
                return (i - 1 + f) / Samples;
            }
        }
        return 1f;
    }

    private Vector3 Point(int i, float u)
    {
        Vector3 p0 = points[i];
        Vector3 p1 = points[i + 1];
        if (interpolationMode == InterpolationMode.Linear)
        {
            return p0 + (p1 - p0) * u;
        }
        float u2 = u * u;
        float u3 = u2 * u;
        return p0 * (2f * u3 - 3f * u2 + 1f) + Tangent(i) * (u3 - 2f * u2 + u)
            + p1 * (-2f * u3 + 3f * u2) + Tangent(i + 1) * (u3 - u2);
    }

    private Vector3 Derivative(int i, float u)
    {
        Vector3 p0 = points[i];
        Vector3 p1 = points[i + 1];
        if (interpolationMode == InterpolationMode.Linear)
        {
            return p1 - p0;
        }
        float u2 = u * u;
        return p0 * (6f * u2 - 6f * u) + Tangent(i) * (3f * u2 - 4f * u + 1f)
            + p1 * (-6f * u2 + 6f * u) + Tangent(i + 1) * (3f * u2 - 2f * u);
    }

    /// <summary>Catmull-Rom tangent at node i (one-sided at the ends).</summary>
    private Vector3 Tangent(int i)
    {
        Vector3 before = points[Mathf.Max(i - 1, 0)];
        Vector3 after = points[Mathf.Min(i + 1, points.Length - 1)];
        return (after - before) * 0.5f;
    }

    /// <summary>Re-reads the node positions and rebuilds the arc-length tables when anything changed.</summary>
    private void Refresh(bool force)
    {
        nodes.Clear();
        foreach (SplineNode node in splineNodesArray)
        {
            if (node != null)
            {
                nodes.Add(node);
            }
        }
        bool changed = force || nodes.Count != points.Length || builtMode != interpolationMode;
        for (int i = 0; !changed && i < nodes.Count; i++)
        {
            changed = nodes[i].Position != points[i];
        }
        if (!changed)
        {
            return;
        }
        builtMode = interpolationMode;
        points = new Vector3[nodes.Count];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = nodes[i].Position;
        }
        arc = new float[Mathf.Max(points.Length - 1, 0)][];
        totalLength = 0f;
        for (int i = 0; i < arc.Length; i++)
        {
            arc[i] = new float[Samples + 1];
            Vector3 previous = points[i];
            for (int s = 1; s <= Samples; s++)
            {
                Vector3 next = Point(i, (float)s / Samples);
                arc[i][s] = arc[i][s - 1] + Vector3.Distance(previous, next);
                previous = next;
            }
            totalLength += arc[i][Samples];
        }
    }
}
