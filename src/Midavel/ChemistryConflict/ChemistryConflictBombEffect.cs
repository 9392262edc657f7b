/*
 * Removes a one-shot particle effect once it is spent. Start makes every child particle system
 * non-looping and records the longest duration, and Update destroys the object only after that
 * time has passed and no child has any live particles.
 */
using UnityEngine;

namespace Midavel.ChemistryConflict
{
	public sealed class ChemistryConflictBombEffect : MonoBehaviour
	{
		private ParticleSystem[]					particleSystems;
		private float								maxDuration;
		private float								passedTime;

		private void Start()
		{
			particleSystems = GetComponentsInChildren<ParticleSystem>();

			for (int i = 0; i < particleSystems.Length; i++)
			{
				ParticleSystem system = particleSystems[i];
				ParticleSystem.MainModule main = system.main;
				maxDuration = Mathf.Max(main.duration, maxDuration);
				main.loop = false;
			}
		}

		private void Update()
		{
			passedTime += Time.deltaTime;

			// Make sure the effect is destroyed after its duration has passed.

			if (passedTime > maxDuration)
			{
				// Ensure that all particles have died.

				float particles = 0f;

				for (int i = 0; i < particleSystems.Length; i++)
				{
					ParticleSystem system = particleSystems[i];
					particles += system.particleCount;
				}

				if (particles == 0f)
				{
					Destroy(gameObject);
				}
			}
		}
	}
}
