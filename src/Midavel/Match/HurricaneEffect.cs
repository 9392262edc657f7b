/*
 * Runs a hurricane particle effect until it is shut down and its particles have died out, then
 * removes it. Awake caches the child systems, and Startup must be called to register for pausing.
 * Shutdown sets the flag and calls StopEmitting. StopEmitting and ResumeEmitting can also be
 * called on their own to toggle emission without ending the effect. Update polls particle counts
 * only after Shutdown and calls DestroyEffect once none remain.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
    public sealed class HurricaneEffect : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Never cleared once set, so ResumeEmitting after Shutdown does not cancel removal. It
        /// only delays removal while new particles keep the counts above zero.
        /// </summary>
        private bool isShutdown;
        private ParticleSystem[] particleSystems;


        #region MonoBehaviour

        private void Awake()
        {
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
            if (this.isShutdown)
            {
                if (this.particleSystems != null)
                {
                    bool hasLiveParticles = false;

                    for (int i = 0; i < this.particleSystems.Length; ++i)
                    {
                        ParticleSystem particleSystem = this.particleSystems[i];

                        // One system with live particles is enough to keep the effect for another
                        // frame.
                        if (particleSystem.particleCount > 0)
                        {
                            hasLiveParticles = true;
                            break;
                        }
                    }

                    if (!hasLiveParticles)
                    {
                        // An empty array leaves hasLiveParticles false, so removal comes on the first frame
                        // after Shutdown.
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
            // Shutdown reuses StopEmitting, so both disable emission in the same way.
            this.StopEmitting();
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

                    // Play continues the paused systems, and emission stays as StopEmitting or
                    // ResumeEmitting last set it.
                    particleSystem.Play();
                }
            }
        }

        public void Pause()
        {
            // Stopping Update also pauses the removal check.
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
        /// Turns off emission without setting isShutdown, so the effect stays alive and idle until
        /// ResumeEmitting or Shutdown. It iterates the cached array directly, so Awake must have
        /// run.
        /// </summary>
        public void StopEmitting()
        {
            for (int i = 0; i < this.particleSystems.Length; ++i)
            {
                ParticleSystem particleSystem = this.particleSystems[i];

                if (particleSystem == null)
                    continue;

                ParticleSystem.EmissionModule emission = particleSystem.emission;
                emission.enabled = false;
            }
        }

        /// <summary>
        /// Reverses StopEmitting for every cached system, letting new particles appear again.
        /// </summary>
        public void ResumeEmitting()
        {
            for (int i = 0; i < this.particleSystems.Length; ++i)
            {
                ParticleSystem particleSystem = this.particleSystems[i];

                if (particleSystem == null)
                    continue;

                ParticleSystem.EmissionModule emission = particleSystem.emission;
                emission.enabled = true;
            }
        }


        private void DestroyEffect()
        {
            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                matchManager.pauseManager.UnregisterObject(this);
                // The object is unregistered from pausing before it goes to the destroy buffer.
                matchManager.AddToDestroyBuffer(this.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
