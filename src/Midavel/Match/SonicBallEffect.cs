/*
 * Drives a sonic ball particle effect that turns to face back along its own movement and scales
 * with its speed, and removes it after shutdown once its particles are gone. Startup records the
 * starting position and registers for pausing. Each Update compares the current position with the
 * previous frame's to set rotation and a uniform scale. Shutdown turns emission off, and Update
 * keeps orienting and scaling the effect while it waits for the particle counts to reach zero.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
	public sealed class SonicBallEffect : MonoBehaviour, IPauseable
    {
        private bool isShutdown;
        private ParticleSystem[] particleSystems;
        /// <summary>
        /// Position from the previous frame. Startup seeds it, so the first displacement is
        /// measured from the spawn point and not from the zero vector.
        /// </summary>
        private Vector3 lastPosition;


        #region MonoBehaviour

        private void Awake()
        {
            this.particleSystems = this.GetComponentsInChildren<ParticleSystem>();
        }

        #endregion


        public void Startup()
        {
            this.lastPosition = this.transform.position;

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

                        if (particleSystem.particleCount > 0)
                        {
                            hasLiveParticles = true;
                            break;
                        }
                    }

                    // DestroyEffect does not end this frame's work: rotation and scale below are
                    // still updated in the same frame.
                    if (!hasLiveParticles)
                    {
                        this.DestroyEffect();
                    }
                }
                else
                {
                    this.DestroyEffect();
                }
            }
            
            var currentPosition = this.transform.position;
            // Points from the current position back to the last one, so LookRotation below turns
            // the forward axis opposite to the direction of travel.
            var directionVector = lastPosition - currentPosition;
            
            // Skips rotation when the object has not moved, since LookRotation has no direction to
            // use for a zero vector. The previous rotation is kept.
            if (!directionVector.normalized.IsZero())
                this.transform.rotation = Quaternion.LookRotation(directionVector, Vector3.up);

            var magnitude = directionVector.magnitude;
            // The per-frame distance, passed with the bounds 0 to 0.75 and 0 to 1, gives the scale
            // factor. A stationary frame passes distance 0.
            var normalizedScaleFactor = FloatExtensions.Normalize(magnitude, 0f, 0.75f, 0f, 1f, true);
            
            // The same factor on all three axes keeps the effect's proportions.
            this.transform.localScale = new Vector3(normalizedScaleFactor, normalizedScaleFactor, normalizedScaleFactor);
            // Stored last, so the next frame measures only its own displacement.
            this.lastPosition = currentPosition;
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
                    // Stops new particles while orientation and scaling continue for the ones that
                    // remain.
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

                    particleSystem.Play();
                }
            }
        }

        public void Pause()
        {
            // With Update stopped, lastPosition is not refreshed. Any movement during the pause
            // shows up as a single displacement on the first resumed frame.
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
                // Queued in the match manager's destroy buffer after unregistering from pausing.
                matchManager.AddToDestroyBuffer(this.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
