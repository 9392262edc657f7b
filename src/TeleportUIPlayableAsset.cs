using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Timeline asset that copies a fixed anchored position, Euler angles and scale onto a
/// TeleportUIPlayerBehaviour for the RectTransform that it resolves through the graph.
/// </summary>
public class TeleportUIPlayableAsset : PlayableAsset
{
    public ExposedReference<RectTransform> target;
    public Vector2 targetPosition;
    public Vector3 targetAngles;
    public Vector3 targetScale;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<TeleportUIPlayerBehaviour>.Create(graph);
        var playableBehaviour = playable.GetBehaviour();
        playableBehaviour.target = target.Resolve(graph.GetResolver());
        playableBehaviour.targetPosition = targetPosition;
        playableBehaviour.targetAngles = targetAngles;
        playableBehaviour.targetScale = targetScale;

        return playable;
    }
}
