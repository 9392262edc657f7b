/*
 * Pauses and resumes the wasteland scene by toggling enabled on its animated props: spectators, DJ
 * records, music rolls, barrels, speakers and spectator flags. Everything except the flags is
 * collected once in Awake. The flags are looked up on the first Pause or Resume and then reused.
 * Destroyed spectators are skipped through their null check.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Wasteland
{
	public class WastelandEnvironment : MatchEnvironment
	{
		private Spectator[] spectators;

		private DJRecord[] djRecords;

		private Barrel[] barrels;

		private Speaker[] speakers;

		private MusicRoll[] musicRolls;

		private SpectatorFlagWave[] spectatorFlags;

		private void Awake()
		{
			spectators = FindObjectsOfType<Spectator>();
			djRecords = FindObjectsOfType<DJRecord>();
			barrels = FindObjectsOfType<Barrel>();
			speakers = FindObjectsOfType<Speaker>();
			musicRolls = FindObjectsOfType<MusicRoll>();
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
			for (int j = 0; j < djRecords.Length; j++)
			{
				DJRecord dJRecord = djRecords[j];
				dJRecord.enabled = enabled;
			}
			for (int k = 0; k < musicRolls.Length; k++)
			{
				MusicRoll musicRoll = musicRolls[k];
				musicRoll.enabled = enabled;
			}
			for (int l = 0; l < barrels.Length; l++)
			{
				Barrel barrel = barrels[l];
				barrel.enabled = enabled;
			}
			for (int m = 0; m < speakers.Length; m++)
			{
				Speaker speaker = speakers[m];
				speaker.enabled = enabled;
			}
			// FindObjectsOfType returns an array, empty when nothing is found, so the lookup runs
			// only on the first call.
			spectatorFlags = spectatorFlags ?? FindObjectsOfType<SpectatorFlagWave>();
			for (int n = 0; n < spectatorFlags.Length; n++)
			{
				SpectatorFlagWave spectatorFlagWave = spectatorFlags[n];
				spectatorFlagWave.enabled = enabled;
			}
		}
	}
}
