/*
 * Plays a one-shot sonic ball impact and removes it after the longest child emission duration.
 * Start finds that duration and registers for pausing. Update sums frame time and calls
 * DestroyEffect once the sum passes it. Pause and Resume query the child systems again on every
 * call and toggle the component, so the timer only runs while the effect is unpaused.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
	public sealed class SonicBallHitEffect : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Largest child main.duration. It stays 0 with no child systems, and the effect then goes
        /// on the first frame.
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
                // main.duration covers emission only, without particle lifetimes.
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
            // Scaled frame time; nothing is added while the component is disabled.
            this.passedTime += Time.deltaTime;

            // Strict comparison: with a longest duration of 0.6, removal waits for a total above
            // 0.6.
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
                // Destruction is left to the match manager's buffer.
                matchManager.AddToDestroyBuffer(this.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
