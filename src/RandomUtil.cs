/*
 * Wrappers around UnityEngine.Random, which draws from Unity's global generator. They cover
 * chances, ranges, signs, pitch variation, element picks and in-place shuffles.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RandomUtil
{
    public static bool GetChance(float chance)
    {
        // A chance of 0.25 succeeds about a quarter of the time; 0 or less never succeeds and
        // above 1 always does.
        return Random.value < chance;
    }

    public static int GetRange(int startNum, int endNum)
    {
        // The int overload excludes endNum, so GetRange(1, 4) gives 1, 2 or 3.
        return Random.Range(startNum, endNum);
    }

	public static float GetAngle()
    {
        // Both bounds are ints, so the result is a whole number from -180 to 179.
        return Random.Range(-180, 180);
    }
    
    public static float GetRange(this float startNum, float endNum)
    {
        return Random.Range(startNum, endNum);
    }

    public static int GetValue(int range)
    {
        return Random.Range(0, range);
    }

    public static float GetValue(this float range)
    {
        return Random.Range(0f, range);
    }

    public static int GetDirection()
    {
        return (Random.value < 0.5f) ? -1 : 1;
    }

    public static float GetDirection(float magnitude)
    {
        return GetDirection() * magnitude;
    }

    public static float GetPitch(float basePitch = 1f, float variance = 0.02f)
    {
        // With the defaults the result lies between 0.99 and 1.01.
        return GetRange(basePitch - (variance * 0.5f), basePitch + (variance * 0.5f));
    }

    public static T GetValue<T>(T[] values, int limit = -1)
    {
        // A limit other than -1 restricts the pick to the first limit elements. An empty array
        // gives index 0 and throws.
        int valIdx = GetValue((limit != -1) ? Mathf.Min(limit, values.Length) : values.Length);
        return values[valIdx];
    }

    public static T GetValue<T>(this IList<T> values, int limit = -1)
    {
        int valIdx = GetValue((limit != -1) ? Mathf.Min(limit, values.Count) : values.Count);
        return values[valIdx];
    }
    
    public static void Shuffle<T>(this IList<T> values)
    {
        int n = values.Count;
        while(n > 1)
        {
            // Fisher-Yates: k is drawn from 0 to n-1 before n decrements, then slot n is swapped
            // with k. For 3 items, index 2 swaps with one of 0 to 2, then index 1 with 0 or 1.
            int k = GetValue(n--);
            T v = values[n];
            values[n] = values[k];
            values[k] = v;
        }
    }

    public static void Shuffle<T>(this T[] values)
    {
        int n = values.Length;
        while(n > 1)
        {
            int k = GetValue(n--);
            T v = values[n];
            values[n] = values[k];
            values[k] = v;
        }
    }
}
