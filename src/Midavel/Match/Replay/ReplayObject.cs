namespace Midavel.Match.Replay
{
	using UnityEngine;
	using System.Collections.Generic;

	/// <summary>
	/// Marks an object for the goal replay: ReplayManager records its target's active state,
	/// transform, renderer properties and particle emission every frame and plays them back.
	/// With recordChildren, every descendant of the target is given a ReplayObject of its own
	/// (local transform), so poses driven by an Animator replay with the Animator turned off.
	/// </summary>
	public class ReplayObject : MonoBehaviour
	{
		/// <summary>
		/// Defaults to this object when left empty. Recording and playback go through its
		/// transform.
		/// </summary>
		public GameObject targetObject;
		public bool useLocal;
		public bool recordScale;
		/// <summary>
		/// Read in Start, so it can be set right after AddComponent.
		/// </summary>
		public bool recordChildren;

		/// <summary>
		/// Renderers and particle systems must keep their order once recording has begun, since
		/// snapshots store their values by index.
		/// </summary>
		public List<ReplayRendererData> targetRenderers = new List<ReplayRendererData>();
		public List<ReplayParticleSystemData> targetParticleSystems = new List<ReplayParticleSystemData>();

		private ReplayManager replayManager;

		public Transform targetTransform
		{
			get
			{
				return targetObject.transform;
			}
		}

		void Awake ()
		{
			if(targetObject == null)
			{
				targetObject = gameObject;
			}

			replayManager = ReplayManager.Instance;
			if(replayManager != null)
			{
				replayManager.AddReplayObject(this);
			}
		}

		void Start ()
		{
			if(recordChildren)
			{
				AddChildReplayObjects();
			}
		}

		/// <summary>
		/// Children that already carry a ReplayObject keep their own settings. Children are added
		/// to the manager directly, because an inactive child gets no Awake until it is activated.
		/// </summary>
		void AddChildReplayObjects ()
		{
			Transform rootTransform = targetTransform;
			Transform[] childTransforms = rootTransform.GetComponentsInChildren<Transform>(true);

			for(int i = 0; i < childTransforms.Length; i++)
			{
				Transform childTransform = childTransforms[i];
				if(childTransform == rootTransform || childTransform.GetComponent<ReplayObject>() != null)
				{
					continue;
				}

				GameObject childObject = childTransform.gameObject;
				ReplayObject childReplayObject = childObject.AddComponent<ReplayObject>();
				childReplayObject.targetObject = childObject;
				childReplayObject.useLocal = true;
				childReplayObject.recordScale = recordScale;

				if(replayManager != null)
				{
					replayManager.AddReplayObject(childReplayObject);
				}
			}
		}

		void OnDestroy ()
		{
			if(replayManager != null)
			{
				replayManager.RemoveReplayObject(this);
			}
		}
	}
}
