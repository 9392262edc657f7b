/*
 * Pauses and resumes the school scene by toggling enabled on every active Spectator found at
 * Awake. Entries destroyed since then compare equal to null and are skipped.
 */
namespace Midavel.Match.Environments.School
{
	public class SchoolEnvironment : MatchEnvironment
	{
		private Spectator[] spectators;

		private void Awake()
		{
			spectators = FindObjectsOfType<Spectator>();
		}

		public override void Resume()
		{
			SetPropsEnabled(true);
		}

		public override void Pause()
		{
			SetPropsEnabled(false);
		}

		private void SetPropsEnabled(bool enabled)
		{
			for (int i = 0; i < spectators.Length; i++)
			{
				Spectator spectator = spectators[i];
				if (spectator != null)
				{
					spectator.enabled = enabled;
				}
			}
		}
	}
}
