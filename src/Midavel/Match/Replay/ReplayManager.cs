namespace Midavel.Match.Replay
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Records a ReplaySnapshotData of every ReplayObject each frame while isRecording, keeping the
	/// last replayDuration seconds, and plays a time window of them back. Times are Time.time
	/// values, the same clock as lastBallPossessionTime and lastGoalTime.
	/// </summary>
	public class ReplayManager : MonoBehaviour
	{
		public float replayDuration = 10f;
		/// <summary>
		/// Playback seconds per game second; 0 holds the current frame.
		/// </summary>
		public float playbackRate = 1f;

		[NonSerialized] public bool isRecording;
		[NonSerialized] public float lastBallPossessionTime;
		[NonSerialized] public float lastGoalTime;

		/// <summary>
		/// Raised once per playback, when PlaybackTime reaches the end of the window. Playback mode
		/// lasts until EndReplayPlayback, holding the last frame.
		/// </summary>
		public event Action ReplayComplete;

		private List<ReplayObject> replayObjects = new List<ReplayObject>();
		/// <summary>
		/// Oldest first; recycled snapshots wait in snapshotPool so their lists are reused.
		/// </summary>
		private List<ReplaySnapshotData> snapshots = new List<ReplaySnapshotData>();
		private Stack<ReplaySnapshotData> snapshotPool = new Stack<ReplaySnapshotData>();
		/// <summary>
		/// The live state taken when playback begins, put back by EndReplayPlayback.
		/// </summary>
		private ReplaySnapshotData liveSnapshot;

		private bool inPlaybackMode;
		private bool isPlaybackComplete;
		private float playbackTime;
		private float playbackEndTime;
		private int playbackIndex;

		private static ReplayManager instance;

		/// <summary>
		/// The instance is found lazily on first access. IsAvailable checks only the cached field.
		/// </summary>
		public static ReplayManager Instance
		{
			get
			{
				if(instance == null)
				{
					instance = FindObjectOfType<ReplayManager>();
				}
				return instance;
			}
		}

		public static bool IsAvailable
		{
			get
			{
				return instance != null;
			}
		}

		public bool isInPlaybackMode
		{
			get
			{
				return inPlaybackMode;
			}
		}

		public float PlaybackTime
		{
			get
			{
				return playbackTime;
			}
		}

		internal void AddReplayObject (ReplayObject replayObject)
		{
			if(!replayObjects.Contains(replayObject))
			{
				replayObjects.Add(replayObject);
			}
		}

		internal void RemoveReplayObject (ReplayObject replayObject)
		{
			replayObjects.Remove(replayObject);
		}

		/// <summary>
		/// LateUpdate, so a snapshot holds the positions after this frame's movement, and playback
		/// overrides whatever moved the objects during the frame.
		/// </summary>
		void LateUpdate ()
		{
			if(inPlaybackMode)
			{
				UpdatePlayback();
			}
			else if(isRecording)
			{
				RecordSnapshot();
			}
		}

		void RecordSnapshot ()
		{
			// Destroyed objects are dropped from the list; their old snapshots are pruned by the
			// snapshot data itself when applied.
			replayObjects.RemoveAll(x => x == null);

			float oldestTime = Time.time - replayDuration;
			while(snapshots.Count > 0 && snapshots[0].frameTime < oldestTime)
			{
				snapshotPool.Push(snapshots[0]);
				snapshots.RemoveAt(0);
			}

			ReplaySnapshotData snapshot = snapshotPool.Count > 0 ? snapshotPool.Pop() : new ReplaySnapshotData();
			TakeSnapshot(snapshot);
			snapshots.Add(snapshot);
		}

		void TakeSnapshot (ReplaySnapshotData snapshot)
		{
			snapshot.Initialize(replayObjects);

			// A reused snapshot can hold more entries than there are objects now; the extra ones
			// are stale and would be applied with old values.
			List<ReplayObjectSnapshotData> objectSnapshots = snapshot.replayObjectSnapshotDataList;
			int count = replayObjects.Count;
			if(objectSnapshots.Count > count)
			{
				objectSnapshots.RemoveRange(count, objectSnapshots.Count - count);
			}
		}

		/// <summary>
		/// The window is clamped to the recorded frames, e.g. a start 4 s before a possession that
		/// came 1 s after recording began starts at the first frame.
		/// </summary>
		public void BeginReplayPlayback (float startTime, float endTime)
		{
			if(inPlaybackMode)
			{
				EndReplayPlayback();
			}

			replayObjects.RemoveAll(x => x == null);
			if(liveSnapshot == null)
			{
				liveSnapshot = new ReplaySnapshotData();
			}
			TakeSnapshot(liveSnapshot);

			if(snapshots.Count > 0)
			{
				startTime = Mathf.Max(startTime, snapshots[0].frameTime);
				endTime = Mathf.Min(endTime, snapshots[snapshots.Count - 1].frameTime);
			}
			if(endTime < startTime)
			{
				endTime = startTime;
			}

			inPlaybackMode = true;
			isPlaybackComplete = false;
			playbackTime = startTime;
			playbackEndTime = endTime;
			playbackIndex = 0;

			SendReplayMessage("OnReplayStart");
			ApplyPlaybackTime(playbackTime);
		}

		void UpdatePlayback ()
		{
			if(isPlaybackComplete)
			{
				return;
			}

			playbackTime += Time.deltaTime * playbackRate;
			if(playbackTime >= playbackEndTime)
			{
				playbackTime = playbackEndTime;
				ApplyPlaybackTime(playbackTime);

				isPlaybackComplete = true;
				if(ReplayComplete != null)
				{
					ReplayComplete();
				}
				return;
			}

			ApplyPlaybackTime(playbackTime);
		}

		/// <summary>
		/// Blends the two snapshots around time; before the first or after the last frame that
		/// frame is applied as it is.
		/// </summary>
		void ApplyPlaybackTime (float time)
		{
			int count = snapshots.Count;
			if(count == 0)
			{
				return;
			}

			if(count == 1 || time <= snapshots[0].frameTime)
			{
				snapshots[0].ApplySnapshot();
				return;
			}

			if(time >= snapshots[count - 1].frameTime)
			{
				snapshots[count - 1].ApplySnapshot();
				return;
			}

			// Playback only moves forward, so the search goes on from the last pair.
			if(playbackIndex > count - 2 || snapshots[playbackIndex].frameTime > time)
			{
				playbackIndex = 0;
			}
			while(playbackIndex < count - 2 && snapshots[playbackIndex + 1].frameTime <= time)
			{
				playbackIndex++;
			}

			ReplaySnapshotData snapshotA = snapshots[playbackIndex];
			ReplaySnapshotData snapshotB = snapshots[playbackIndex + 1];
			float frameLength = snapshotB.frameTime - snapshotA.frameTime;
			float normalizedTime = frameLength > 0 ? (time - snapshotA.frameTime) / frameLength : 1f;

			ReplaySnapshotData.LerpSnapshot(snapshotA, snapshotB, normalizedTime);
		}

		/// <summary>
		/// Puts every object back as it was when playback began and leaves playback mode.
		/// Recording goes on only if isRecording is still set.
		/// </summary>
		public void EndReplayPlayback ()
		{
			if(!inPlaybackMode)
			{
				return;
			}

			inPlaybackMode = false;
			isPlaybackComplete = false;

			if(liveSnapshot != null)
			{
				liveSnapshot.ApplySnapshot();
			}

			SendReplayMessage("OnReplayComplete");
		}

		public void ClearReplayData ()
		{
			for(int i = 0; i < snapshots.Count; i++)
			{
				snapshotPool.Push(snapshots[i]);
			}
			snapshots.Clear();
			playbackIndex = 0;
		}

		/// <summary>
		/// Lets the recorded objects react to the replay (see Test.TestReplayBallObject).
		/// </summary>
		void SendReplayMessage (string methodName)
		{
			ReplayObject[] currentObjects = replayObjects.ToArray();
			for(int i = 0; i < currentObjects.Length; i++)
			{
				ReplayObject replayObject = currentObjects[i];
				if(replayObject != null && replayObject.targetObject != null)
				{
					replayObject.targetObject.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
