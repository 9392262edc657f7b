/*
 * Makes a dash particle effect follow a target transform at a fixed offset, and removes it once it
 * has been shut down and its particles are gone. Startup records the object's own local position
 * and rotation as offsets, registers for pausing and snaps to the target. Update then reapplies
 * offset plus target pose every frame. Shutdown turns emission off, and Update destroys the effect
 * when no cached system has live particles, so the trail keeps following the target while it
 * fades. Pause disables the component, which also stops the following.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
    public sealed class FireDashEffect : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Must be set before Startup, which reads its pose directly. Update skips following while
        /// it is null.
        /// </summary>
        public Transform target;


        private bool isShutdown;
        private ParticleSystem[] particleSystems;
        /// <summary>
        /// Cached in Startup and dereferenced by Update, so Startup must run before the first
        /// Update that has a target.
        /// </summary>
        private Transform currentTransform;
        /// <summary>
        /// World-space offset added to the target's position and not rotated by the target. For
        /// example, an offset of (0, 1, 0) with the target at (5, 0, 2) puts the effect at (5, 1,
        /// 2).
        /// </summary>
        private Vector3 positionOffset;
        /// <summary>
        /// Added component by component to the target's Euler angles, so a yaw offset of 90 with
        /// the target at yaw 30 gives yaw 120.
        /// </summary>
        private Vector3 rotationOffset;


        #region MonoBehaviour
        private void Awake()
        {
            this.particleSystems = this.GetComponentsInChildren<ParticleSystem>();
        }
        #endregion


        public void Startup()
        {
            this.currentTransform = this.transform;
            // The prefab's local placement becomes the offset, captured before the position is
            // overwritten below.
            this.positionOffset = this.currentTransform.localPosition;
            this.rotationOffset = this.currentTransform.localEulerAngles;

            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                matchManager.pauseManager.RegisterObject(this);
            }

            this.currentTransform.position = this.positionOffset + this.target.position;
            this.currentTransform.eulerAngles = this.rotationOffset + this.target.eulerAngles;
        }

        private void Update()
        {
            // Following happens before the shutdown check, so the effect stays attached to the
            // target while its remaining particles fade.
            if (this.target != null)
            {
                this.currentTransform.position = this.positionOffset + this.target.position;
                this.currentTransform.eulerAngles = this.rotationOffset + this.target.eulerAngles;
            }

            if (this.isShutdown)
            {
                if (this.particleSystems != null)
                {
                    bool hasLiveParticles = false;

                    for (int i = 0; i < this.particleSystems.Length; ++i)
                    {
                        ParticleSystem particleSystem = this.particleSystems[i];

                        // Any live particle in any system postpones removal by one frame.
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
                    // Only new emission stops; existing particles keep their lifetime.
                    emission.enabled = false;
                }
            }
        }

        public void Resume()
        {
            // Re-enabling the component also restarts following the target, since both happen in
            // Update.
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
            // While disabled the effect neither follows the target nor checks for removal.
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
                // Removal goes through the match manager's destroy buffer after the object is
                // unregistered from pausing.
                matchManager.AddToDestroyBuffer(this.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
