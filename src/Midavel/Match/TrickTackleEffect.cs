/*
 * Plays a timed tackle effect. For two seconds the particle systems and trail play; then emission
 * stops and the trail time shrinks. Once no particles remain and the trail time reaches zero, the
 * object removes itself. It registers with the match pause manager when one is available, and
 * pausing stops both the timer and the particles.
 */
using UnityEngine;

namespace Midavel.Match
{
	public sealed class TrickTackleEffect : MonoBehaviour, IPauseable
	{
		private float passedTime;
		private float durationTime = 2f;
		private bool isShutdown;
		private ParticleSystem[] particleSystems;
		private TrailRenderer trailRenderer;
		private MatchCharacter attachedCharacter;
		private void Awake ()
		{
			// Components are gathered once. Update reads trailRenderer without a check, so a
			// TrailRenderer must exist among the children.
			particleSystems = GetComponentsInChildren<ParticleSystem> ();
			attachedCharacter = GetComponentInParent<MatchCharacter> ();
			trailRenderer = GetComponentInChildren<TrailRenderer> ();
		}

		private void Start ()
		{
			if (MatchManager.IsAvailable) {
				MatchManager instance = MatchManager.Instance;
				instance.pauseManager.RegisterObject (this);
			}
		}

		private void Update ()
		{
			if (isShutdown) {
				bool emitting = false;
				for (int i = 0; i < particleSystems.Length; i++) {
					ParticleSystem particleSystem = particleSystems [i];
					if (particleSystem.particleCount > 0) {
						emitting = true;
						break;
					}
				}
				// Trail time falls at twice real time, so a one-second trail reaches zero after
				// half a second, shortening the visible trail as it goes.
				trailRenderer.time -= Time.deltaTime * 2f;
				// Both conditions must hold, so the object lives on until its last particle dies
				// and its trail is gone.
				if (!emitting && trailRenderer.time <= 0) {
					DestroyEffect ();
				}
			} else {
				passedTime += Time.deltaTime;
				if (passedTime > durationTime) {
					Shutdown ();
				}
			}
		}

		/// <summary>
		/// Can also be called from outside to end the effect early. The isShutdown flag makes
		/// repeated calls do nothing.
		/// </summary>
		public void Shutdown ()
		{
			if (isShutdown)
				return;
			isShutdown = true;
			if (particleSystems == null)
				return;
			for (int i = 0; i < particleSystems.Length; i++) {
				ParticleSystem particleSystem = particleSystems [i];
				if (particleSystem == null)
					continue;
				ParticleSystem.EmissionModule emission = particleSystem.emission;
				// EmissionModule is a struct wrapper, and setting enabled on this copy still
				// changes the particle system.
				emission.enabled = false;
			}
		}

		#region Implemented Interfaces

		/// <summary>
		/// Play resumes the systems, but emission turned off by Shutdown stays off.
		/// </summary>
		public void Resume ()
		{
			enabled = true;
			if (particleSystems == null)
				return;
			for (int i = 0; i < particleSystems.Length; i++) {
				ParticleSystem particleSystem = particleSystems [i];
				if (particleSystem == null)
					continue;
				particleSystem.Play ();
			}
		}

		public void Pause ()
		{
			enabled = false;
			if (particleSystems == null)
				return;
			for (int i = 0; i < particleSystems.Length; i++) {
				ParticleSystem particleSystem = particleSystems [i];
				if (particleSystem == null)
					continue;
				particleSystem.Pause ();
			}
		}

		#endregion

		/// <summary>
		/// With a MatchManager, the object is unregistered and passed to its destroy buffer;
		/// otherwise it is destroyed directly.
		/// </summary>
		private void DestroyEffect ()
		{
			if (MatchManager.IsAvailable) {
				MatchManager instance = MatchManager.Instance;
				instance.pauseManager.UnregisterObject (this);
				instance.AddToDestroyBuffer (gameObject);
			} else {
				Destroy (gameObject);
			}
		}
	}
}
