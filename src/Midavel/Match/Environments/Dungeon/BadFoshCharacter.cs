/*
 * Drives a character through states that are themselves components on this GameObject. Switching
 * calls Shutdown on the current state and destroys it, then adds the next state and calls its
 * Startup. States reach back here for the Animator and AudioPlayer cached in Awake. The class
 * registers with the match pause manager in Start and unregisters in OnDestroy while MatchManager
 * is still available. Pausing stops the Animator and disables the current state component.
 */
using System;
using UnityEngine;

namespace Midavel.Match.Environments.Dungeon
{

    public class BadFoshCharacter : MonoBehaviour, IPauseable
    {
        [NonSerialized]
        public Animator currentAnimator;

        [NonSerialized]
        public AudioPlayer currentAudioPlayer;

        private BadFoshCharacterState currentState;

        private void Awake()
        {
            currentAnimator = GetComponent<Animator>();
            currentAudioPlayer = GetComponent<AudioPlayer>();
        }

        private void Start()
        {
            MatchManager matchManager = MatchManager.Instance;
            matchManager.pauseManager.RegisterObject(this);
        }

        /// <summary>
        /// The callback runs after AddComponent but before Startup, so callers can configure the
        /// new state first. currentState is assigned only after Startup returns, so it is still
        /// null while Startup runs.
        /// </summary>
        public void SetCurrentState<T>(Action<T> onBeforeStartup = null) where T : BadFoshCharacterState, new()
        {
            RemoveCurrentState();
            T newState = gameObject.AddComponent<T>();
            if (onBeforeStartup != null)
            {
                onBeforeStartup(newState);
            }

            newState.Startup();
            currentState = newState;
        }

        public void RemoveCurrentState()
        {
            if (currentState == null)
            {
                return;
            }
            // Unity defers Destroy to the end of the frame, so Shutdown is the synchronous point
            // where a state must stop its work.
            currentState.Shutdown();
            Destroy(currentState);
            currentState = null;
        }

        public void SetIdleState()
        {
            RemoveCurrentState();
            currentState = gameObject.AddComponent<BadFoshCharacterIdleState>();
            currentState.Startup();
        }

        public void SetMouthOpenState()
        {
            RemoveCurrentState();
            currentState = gameObject.AddComponent<BadFoshCharacterOpenMouthState>();
            currentState.Startup();
        }

        public void OnMouthOpen()
        {

        }

        public void OnMouthClose()
        {
        }

        public void Resume()
        {
            currentAnimator.enabled = true;
            if (currentState != null)
            {
                currentState.enabled = true;
            }
        }

        public void Pause()
        {
            currentAnimator.enabled = false;
            if (currentState != null)
            {
                currentState.enabled = false;
            }
        }

        private void OnDestroy()
        {
            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                matchManager.pauseManager.UnregisterObject(this);
            }
        }
    }
}
