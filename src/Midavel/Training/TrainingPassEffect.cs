/*
 * Plays the assigned particle system on start and destroys its own GameObject once playback stops.
 */
using UnityEngine;

namespace Midavel.Training
{
	public class TrainingPassEffect: MonoBehaviour
	{
		[SerializeField]
		private ParticleSystem passParticleSystem;

		void Start ()
		{
			passParticleSystem.Play ();
		}

		void Update ()
		{
			if (!passParticleSystem.isPlaying) {
				Destroy (gameObject);
			}
		}
	}
}
