// Stand-in for the SuperSplines asset's SplineMesh and its modifiers (not the asset's code). Nothing
// renders here and no caller reads the generated mesh, so they keep their settings as state.
using UnityEngine;

public class SplineMesh : MonoBehaviour
{
    public enum UpdateMode
    {
        EveryFrame,
        WhenSplineChanged,
    }

    public enum UVMode
    {
        Normal,
        DontInterpolate,
    }

    public Spline spline;
    public Mesh baseMesh;
    public UpdateMode updateMode = UpdateMode.EveryFrame;
    public int segmentCount = 50;
    public UVMode uvMode = UVMode.Normal;
    public Vector2 xyScale = Vector2.one;
}

public class SplineTwistModifier : MonoBehaviour
{
    public float twistCount;
    public float twistOffset;
}

public class SplineCurveScaleModifier : MonoBehaviour
{
    public AnimationCurve scaleCurve;
}
