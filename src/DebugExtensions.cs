using UnityEngine;

/// <summary>
/// Editor drawing of steering and casts through Debug.DrawRay and Debug.DrawLine.
/// </summary>
public static class DebugExtensions
{
    /// <summary>
    /// A ray from position along direction, with a two-stroke head at its end.
    /// </summary>
    public static void DebugArrow(Vector3 position, Vector3 direction, Color color)
    {
        Vector3 end = position + direction;
        Vector3 headBack = direction * -0.2f;
        Vector3 headSide = Vector3.Cross(direction, Vector3.up) * 0.1f;
        Debug.DrawRay(position, direction, color);
        Debug.DrawRay(end, headBack + headSide, color);
        Debug.DrawRay(end, headBack - headSide, color);
    }

    /// <summary>
    /// The box at the start and at the end of the cast, joined by the path of its centre.
    /// </summary>
    public static void DebugBoxCast(Vector3 center, Vector3 halfExtents, Quaternion orientation, Vector3 direction, float maxDistance, Color color, float duration, bool depthTest)
    {
        Vector3 end = center + direction.normalized * maxDistance;
        DebugBox(center, halfExtents, orientation, color, duration, depthTest);
        DebugBox(end, halfExtents, orientation, color, duration, depthTest);
        Debug.DrawLine(center, end, color, duration, depthTest);
    }

    private static void DebugBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, Color color, float duration, bool depthTest)
    {
        // Corner i takes -/+ halfExtents on x, y and z from its three low bits; each edge joins
        // two corners that differ in one bit.
        for (int i = 0; i < 8; i++)
        {
            for (int bit = 1; bit < 8; bit <<= 1)
            {
                if ((i & bit) == 0)
                {
                    Debug.DrawLine(BoxCorner(center, halfExtents, orientation, i), BoxCorner(center, halfExtents, orientation, i | bit), color, duration, depthTest);
                }
            }
        }
    }

    private static Vector3 BoxCorner(Vector3 center, Vector3 halfExtents, Quaternion orientation, int i)
    {
        Vector3 offset = new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x, (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z);
        return center + orientation * offset;
    }
}
