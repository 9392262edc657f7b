using System;
using UnityEngine;

/// <summary>
/// A grid position with whole-number coordinates. Equality is by value.
/// </summary>
[Serializable]
public struct IntVector3
{
    public int x;
    public int y;
    public int z;

    public static readonly IntVector3 Zero = new IntVector3();

    /// <summary>
    /// Each coordinate is rounded to the nearest whole number.
    /// </summary>
    public IntVector3(Vector3 vector)
    {
        x = Mathf.RoundToInt(vector.x);
        y = Mathf.RoundToInt(vector.y);
        z = Mathf.RoundToInt(vector.z);
    }

    public static IntVector3 Abs(IntVector3 vector)
    {
        return new IntVector3 { x = Mathf.Abs(vector.x), y = Mathf.Abs(vector.y), z = Mathf.Abs(vector.z) };
    }

    public static explicit operator Vector3(IntVector3 vector)
    {
        return new Vector3(vector.x, vector.y, vector.z);
    }
}
