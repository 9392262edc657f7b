/*
 * A crowd flag that registers with the match pause manager and plays one looping animation. Each
 * animation is held as a separate state component on the same GameObject. Start picks the first
 * state from initialState. SetBehaviourState shuts down and destroys any previous state before
 * adding the new one, so at most one state is current. Pause and Resume switch the state
 * component, the Flag and the Animator off or on together.
 */
using Midavel.Test;
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// RANDOM is resolved once in Start to swish, bounce or wave.
	/// </summary>
	public enum MatchSpectatorForegroundFlagStates
	{
		NONE = 0,
		RANDOM,
		SWISH,
		BOUNCE,
		WAVE,
	}

	public sealed class MatchSpectatorForegroundFlag : MonoBehaviour, IPauseable
	{
		public Transform currentTransform;
		public Animator currentAnimator;
		public Test.Flag flag;
		public Vector3 pivotOffset;

		public MatchSpectatorForegroundFlagStates initialState;

		[System.NonSerialized] public MatchSpectatorForegroundFlagState currentState;

		private void Reset()
		{
			currentTransform = transform;
			currentAnimator = GetComponentInChildren<Animator>();
			flag = GetComponentInChildren<Flag>();
		}

		private void Start()
		{
			MatchManager matchManager = MatchManager.Instance;
			// Expects a MatchManager to exist when Start runs. The matching unregister happens in
			// OnDestroy.
			matchManager.pauseManager.RegisterObject(this);

			switch(initialState)
			{
				case MatchSpectatorForegroundFlagStates.NONE:
					break;
				case MatchSpectatorForegroundFlagStates.RANDOM:
					SetRandomState();
					break;
				case MatchSpectatorForegroundFlagStates.SWISH:
					SetSwishState();
					break;
				case MatchSpectatorForegroundFlagStates.BOUNCE:
					SetBounceState();
					break;
				case MatchSpectatorForegroundFlagStates.WAVE:
					SetWaveState();
					break;
			}
		}

        /// <summary>
        /// onBeforeStartup runs after AddComponent but before Startup, so a caller can set fields
        /// that Startup reads.
        /// </summary>
        public void SetBehaviourState<T>(System.Action<T> onBeforeStartup = null) where T : MatchSpectatorForegroundFlagState, new()
        {
            // The old state is shut down before the new one is added, so its Shutdown never
            // overlaps the new state's Startup.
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

        public void SetRandomState()
		{
			// Values 0 to 2 map to swish, bounce and wave. Any other value leaves the current
			// state as it is.
			int randomValue = RandomUtil.GetRange(0, 3);

			switch(randomValue)
			{
				case 0:
					SetSwishState();
					break;
				case 1:
					SetBounceState();
					break;
				case 2:
					SetWaveState();
					break;
			}
		}

		public void SetSwishState()
        {
			SetBehaviourState<MatchSpectatorForegroundFlagSwishState>();
		}

		public void SetBounceState()
        {
			SetBehaviourState<MatchSpectatorForegroundFlagBounceState>();
		}

		public void SetWaveState()
        {
			SetBehaviourState<MatchSpectatorForegroundFlagWaveState>();
		}

		/// <summary>
		/// With initialState NONE, currentState is null here and only the flag and animator resume.
		/// </summary>
		public void Resume()
        {
			if (currentState != null)
				currentState.enabled = true;
			flag.enabled = true;
			currentAnimator.enabled = true;
		}

		/// <summary>
		/// Disabling the state component stops its Update-driven work, and disabling the Animator
		/// freezes the clip.
		/// </summary>
		public void Pause()
        {
			if (currentState != null)
				currentState.enabled = false;
			flag.enabled = false;
			currentAnimator.enabled = false;
		}

        /// <summary>
        /// Unregisters only while a match manager is still available, so destruction during scene
        /// teardown does not need one.
        /// </summary>
        private void OnDestroy()
        {
			if(MatchManager.IsAvailable)
            {
				MatchManager m = MatchManager.Instance;
				m.pauseManager.UnregisterObject(this);
            }
        }
    }
}
