/*
 * Keeps a zap particle effect alive for the longest main duration among its child particle
 * systems, then removes it. It pauses with the match pause manager when one is available.
 */
using UnityEngine;

namespace Midavel.Match
{
	public sealed class ZappedEffect : MonoBehaviour, IPauseable
	{
		private float passedTime;
		private float durationTime;

		private void Start ()
		{
			ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem> ();
			foreach (ParticleSystem particleSystem in particleSystems) {
				// durationTime starts at zero, so with no particle systems the effect is removed
				// on its first Update.
				float duration = particleSystem.main.duration;
				if(duration > durationTime)
				{
					durationTime = duration;
				}
			}
			if (MatchManager.IsAvailable) {
				MatchManager instance = MatchManager.Instance;
				instance.pauseManager.RegisterObject (this);
			}
		}

		private void Update ()
		{

			// Pause disables this component, so the timer counts only unpaused time.
			passedTime += Time.deltaTime;
			if (passedTime > durationTime) {
				DestroyEffect ();
			}
		}

		#region Implemented Interfaces

		public void Resume ()
		{
			enabled = true;
			// The children are looked up again on every pause and resume rather than cached.
			ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem> ();
			foreach (var item in particleSystems) {
				item.Play ();
			}
		}

		public void Pause ()
		{
			enabled = false;
			ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem> ();
			foreach (var item in particleSystems) {
				item.Pause ();
			}
		}

		#endregion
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
