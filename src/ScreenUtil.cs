using UnityEngine;

public static class ScreenUtil
{
    /// <summary>
    /// Returns half the visible width and height in world units. An orthographic camera measures
    /// between the viewport corners. A perspective camera uses the frustum height at distance depth
    /// minus its z, which assumes it looks along z. At z 0, depth 10 and field of view 60 this is
    /// about 5.77 high.
    /// </summary>
    public static Vector2 GetScreenHalfExtents(Camera camera, float depth = 10f)
    {
        float width, height;
        if(camera.orthographic)
        {
            Vector3 bottomLeft = camera.ViewportToWorldPoint((Vector3)Vector2.zero);
            Vector3 topRight = camera.ViewportToWorldPoint((Vector3)Vector2.one);
            width = (topRight.x - bottomLeft.x);
            height = (topRight.y - bottomLeft.y);
        }
        else
        {
            Vector3 pos = camera.transform.position;
            height = 2f * (depth - pos.z) * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            width = height * camera.aspect;
        }
        
        return new Vector2(width * 0.5f, height * 0.5f);
    }

    /// <summary>
    /// Computed once when the class initialises, so later resolution changes are not reflected.
    /// </summary>
    public static readonly float screenRatio = (float)Screen.width / (float)Screen.height;
}
