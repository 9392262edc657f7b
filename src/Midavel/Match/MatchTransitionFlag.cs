/*
 * A scene singleton whose Animator drives a transition flag through idle and transition states.
 * Each state is a component swapped in by SetBehaviourState, and Start begins in idle. The
 * animation calls OnTransition, which raises Transitioned for every subscriber and raises
 * TransitionedOneTime once before clearing it.
 */
using Mode;
using UnityEngine;

namespace Midavel.Match
{
	public sealed class MatchTransitionFlag : MonoBehaviour
	{
		private static MatchTransitionFlag instance;
		public static MatchTransitionFlag Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<MatchTransitionFlag>();
				}
				return instance;
			}
		}
		public static bool IsAvailable => Instance != null;

		public Animator currentAnimator;
		[System.NonSerialized] public MatchTransitionFlagState currentState;

		public event System.Action Transitioned;
		/// <summary>
		/// Subscribers are dropped after the first firing, so a handler must subscribe again for
		/// each transition.
		/// </summary>
		public event System.Action TransitionedOneTime;

		private void Reset()
		{
			currentAnimator = GetComponent<Animator>();
		}

		private void Start()
		{
			SetIdleState();
		}

		public void SetBehaviourState<T>(System.Action<T> onBeforeStartup = null) where T : MatchTransitionFlagState, new()
		{
			RemoveCurrentState();
			T newState = gameObject.AddComponent<T>();
			onBeforeStartup?.Invoke(newState);
			newState.Startup();
			currentState = newState;
		}

		public void RemoveCurrentState()
		{
			if (currentState != null)
			{
				currentState.Shutdown();
				Destroy(currentState);
				currentState = null;
			}
		}

		public void SetTransitionState()
        {
			SetBehaviourState<MatchTransitionFlagTransitionState>();
		}

		public void SetIdleState()
        {
			SetBehaviourState<MatchTransitionFlagIdleState>();
		}

		/// <summary>
		/// Marked obsolete so that code calls produce a warning. It is meant to be called by an
		/// animation event.
		/// </summary>
		[System.Obsolete("Method is an Animator Callback")]
		public void OnTransition()
        {
			Transitioned?.Invoke();
			if (TransitionedOneTime != null)
			{
				TransitionedOneTime();
				// Cleared after the call, so any handler added during the call is dropped as well.
				TransitionedOneTime = null;
			}
        }
	}
}
