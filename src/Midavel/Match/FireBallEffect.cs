/*
 * Keeps a fireball particle effect alive until it is shut down and its last particles have faded,
 * then removes it. Awake caches the child particle systems, and Startup registers the object with
 * the match's pause manager. Pause and Resume freeze and continue every cached system. Shutdown
 * only turns emission off and sets a flag. Update then polls particle counts each frame and calls
 * DestroyEffect once none remain, which undoes the registration and hands the object to the
 * match's destroy buffer, or destroys it directly when no match manager exists.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
    public sealed class FireBallEffect : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Set by Shutdown and never cleared. While it is true, each Update checks whether the
        /// effect can be removed.
        /// </summary>
        private bool isShutdown;
        private ParticleSystem[] particleSystems;


        #region MonoBehaviour

        private void Awake()
        {
            // GetComponentsInChildren includes systems on this object itself and returns an empty
            // array rather than null when none are found.
            this.particleSystems = this.GetComponentsInChildren<ParticleSystem>();
        }

        #endregion


        public void Startup()
        {
            // Without a match manager the effect still plays but is not registered for pausing.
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

                        // The scan stops at the first system that still has particles, so one live
                        // particle anywhere keeps the whole effect alive for another frame.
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
                    // Disabling emission lets the particles already emitted live out their
                    // lifetime instead of vanishing, which is why Update waits for the counts to
                    // reach zero.
                    emission.enabled = false;
                }
            }
        }

        public void Resume()
        {
            // Re-enabling the component lets Unity call Update again, so the shutdown check
            // resumes along with the particles.
            this.enabled = true;

            if (this.particleSystems != null)
            {
                for (int i = 0; i < this.particleSystems.Length; ++i)
                {
                    ParticleSystem particleSystem = this.particleSystems[i];

                    if (particleSystem == null)
                        continue;

                    // Play continues a paused system without touching the emission module, so
                    // after Shutdown no new particles appear.
                    particleSystem.Play();
                }
            }
        }

        public void Pause()
        {
            // A disabled MonoBehaviour gets no Update calls, so the removal check is frozen while
            // paused.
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
                // Destruction is deferred to the match manager's buffer rather than done
                // immediately.
                matchManager.AddToDestroyBuffer(this.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
