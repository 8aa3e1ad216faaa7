// Stand-in for the Random From Distributions asset (not the asset's code): samples drawn through
// UnityEngine.Random.
using UnityEngine;

public static class RandomFromDistribution
{
    /// <summary>
    /// A value in [min, max] whose density rises linearly with slope (-2..2 over the unit range; 0 is
    /// uniform, 1 makes max three times as likely as min), sampled by inverting the distribution function.
    /// </summary>
    public static float RandomRangeLinear(float min, float max, float slope)
    {
        float b = Mathf.Clamp(slope, -2f, 2f);
        float a = 1f - b / 2f;
        float u = Random.value;
        float x = Mathf.Abs(b) < 1e-6f ? u : (-a + Mathf.Sqrt(a * a + 2f * b * u)) / b;
        return min + (max - min) * Mathf.Clamp01(x);
    }
}
