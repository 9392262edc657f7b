/*
 * Declares the shared contract for assistance prompts: each holds the PlayerAssistanceOption it
 * waits for, a start delay and a completion callback, and leaves Startup, Shutdown and AnimateIn
 * to subclasses.
 */
using System;
using UnityEngine;
using Mode;

namespace Midavel
{
    public abstract class UIAssistanceMessage : MonoBehaviour
    {
        // public vars
        public Action OnComplete;
        public float startDelay;

        // vars
        public PlayerAssistanceOption assistanceOption;

        //---------------------------------------------------------------------
        public abstract bool Startup();
        public abstract bool Shutdown();
        public abstract void AnimateIn();
    }
}
