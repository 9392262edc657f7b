using UnityEngine;

public static class InstantiateUtil
{
    /// <summary>
    /// Instantiates the prefab under toRectTransform when one is given, otherwise under parent (the
    /// scene root when both are null).
    /// </summary>
    public static T Instantiate<T>(T prefab, Transform parent = null, RectTransform toRectTransform = null, bool worldPositionStays = false) where T : Component
    {
        return Object.Instantiate(prefab, toRectTransform != null ? toRectTransform : parent, worldPositionStays);
    }
}
