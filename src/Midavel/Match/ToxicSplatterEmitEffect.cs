/*
 * Runs a toxic splatter particle effect from Startup until it is shut down and its particles have
 * died out. Startup turns emission on for every cached system and registers for pausing, so
 * emission begins at Startup whatever state the systems had before. Shutdown turns emission back
 * off and sets a flag. Update then polls the particle counts and calls DestroyEffect when all are
 * zero. Pause and Resume freeze and continue the systems and the removal check together.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
    public sealed class ToxicSplatterEmitEffect : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Set by Shutdown and never reset, so the effect is removed once its particles are gone.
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
            // The array is read without a null guard, so Startup must come after Awake. Unity runs
            // Awake when an active object is instantiated.
            for (int i = 0; i < this.particleSystems.Length; ++i)
            {
                ParticleSystem particleSystem = this.particleSystems[i];
                ParticleSystem.EmissionModule emission = particleSystem.emission;
                // The emission module is a view onto the system, so setting enabled on this local
                // copy changes the system itself.
                emission.enabled = true;
            }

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

                        // Any one system with particles left keeps the effect for another frame.
                        if (particleSystem.particleCount > 0)
                        {
                            hasLiveParticles = true;
                            break;
                        }
                    }

                    // An empty array leaves hasLiveParticles false, so the effect is removed on the first
                    // frame after Shutdown.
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
                    // Particles already alive finish their lifetime, and Update removes the effect
                    // once they have.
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

                    // After Shutdown, Play resumes the fading particles without turning emission
                    // back on.
                    particleSystem.Play();
                }
            }
        }

        public void Pause()
        {
            // Disabling the component pauses the removal check as well.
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
                // The object is queued in the match manager's destroy buffer after being
                // unregistered.
                matchManager.AddToDestroyBuffer(this.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
