using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    ///     Determine if this object is facing another within a given angle. Facing is defined as
    ///     being able to reach the target position just by moving forward as usual.
    /// </summary>
    public static bool IsFacing(this Transform source, Vector3 otherPosition, float withinAngle)
    {
        var targetDir = otherPosition - source.position;
        var angle = Vector3.Angle(source.forward, targetDir);
        // The comparison is strict, so a target exactly withinAngle degrees off is not facing. The
        // angle only ranges 0 to 180, so any withinAngle above 180 always passes.
        return angle < withinAngle;
    }

    /// <summary>
    ///     Destroys all immediate child GameObjects.
    /// </summary>
    public static void DestroyAllChildren(this Transform source)
    {
        // Object.Destroy defers removal until the end of the frame, so childCount and the child
        // indices stay stable during this loop.
        for (var i = 0; i < source.childCount; i++)
        {
            Object.Destroy(source.GetChild(i).gameObject);
        }
    }

    /// <summary>
    ///     Destroys the first immediate child GameObjects with a matching name.
    /// </summary>
    public static void DestroyChildByName(this Transform source, string name)
    {
        // Transform.Find looks at direct children by name, or follows a slash-separated path. It
        // returns null when nothing matches.
        var child = source.Find(name);
        if (child != null)
        {
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    ///     Finds a child by name and returns it. Search for children breadth-first, then by depth.
    /// </summary>
    public static Transform FindDeepChildByBreadth(this Transform parent, string name)
    {
        return TransformUtil.FindDeepChildByBreadth(parent, name);
    }

    /// <summary>
    ///     Finds a child by name and returns it. Search for children depth-first, then by breadth.
    /// </summary>
    public static Transform FindDeepChildByDepth(this Transform parent, string name)
    {
        return TransformUtil.FindDeepChildByDepth(parent, name);
    }
}
