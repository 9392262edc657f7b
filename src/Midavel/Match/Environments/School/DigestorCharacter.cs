/*
 * Drives a scene character through states, each a component added to its own GameObject, and only
 * one is held at a time. Awake caches the transform, Animator and AudioPlayer so states can reach
 * them. Start registers with the match pause manager and enters Idle1. SetCurrentState shuts down
 * and destroys the old state before adding the new one; the Set…State helpers only pick its type.
 * Pause and Resume toggle the Animator and the held state together.
 */
using System;
using UnityEngine;

namespace Midavel.Match.Environments.School
{
	public class DigestorCharacter : MonoBehaviour, IPauseable
	{
		[NonSerialized]
		public Transform currentTransform;

		[NonSerialized]
		public Animator currentAnimator;

		[NonSerialized]
		public AudioPlayer currentAudioPlayer;

		private DigestorCharacterState currentState;

		private void Awake()
		{
			currentTransform = base.transform;
			currentAnimator = base.GetComponent<Animator>();
			currentAudioPlayer = base.GetComponent<AudioPlayer>();
		}

		private void Start()
		{
			MatchManager instance = MatchManager.Instance;
			instance.pauseManager.RegisterObject(this);
			SetIdle1State();
		}

		public void SetCurrentState<T>(Action<T> onBeforeStartup = null) where T : DigestorCharacterState, new()
		{
			RemoveCurrentState();
			T t = base.gameObject.AddComponent<T>();
			// The callback runs after AddComponent but before Startup, so any fields it sets are
			// in place when Startup reads them.
			if (onBeforeStartup != null)
			{
				onBeforeStartup(t);
			}
			t.Startup();
			currentState = t;
		}

		public void RemoveCurrentState()
		{
			if (!(currentState == null))
			{
				currentState.Shutdown();
				// Destroy takes effect at the end of the frame. Clearing the field now keeps Pause
				// and Resume from touching the outgoing state.
				UnityEngine.Object.Destroy(currentState);
				currentState = null;
			}
		}

		public void SetIdle1State()
		{
			SetCurrentState<DigestorCharacterIdle1State>();
		}

		public void SetIdle2State()
		{
			SetCurrentState<DigestorCharacterIdle2State>();
		}

		public void SetIdle3State()
		{
			SetCurrentState<DigestorCharacterIdle3State>();
		}

		public void SetIntroState()
		{
			SetCurrentState<DigestorCharacterIntroState>();
		}

		public void SetSleepState()
		{
			SetCurrentState<DigestorCharacterSleepState>();
		}

		public void SetSwallowState()
		{
			SetCurrentState<DigestorCharacterSwallowState>();
		}

		public void Resume()
		{
			currentAnimator.enabled = true;
			if (currentState)
			{
				currentState.enabled = true;
			}
		}

		public void Pause()
		{
			currentAnimator.enabled = false;
			if (currentState)
			{
				currentState.enabled = false;
			}
		}

		private void OnDestroy()
		{
			if (MatchManager.IsAvailable)
			{
				MatchManager instance = MatchManager.Instance;
				instance.pauseManager.UnregisterObject(this);
			}
		}
	}
}
