/*
 * Plays a group of child particle systems for the longest main.duration among them, then removes
 * the object. It registers with the match pause manager when one exists. Pause and Resume both
 * disable or enable the timer and pause or play every child system, so the particles and the
 * lifetime freeze together.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The particle effect played for a heavy footstep.
	/// </summary>
	public sealed class BigBoyFootstepEffect : MonoBehaviour, IPauseable
	{
		private float durationTime = 0;
		private float passedTime = 0.0f;

		private void Start()
		{
			// The lifetime is the largest main.duration among the child systems. With no children
			// it stays 0, and the first Update with a positive deltaTime destroys the object.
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
			
			// Resume calls Play on every child system, so any system that was not playing before
			// the pause also starts.
			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles)
			{
				particle.Play();
			}
        }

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

		/// <summary>
		/// This path is the only place the effect unregisters from the pause manager; the class has
		/// no OnDestroy.
		/// </summary>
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
