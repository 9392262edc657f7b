/*
 * Each frame, sets the path's CurrentPos to the clip's elapsed time over its duration, so 2 s into
 * a 4 s clip gives 0.5.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class CameraPathPlayableBehaviour : PlayableBehaviour {
	public Jacovone.PathMagic path;
	public string methodName;
	public bool isTriggered;


	public override void PrepareFrame (Playable playable, FrameData info) {

	}

 	public override void ProcessFrame (Playable playable, FrameData info, object playerData) {
		path.CurrentPos = (float)playable.GetTime() / (float)playable.GetDuration();
	}
}
