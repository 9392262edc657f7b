/*
 * Timeline asset that builds a PositionMotion playable for a GameObject that it resolves through
 * the graph. It passes on the target position and the space flag. It also passes the ease equation
 * chosen by easeType, along with the two ease parameters.
 */
using UnityEngine;
using UnityEngine.Playables;
using Mode;

public class MovePositionPlayableAsset : PlayableAsset
{
	public ExposedReference<GameObject> target;
    public Vector3 targetPosition;
    public EaseEquationType easeType;
    public float easeParamA;
	public float easeParamP;
    public bool isLocal;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<PositionMotion>.Create(graph);
        var targetObject = target.Resolve(graph.GetResolver());
        var playableBehaviour = playable.GetBehaviour();
        playableBehaviour.SetParameters (targetPosition, targetObject, isLocal);
        // The easeType is turned into an actual equation here, when the graph is built.
        playableBehaviour.SetEaseEquation (EaseEquationUtil.GetEquation(easeType));
		playableBehaviour.SetEaseParams (easeParamA, easeParamP);

        return playable;
    }
}
