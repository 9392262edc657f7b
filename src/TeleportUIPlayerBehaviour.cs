using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// On each processed frame, forces a RectTransform to a fixed anchored position, rotation and local
/// scale.
/// </summary>
public class TeleportUIPlayerBehaviour : PlayableBehaviour
{
    public RectTransform target;
    public Vector2 targetPosition;
    public Vector3 targetAngles;
    public Vector3 targetScale = Vector3.one;

    public override void PrepareFrame(Playable playable, FrameData info)
    {
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        target.anchoredPosition = targetPosition;
        // The rotation is set in world space, so it ignores the rotation of any parent.
        target.rotation = Quaternion.Euler(targetAngles);
        target.localScale = targetScale;
    }
}
