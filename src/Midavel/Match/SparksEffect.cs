/*
 * Shows sparks for a fixed one second and then removes them, whatever durations the particle
 * systems have. Awake caches the child systems for Pause and Resume. Start registers for pausing
 * without any separate setup call. Update accumulates frame time until the limit is passed and
 * then calls DestroyEffect.
 */
using System;
using UnityEngine;


namespace Midavel.Match
{
	public sealed class SparksEffect : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Fixed lifetime in seconds. Child durations are not read, so removal happens at one
        /// second either way.
        /// </summary>
        private float durationTime = 1f;
        private float passedTime;
        private ParticleSystem[] particleSystems;


        #region MonoBehaviour
        private void Awake()
        {
            this.particleSystems = this.GetComponentsInChildren<ParticleSystem>();
        }

        private void Start()
        {
            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                // Registration happens automatically when the object starts.
                matchManager.pauseManager.RegisterObject(this);
            }
        }

        private void Update()
        {
            // Scaled frame time. Paused time is not counted, because Update stops while the
            // component is disabled.
            this.passedTime += Time.deltaTime;

            // At a steady 0.02 seconds per frame, the total passes 1.0 on about the 51st frame.
            if (this.passedTime > this.durationTime)
                this.DestroyEffect();
        }
        #endregion


        #region IPauseable
        public void Resume()
        {
            this.enabled = true;

            if (this.particleSystems != null)
            {
                for (int i = 0; i < this.particleSystems.Length; ++i)
                {
                    ParticleSystem particleSystem = this.particleSystems[i];

                    if (particleSystem == null)
                        continue;

                    // Continues the frozen systems from where Pause stopped them.
                    particleSystem.Play();
                }
            }
        }

        public void Pause()
        {
            this.enabled = false;

            if (this.particleSystems != null)
            {
                for (int i = 0; i < this.particleSystems.Length; ++i)
                {
                    ParticleSystem particleSystem = this.particleSystems[i];

                    if (particleSystem == null)
                        continue;

                    particleSystem.Pause();
                }
            }
        }
        #endregion


        private void DestroyEffect()
        {
            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                matchManager.pauseManager.UnregisterObject(this);
                // The object is queued in the match manager's destroy buffer.
                matchManager.AddToDestroyBuffer(this.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
        
    }
}
