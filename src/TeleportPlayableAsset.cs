/*
 * Timeline asset that copies a fixed position, Euler angles and scale onto a
 * TeleportPlayableBehaviour for the GameObject that it resolves through the graph.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TeleportPlayableAsset : PlayableAsset
{
    public ExposedReference<GameObject> target;
    public Vector3 targetPosition;
    public Vector3 targetAngles;
    public Vector3 targetScale;
    public bool isLocal;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<TeleportPlayableBehaviour>.Create(graph);
        var playableBehaviour = playable.GetBehaviour();
        playableBehaviour.target = target.Resolve(graph.GetResolver());
        playableBehaviour.targetPosition = targetPosition;
        playableBehaviour.targetAngles = targetAngles;
        // The asset's own targetScale defaults to zero unless it is set in the Inspector, and it
        // overwrites the behaviour's default of one.
        playableBehaviour.targetScale = targetScale;
        playableBehaviour.isLocal = isLocal;

        return playable;
    }
}
