// Stand-in for Unity's Random (engine random numbers): real maths, only the members the game calls.
using System;

namespace UnityEngine
{
    // Backed by one System.Random; InitState reseeds it.
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        // 0..1, both ends included.
        public static float value => (float)(s_Rng.Next() / (double)(int.MaxValue - 1));

        // min..max, both ends included.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // min..max-1; min when max <= min.
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : s_Rng.Next(minInclusive, maxExclusive);

        // Uniformly distributed point on the unit sphere.
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float phi = Range(0f, 2f * Mathf.PI);
                float r = MathF.Sqrt(MathF.Max(0f, 1f - z * z));
                return new Vector3(r * MathF.Cos(phi), r * MathF.Sin(phi), z);
            }
        }

        // Uniformly distributed point inside the unit sphere.
        public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);

        // Uniformly distributed point inside the unit circle.
        public static Vector2 insideUnitCircle
        {
            get
            {
                float phi = Range(0f, 2f * Mathf.PI);
                float r = MathF.Sqrt(value);
                return new Vector2(r * MathF.Cos(phi), r * MathF.Sin(phi));
            }
        }
    }
}
