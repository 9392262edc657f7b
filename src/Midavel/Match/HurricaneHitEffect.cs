/*
 * Plays a short hurricane impact effect and removes it when the longest child emission duration
 * has passed. Awake caches the child systems, so Start can read their durations and Pause and
 * Resume can reach them without another lookup. Start also registers for pausing. Update advances
 * a timer and calls DestroyEffect once the timer exceeds the measured duration.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
	public sealed class HurricaneHitEffect : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Maximum of the cached systems' main.duration, or 0 when there are none.
        /// </summary>
        private float durationTime;
        private float passedTime;
        private ParticleSystem[] particleSystems;


        #region MonoBehaviour

        private void Awake()
        {
            this.particleSystems = this.GetComponentsInChildren<ParticleSystem>();
        }

        private void Start()
        {
            // Relies on Awake having filled the array, which Unity does before Start.
            for (int i = 0; i < this.particleSystems.Length; ++i)
            {
                ParticleSystem particleSystem = this.particleSystems[i];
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
            // Frozen while paused, because Pause disables the component and Update is then not
            // called.
            this.passedTime += Time.deltaTime;

            // For example, durations 0.8 and 1.2 give 1.2, so removal happens on the first frame
            // after 1.2 seconds of accumulated time.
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

                    // Continues from where Pause froze the system.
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
                // Removal is deferred through the match manager's destroy buffer.
                matchManager.AddToDestroyBuffer(this.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
