/*
 * Helpers for building and searching Transform hierarchies by name, and for projecting a UI
 * element's position into the world.
 */
using UnityEngine;

public static class TransformUtil
{
    /// <summary>
    /// Walks the path one name at a time, reusing a child with that name or creating it under the
    /// current node. Example: ["UI","Panel"] with an existing UI and no Panel gives a new Panel
    /// under UI. An empty path returns null.
    /// </summary>
    public static Transform CreateObjectsAt(Transform rootTransform, params string[] paths)
    {
        Transform result = null;
        Transform transform = rootTransform;
        for (int i = 0; i < paths.Length; i++)
        {
            string text = paths[i];
            Transform transform2 = null;
            // With no root, each lookup is a scene-wide GameObject.Find. A created object is
            // parented to null, which puts it at the scene root.
            if (transform != null)
            {
                transform2 = transform.Find(text);
            }
            else
            {
                GameObject gameObject = GameObject.Find(text);
                if (gameObject != null)
                {
                    transform2 = gameObject.transform;
                }
            }

            if (transform2 == null)
            {
                GameObject newGo = new GameObject(text);
                result = newGo.transform;
                result.SetParent(transform);
                transform = result;
            }
            else
            {
                result = transform2;
                transform = transform2;
            }
        }
        return result;
    }

    public static Transform CreateNewObjectsAt(Transform rootTransform, params string[] paths)
    {
        Transform result = null;
        Transform transform = rootTransform;
        for (int i = 0; i < paths.Length; i++)
        {
            string text = paths[i];
            Transform transform2 = null;
            if (transform != null)
            {
                transform2 = transform.Find(text);
            }
            else
            {
                GameObject gameObject = GameObject.Find(text);
                if (gameObject != null)
                {
                    transform2 = gameObject.transform;
                }
            }

            // Matches CreateObjectsAt, except that the last name is always a new object even if a
            // child with that name already exists. Repeated calls therefore add duplicate
            // siblings.
            if (transform2 == null || i == paths.Length - 1)
            {
                GameObject newGo = new GameObject(text);
                result = newGo.transform;
                result.SetParent(transform);
                transform = result;
            }
            else
            {
                result = transform2;
                transform = transform2;
            }
        }
        return result;
    }

    /// <summary>
    /// Checks all direct children of a node before descending into them, but then searches the
    /// whole first child subtree before the second. Returns null when no match is found.
    /// </summary>
    public static Transform FindDeepChildByBreadth(Transform parent, string name)
    {
        Transform transform = parent.Find(name);
        if (transform != null) return transform;
        foreach (Transform item in parent)
        {
            transform = FindDeepChildByBreadth(item, name);
            if (transform != null)
                return transform;
        }
        return transform;
    }

    /// <summary>
    /// Checks each child's name in order and, when it doesn't match, asks that child for a deep
    /// match before moving on to the next sibling.
    /// </summary>
    public static Transform FindDeepChildByDepth(Transform parent, string name)
    {
        foreach (Transform item in parent)
        {
            if (item.name == name)
                return item;
            else
            {
                var child = item.FindDeepChildByDepth(name);
                if (child != null)
                    return child;
            }
        }
        return null;
    }

    public static Vector3 WorldPositionFromRectTransform(RectTransform childTransform, Transform worldTransform, float zDistance)
    {
        Camera mainCamera = Camera.main;
        // Passing a null camera uses the element's position as screen coordinates. The z is then
        // replaced with the distance in front of Camera.main, so a zDistance of 10 gives the point
        // 10 units from that camera. A camera tagged MainCamera must exist.
        Vector3 pos = RectTransformUtility.WorldToScreenPoint(null, childTransform.position);
        pos.z = zDistance;
        Vector3 worldPos = mainCamera.ScreenToWorldPoint(pos);
        return worldPos;
    }
}
