/*
 * Adds an exact zero check for Vector3.
 */
using UnityEngine;

public static class Vector3Extensions
{
    public static bool IsZero(this Vector3 source)
    {
        // No tolerance: a component of 1e-7 counts as nonzero.
        return source.x == 0 && source.y == 0 && source.z == 0;
    }
}
