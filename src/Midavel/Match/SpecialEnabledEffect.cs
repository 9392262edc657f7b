/*
 * Keeps an indicator particle effect that can be shown and hidden repeatedly, and removes it once
 * it is shut down and its particles have faded. Awake caches the child systems, Startup registers
 * for pausing, and Show and Hide switch emission on and off without ending the effect. Shutdown
 * disables emission and sets a flag that Show obeys, so a shut-down effect does not start emitting
 * again. Update then waits for the particle counts to reach zero and calls DestroyEffect.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
	public sealed class SpecialEnabledEffect : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Set only by Shutdown. Update reads it to start the removal check, and Show reads it to
        /// refuse to re-enable emission.
        /// </summary>
        private bool isShutdown;
        private ParticleSystem[] particleSystems;


        #region MonoBehaviour

        private void Awake()
        {
            // The array is only null before this runs, since GetComponentsInChildren returns an
            // empty array when nothing is found.
            this.particleSystems = this.GetComponentsInChildren<ParticleSystem>();
        }

        #endregion


        public void Startup()
        {
            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                matchManager.pauseManager.RegisterObject(this);
            }
        }

        private void Update()
        {
            // Hide leaves this false, so a hidden effect stays alive with zero particles until
            // Shutdown.
            if (this.isShutdown)
            {
                if (this.particleSystems != null)
                {
                    bool hasLiveParticles = false;

                    for (int i = 0; i < this.particleSystems.Length; ++i)
                    {
                        ParticleSystem particleSystem = this.particleSystems[i];

                        // Any system with particles left keeps the effect for one more frame.
                        if (particleSystem.particleCount > 0)
                        {
                            hasLiveParticles = true;
                            break;
                        }
                    }

                    // An empty array leaves hasLiveParticles false, so removal comes on the first frame after
                    // Shutdown.
                    if (!hasLiveParticles)
                    {
                        this.DestroyEffect();
                        return;
                    }
                }
                else
                {
                    this.DestroyEffect();
                    return;
                }
            }
        }


        #region IPauseable

        public void Shutdown()
        {
            this.isShutdown = true;

            if (this.particleSystems != null)
            {
                for (int i = 0; i < this.particleSystems.Length; ++i)
                {
                    ParticleSystem particleSystem = this.particleSystems[i];

                    if (particleSystem == null)
                        continue;

                    ParticleSystem.EmissionModule emission = particleSystem.emission;
                    // The same emission change as Hide, plus the flag that makes it final.
                    emission.enabled = false;
                }
            }
        }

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

                    // Play does not touch emission, so a hidden or shut-down effect resumes
                    // without emitting.
                    particleSystem.Play();
                }
            }
        }

        public void Pause()
        {
            // Disabling the component also pauses the removal check in Update.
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
        
        /// <summary>
        /// Re-enables emission on every cached system, for example after Hide. Calls after Shutdown
        /// return early, so the fade-out and removal are not undone.
        /// </summary>
        public void Show()
        {
            if (this.particleSystems == null)
                return;

            if (this.isShutdown)
                return;

            for (int i = 0; i < this.particleSystems.Length; ++i)
            {
                ParticleSystem particleSystem = this.particleSystems[i];

                if (particleSystem == null)
                    continue;

                ParticleSystem.EmissionModule emission = particleSystem.emission;
                emission.enabled = true;
            }
        }

        /// <summary>
        /// Stops new particles but leaves existing ones to finish their lifetime. It does not mark
        /// the effect for removal, so Show can bring it back.
        /// </summary>
        public void Hide()
        {
            if (this.particleSystems == null)
                return;

            for (int i = 0; i < this.particleSystems.Length; ++i)
            {
                ParticleSystem particleSystem = this.particleSystems[i];

                if (particleSystem == null)
                    continue;

                ParticleSystem.EmissionModule emission = particleSystem.emission;
                // The emission module is a view onto the system, so setting enabled on this local
                // copy changes the system itself.
                emission.enabled = false;
            }
        }


        private void DestroyEffect()
        {
            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                matchManager.pauseManager.UnregisterObject(this);
                // Removal goes through the match manager's destroy buffer after the object leaves
                // the pause manager.
                matchManager.AddToDestroyBuffer(this.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
