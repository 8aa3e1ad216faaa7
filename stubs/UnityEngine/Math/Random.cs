// Stand-in for UnityEngine.Random (Unity's static random numbers). One System.Random underneath with a fixed
// starting seed, so runs repeat; InitState reseeds it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random(0);

        public static void InitState(int seed) { s_Random = new System.Random(seed); }

        /// <summary>Uniform in [0, 1].</summary>
        public static float value { get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); } }

        /// <summary>Uniform float in [min, max] (either order).</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>Int in [min, max): max is exclusive; min when they are equal; (max, min] when max is below min.</summary>
        public static int Range(int min, int max)
        {
            if (max > min) return min + (int)(s_Random.NextDouble() * ((long)max - min));
            if (max < min) return min - (int)(s_Random.NextDouble() * ((long)min - max));
            return min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                // A uniform direction scaled by the cube root of a uniform value is uniform in the ball.
                return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                // Uniform height on the axis and uniform angle around it give a uniform point on the sphere.
                double z = 2.0 * s_Random.NextDouble() - 1.0, angle = s_Random.NextDouble() * 2.0 * Math.PI;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }

        /// <summary>A uniformly distributed rotation.</summary>
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_Random.NextDouble(), u2 = s_Random.NextDouble() * 2.0 * Math.PI, u3 = s_Random.NextDouble() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }

        public static Color ColorHSV(float hueMin = 0f, float hueMax = 1f, float saturationMin = 0f, float saturationMax = 1f,
            float valueMin = 0f, float valueMax = 1f, float alphaMin = 1f, float alphaMax = 1f)
        {
            Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
