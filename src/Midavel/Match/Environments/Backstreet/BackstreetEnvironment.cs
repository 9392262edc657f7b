/*
 * Pauses and resumes the backstreet crowd by switching every Spectator component off or on,
 * collecting the spectators once when this environment wakes.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Backstreet {
	public class BackstreetEnvironment : MatchEnvironment {
		private Spectator[] spectators;

		public GameObject trainObject;

		private void Awake ()
		{
			// Only spectators that exist when Awake runs are collected; ones created later are not
			// toggled.
			spectators = FindObjectsOfType<Spectator> ();
		}

		public override void Resume ()
		{
			SetPropsEnabled (true);
		}

		public override void Pause ()
		{
			SetPropsEnabled (false);
		}

		void SetPropsEnabled (bool enabled)
		{
			for (int i = 0; i < spectators.Length; i++) {
				Spectator spectator = spectators[i];
				// Skips entries whose spectator has been destroyed since Awake.
				if(spectator != null) {
					spectator.enabled = enabled;
				}
			}
		}
	}
}
