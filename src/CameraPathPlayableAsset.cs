/*
 * Builds a timeline playable whose CameraPathPlayableBehaviour receives the path, resolved from
 * the exposed reference through the graph's resolver at creation time.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class CameraPathPlayableAsset : PlayableAsset {

	public ExposedReference<Jacovone.PathMagic> path;

	public override Playable CreatePlayable (PlayableGraph graph, GameObject owner) {
		var playable = ScriptPlayable<CameraPathPlayableBehaviour>.Create(graph);

		CameraPathPlayableBehaviour clone = playable.GetBehaviour();
		clone.path = path.Resolve( graph.GetResolver() );

		return playable;
	}
}
