/*
 * Drives a background character through two independent state machines: one for body animation and
 * one for eye texture motion. Each machine holds a single state component on the same GameObject.
 * Switching a state shuts down and destroys the old component, then adds the new one, optionally
 * configures it through a callback, and starts it. The character registers with the match pause
 * manager in Start, and pausing stops the animator, this component and both current states.
 */
using System;
using UnityEngine;

namespace Midavel.Match.Environments.Backstreet {
    public class FrancisCharacter : MonoBehaviour, IPauseable
    {
		[NonSerialized]
        public Animator currentAnimator;

		[NonSerialized]
		public SkinnedMeshRenderer currentRenderer;

		[NonSerialized]
		public AudioPlayer currentAudioPlayer;

		public Transform eyeTransform;

		FrancisCharacterState currentCharacterState;
		FrancisCharacterEyeState currentEyeState;

		void Awake()
		{
			// The state classes read these cached fields, so they must be set here, before Start
			// creates the first eye state.
			currentAnimator = GetComponent<Animator>();
			currentRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
			currentAudioPlayer = GetComponent<AudioPlayer>();
			currentRenderer.sortingOrder = 3;
		}

		void Start()
		{
			MatchManager instance = MatchManager.Instance;
			instance.pauseManager.RegisterObject(this);

			SetFranticEyeState();
		}

		public void SetCurrentState<T>(Action<T> onBeforeStartup = null) where T : FrancisCharacterState, new()
		{
			RemoveCurrentState();

			// AddComponent runs the new state's Awake and OnEnable at once, so values set in
			// onBeforeStartup are in place before Startup but not before those Unity callbacks.
			T state = gameObject.AddComponent<T>();
			if(onBeforeStartup != null) {
				onBeforeStartup(state);
			}
			state.Startup();
			currentCharacterState = state;
		}

		public void RemoveCurrentState()
		{
			if(currentCharacterState == null) {
				return;
			}

			currentCharacterState.Shutdown();
			// Destroy takes effect only after the current update loop. Clearing the field right
			// away stops a later call from shutting the same state down twice.
			Destroy(currentCharacterState);
			currentCharacterState = null;
		}

		public void SetIdleState()
		{
			SetCurrentState<FrancisCharacterIdleState>();
		}

		public void SetLandingState()
		{
			SetCurrentState<FrancisCharacterLandingState>();
		}

		public void SetCurrentEyeState<T>(Action<T> onBeforeStartup = null) where T : FrancisCharacterEyeState
		{
			RemoveCurrentEyeState();

			T state = gameObject.AddComponent<T>();
			if(onBeforeStartup != null) {
				onBeforeStartup(state);
			}
			state.Startup();
			currentEyeState = state;
		}

		public void RemoveCurrentEyeState()
		{
			if(currentEyeState == null) {
				return;
			}

			currentEyeState.Shutdown();
			Destroy(currentEyeState);
			currentEyeState = null;
		}

		public void SetIdleEyeState()
		{
			SetCurrentEyeState<FrancisCharacterEyeIdleState>();
		}

		public void SetFranticEyeState()
		{
			SetCurrentEyeState<FrancisCharacterEyeFranticState>();
		}

		public void SetBallTrackEyeState()
		{
			SetCurrentEyeState<FrancisCharacterEyeBallTrackState>();
		}

		public void SetCameraStareEyeState()
		{
			SetCurrentEyeState<FrancisCharacterEyeCameraStareState>();
		}


		public void OnLanding()
		{

		}

		public void OnLanded()
		{
			// Four seconds after landing, the eyes switch from their current state to ball
			// tracking.
			this.DelayedAction(4f, SetBallTrackEyeState);
		}

		#region IPauseable implementation
		/// <summary>
		/// Re-enables the animator, this component and whichever body and eye states currently
		/// exist.
		/// </summary>
		public void Resume() {
			bool state = true;
			this.currentAnimator.enabled = state;
			enabled = state;
			if(currentCharacterState != null) {
				currentCharacterState.enabled = true;
			}
			if(currentEyeState != null) {
				currentEyeState.enabled = true;
			}
		}

		/// <summary>
		/// Disabling the state components stops their Update calls, which freezes the eye offsets
		/// where they are.
		/// </summary>
		public void Pause() {
			bool state = false;
			this.currentAnimator.enabled = state;
			enabled = state;
			if(currentCharacterState != null) {
				currentCharacterState.enabled = false;
			}
			if(currentEyeState != null) {
				currentEyeState.enabled = false;
			}
		}
		#endregion

		void OnDestroy()
		{
			// Unregisters from the pause manager only when a MatchManager is still available.
			if(MatchManager.IsAvailable) {
				MatchManager instance = MatchManager.Instance;
				instance.pauseManager.UnregisterObject(this);
			}
		}
	}
}
