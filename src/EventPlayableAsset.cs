/*
 * Builds a timeline playable whose behaviour receives the GameObject resolved from target through
 * the graph's resolver, plus the method name that it sends to that object as a message.
 */
using UnityEngine;
using UnityEngine.Playables;

public class EventPlayableAsset : PlayableAsset
{
    public ExposedReference<GameObject> target;
    public string methodName;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<EventPlayableBehaviour>.Create(graph);
        var playableBehaviour = playable.GetBehaviour();
        playableBehaviour.targetObject = target.Resolve(graph.GetResolver());
        playableBehaviour.methodName = methodName;
        
        return playable;
    }
}
