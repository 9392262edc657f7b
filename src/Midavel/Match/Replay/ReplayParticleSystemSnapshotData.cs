/*
 * Snapshot holding one flag, emissionEnabled; it keeps no reference back to any particle system.
 */
namespace Midavel.Match.Replay
{
	public struct ReplayParticleSystemSnapshotData
	{
		#region Fields

		public bool emissionEnabled;

		#endregion
	}
}
