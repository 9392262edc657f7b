/*
 * Runs a particle group until its longest child duration has elapsed, then removes it, pausing and
 * resuming with the match. Start computes the lifetime and registers with the pause manager.
 * Update counts elapsed time, and DestroyEffect unregisters and queues destruction, or destroys
 * directly when no MatchManager exists.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The effect for highschool map boos when something celebratory happens.
	/// </summary>
	public sealed class BooEffect : MonoBehaviour, IPauseable
	{
		private float durationTime = 0;
		private float passedTime = 0.0f;

		private void Start()
		{
			// Each child system's main.duration is compared, and the maximum becomes durationTime.
			// Durations of 1.5 and 3 give a lifetime of 3 seconds.
			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();

			foreach (ParticleSystem particle in particles)
			{
				float duration = particle.main.duration;

				if (duration > durationTime)
				{
					durationTime = duration;
				}
			}

			if (MatchManager.IsAvailable)
			{
				MatchManager matchManager = MatchManager.Instance;
				matchManager.pauseManager.RegisterObject(this);
			}
		}

		private void Update()
		{
			passedTime += Time.deltaTime;

			if (passedTime > durationTime)
			{
				DestroyEffect();
			}
		}

        public void Resume()
        {
			enabled = true;
			
			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles)
			{
				particle.Play();
			}
        }

        /// <summary>
        /// Pausing disables Update and each child system, so the remaining lifetime and the
        /// particles resume in step.
        /// </summary>
        public void Pause()
        {
            // Pause per object and sub-spawned object pausing!
            enabled = false;

			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles)
			{
				particle.Pause();
			}
        }

		private void DestroyEffect()
		{
			if (MatchManager.IsAvailable)
			{
				MatchManager matchManager = MatchManager.Instance;
				matchManager.pauseManager.UnregisterObject(this);
				matchManager.AddToDestroyBuffer(gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
