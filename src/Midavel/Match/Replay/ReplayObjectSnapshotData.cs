/*
 * Holds one object's recorded frame: its active flag, transform values, and per-renderer and
 * per-particle-system snapshots.
 */
namespace Midavel.Match.Replay
{
	using UnityEngine;
	using System.Collections.Generic;

	public class ReplayObjectSnapshotData
	{
		public ReplayObject replayObject;
		public bool isActive;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;
		public List<ReplayRendererSnapshotData> rendererList;
		public List<ReplayParticleSystemSnapshotData> particleSystemList;


		public static bool IsValid (ReplayObjectSnapshotData instance)
		{
			return instance != null && instance.replayObject != null;
		}

		/// <summary>
		/// Matches when both refer to the same ReplayObject. A side whose check is skipped must be
		/// non-null, because its replayObject is read.
		/// </summary>
		public static bool IsMatching (ReplayObjectSnapshotData a, ReplayObjectSnapshotData b, bool checkValidityA = true, bool checkValidityB = true)
		{
			return ((!checkValidityA || IsValid(a)) && 
				(!checkValidityB || IsValid(b)) &&
				a.replayObject == b.replayObject);
		}

	}
}
