// Stand-in for the small Easing helper script (not the asset's code): ease-in-out curves over 0..1.
using System;

public enum EasingType
{
    Sine,
    Quadratic,
    Cubic,
}

public static class Easing
{
    /// <summary>Eases in for the first half and out for the second; 0 at 0, 0.5 at 0.5, 1 at 1.</summary>
    public static float EaseInOut(double linearStep, EasingType type)
    {
        double t = Math.Max(0.0, Math.Min(1.0, linearStep));
        return (float)(t < 0.5 ? EaseIn(t * 2.0, type) * 0.5 : 1.0 - EaseIn((1.0 - t) * 2.0, type) * 0.5);
    }

    private static double EaseIn(double t, EasingType type)
    {
        switch (type)
        {
            case EasingType.Sine:
                return 1.0 - Math.Cos(t * Math.PI / 2.0);
            case EasingType.Quadratic:
                return t * t;
            default:
                return t * t * t;
        }
    }
}
