using UnityEngine;

public static class CameraExtensions
{
    /// <summary>
    /// True when the centre or a corner of the bounds is in front of the camera and inside its
    /// viewport.
    /// </summary>
    public static bool IsBoundsInView(this Camera camera, Bounds bounds)
    {
        if (IsPointInView(camera, bounds.center))
        {
            return true;
        }
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;
        for (int i = 0; i < 8; i++)
        {
            // The three low bits of i pick min or max on x, y and z.
            Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
            if (IsPointInView(camera, corner))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsPointInView(Camera camera, Vector3 point)
    {
        Vector3 viewportPoint = camera.WorldToViewportPoint(point);
        return viewportPoint.z > 0f && viewportPoint.x >= 0f && viewportPoint.x <= 1f && viewportPoint.y >= 0f && viewportPoint.y <= 1f;
    }
}
