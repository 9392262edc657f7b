/*
 * Runs the DJ as a chain of state components on its own GameObject, holding one at a time. Start
 * registers with the pause manager and enters Idle with autoTransition off, so the DJ stays idle
 * until a setter is called with true. After that call, the states hand over to one another by
 * themselves. Each setter passes autoTransition through the callback, which runs before the new
 * state's Startup. Pause and Resume toggle this component, the Animator and the current state
 * together.
 */
using System;
using UnityEngine;

namespace Midavel.Match.Environments.Wasteland
{
	public class DJGlubzCharacter : MonoBehaviour, IPauseable
	{
		[NonSerialized]
		public Animator currentAnimator;

		[NonSerialized]
		public AudioPlayer currentAudioPlayer;

		private DJGlubzCharacterState currentState;

		private void Awake()
		{
			currentAnimator = GetComponent<Animator>();
			currentAudioPlayer = GetComponent<AudioPlayer>();
		}

		private void Start()
		{
			MatchManager instance = MatchManager.Instance;
			instance.pauseManager.RegisterObject(this);
			SetIdle();
		}

		public void SetCurrentState<T>(Action<T> onBeforeStartup = null) where T : DJGlubzCharacterState, new()
		{
			RemoveCurrentState();
			T t = base.gameObject.AddComponent<T>();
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
				// and Resume off the outgoing state.
				UnityEngine.Object.Destroy(currentState);
				currentState = null;
			}
		}

		public void SetIdle(bool autoTransition = false)
		{
			SetCurrentState(delegate(DJGlubzCharacterIdleState x)
			{
				x.autoTransition = autoTransition;
			});
		}

		public void SetDancing(bool autoTransition = false)
		{
			SetCurrentState(delegate(DJGlubzCharacterDancingState x)
			{
				x.autoTransition = autoTransition;
			});
		}

		public void SetScratchDecks(bool autoTransition = false)
		{
			SetCurrentState(delegate(DJGlubzCharacterScratchDecksState x)
			{
				x.autoTransition = autoTransition;
			});
		}

		public void OnScratchDecks()
		{
		}

		public void Resume()
		{
			base.enabled = true;
			currentAnimator.enabled = true;
			if (currentState)
			{
				currentState.enabled = true;
			}
		}

		public void Pause()
		{
			base.enabled = false;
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
