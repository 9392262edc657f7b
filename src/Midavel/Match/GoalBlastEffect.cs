/*
 * Plays a one-shot goal blast and removes it after the longest duration among its child particle
 * systems has elapsed. Start measures that duration and registers for pausing. Update accumulates
 * frame time and calls DestroyEffect once that duration is exceeded. Pause and Resume look up the
 * child systems again on each call, and disabling the component also stops the timer.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
    public sealed class GoalBlastEffect : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Starts at 0 and rises to the largest main.duration. With no child systems it stays 0,
        /// and the effect is removed on the first frame with a positive delta time.
        /// </summary>
        private float durationTime;
        private float passedTime;


        #region MonoBehaviour
        private void Start()
        {
            ParticleSystem[] particleSystems = this.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < particleSystems.Length; ++i)
            {
                ParticleSystem particleSystem = particleSystems[i];
                // main.duration is the system's emission length; particle lifetimes are not added
                // to it.
                float duration = particleSystem.main.duration;

                if (duration > this.durationTime)
                    this.durationTime = duration;
            }

            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                matchManager.pauseManager.RegisterObject(this);
            }
        }

        private void Update()
        {
            // Time.deltaTime is scaled time, and nothing accumulates while Pause has the component
            // disabled.
            this.passedTime += Time.deltaTime;

            // Strictly greater: with durations 1.5 and 2.0 the effect is removed on the first
            // frame where accumulated time passes 2.0.
            if (this.passedTime > this.durationTime)
                this.DestroyEffect();
        }
        #endregion


        #region IPauseable
        public void Resume()
        {
            this.enabled = true;

            ParticleSystem[] particleSystems = this.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < particleSystems.Length; ++i)
            {
                ParticleSystem particleSystem = particleSystems[i];
                particleSystem.Play();
            }
        }

        public void Pause()
        {
            this.enabled = false;

            ParticleSystem[] particleSystems = this.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < particleSystems.Length; ++i)
            {
                ParticleSystem particleSystem = particleSystems[i];
                particleSystem.Pause();
            }
        }
        #endregion


        private void DestroyEffect()
        {
            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                matchManager.pauseManager.UnregisterObject(this);
                matchManager.AddToDestroyBuffer(this.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
