/*
 * Plays a ground-impact particle burst and removes it once the longest child emission duration has
 * passed. Start finds the maximum main.duration among the child systems and registers for pausing.
 * Update adds each frame's time and calls DestroyEffect when the total exceeds that maximum. Pause
 * and Resume fetch the child systems afresh on every call and toggle the component, which also
 * halts the timer.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
	public sealed class HitGroundEffect : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Largest child main.duration in seconds, or 0 when there are no child systems, which
        /// means removal on the first frame.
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
                // Only the emission length is measured; particle lifetimes are not added.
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
            // Paused time is excluded, because Update is not called while the component is
            // disabled.
            this.passedTime += Time.deltaTime;

            // With durations 0.5 and 1.0, removal comes on the first frame whose running total
            // goes past 1.0.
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
                // The object is queued in the match manager's destroy buffer instead of being
                // destroyed here.
                matchManager.AddToDestroyBuffer(this.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
