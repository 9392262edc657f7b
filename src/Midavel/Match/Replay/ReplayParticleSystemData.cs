/*
 * Serializable holder for a single ParticleSystem reference, so Unity can store it in serialized
 * fields.
 */
namespace Midavel.Match.Replay
{
	[System.Serializable]
	public struct ReplayParticleSystemData
	{
		public UnityEngine.ParticleSystem particleSystem;
	}
}
