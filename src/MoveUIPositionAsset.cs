/*
 * Timeline asset that builds an AnchoredPositionMotion playable for a RectTransform that it
 * resolves through the graph. It passes on the target position, the ease equation chosen by
 * easeType, and the two ease parameters.
 */
using UnityEngine;
using UnityEngine.Playables;
using Mode;

public class MoveUIPositionAsset : PlayableAsset
{
    public ExposedReference<RectTransform> target;
    public Vector3 targetPosition;
    public EaseEquationType easeType;
    public float easeParamA;
    public float easeParamP;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<AnchoredPositionMotion>.Create(graph);
        // This resolves to null when the exposed reference is unbound in the current director.
        var rectTransform = target.Resolve(graph.GetResolver());
        var playableBehaviour = playable.GetBehaviour();
        playableBehaviour.SetParameters(targetPosition, rectTransform);
        playableBehaviour.SetEaseEquation(EaseEquationUtil.GetEquation(easeType));
        playableBehaviour.SetEaseParams(easeParamA, easeParamP);

        return playable;
    }
}
