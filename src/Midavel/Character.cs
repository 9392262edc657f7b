/*
 * Base component for animated characters. Awake caches the Animator, MotionManager and Transform,
 * and Update can pin the local Y position to zero every frame. It holds one CharacterBehaviour
 * component at a time as currentState. SetBehaviourState swaps states in a fixed order: it shuts
 * down and destroys the old state, adds the new component, lets the caller configure it, then
 * calls Startup.
 */
using System;
using UnityEngine;
using Mode;

namespace Midavel
{
    public class Character : MonoBehaviour
    {
        [NonSerialized] public Animator currentAnimator;
        [NonSerialized] public MotionManager motionManager;
        [NonSerialized] public Transform currentTransform;
        [NonSerialized] public CharacterBehaviour currentState;

        public bool isYLocked;

        // helper methods
        //----------------------------------------------------------------------
        protected virtual void Awake()
        {
            currentAnimator = GetComponent<Animator>();
            motionManager = GetComponent<MotionManager>();
            currentTransform = transform;
        }

        //----------------------------------------------------------------------
        protected virtual void Update()
        {
            // While isYLocked, local y is forced to 0 every frame, so any vertical offset is
            // undone; for example, local (2, 1.5, 3) becomes (2, 0, 3).
            if (isYLocked)
            {
                Vector3 localPos = currentTransform.localPosition;
                localPos.y = 0;
                currentTransform.localPosition = localPos;
            }
        }

        //----------------------------------------------------------------------
        public bool HasBehaviourState<T>()
        {
            // Finds any component of type T on the GameObject, whether or not it is currentState.
            return GetComponent<T>() != null;
        }

        //----------------------------------------------------------------------
        public T SetBehaviourState<T>(Action<T> onBeforeStartup = null) where T : CharacterBehaviour, new()
        {
            RemoveBehaviourState();

            T characterState = gameObject.AddComponent<T>();
            currentState = characterState;

            // onBeforeStartup runs after AddComponent but before Startup, so the caller can set
            // fields on the new state before it starts.
            if (onBeforeStartup != null)
            {
                onBeforeStartup(characterState);
            }

            currentState.Startup();

            return characterState;
        }

        //----------------------------------------------------------------------
        public T GetBehaviourState<T>() where T : CharacterBehaviour, new()
        {
            return GetComponent<T>();
        }

        //----------------------------------------------------------------------
        public void RemoveBehaviourState()
        {
            if (currentState == null)
                return;

            // Shutdown runs before Destroy. Unity defers component destruction to the end of the
            // frame, so GetComponent can still find the old state until then.
            currentState.Shutdown();
            Destroy(currentState);
            currentState = null;
        }

        //----------------------------------------------------------------------
        public void PlayAnimation(string triggerName)
        {
            // Resetting first clears any trigger still pending from an earlier call, so only this
            // request remains set.
            currentAnimator.ResetTrigger(triggerName);
            currentAnimator.SetTrigger(triggerName);
        }
    }
}
