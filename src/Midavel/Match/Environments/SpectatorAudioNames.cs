/*
 * One string key, "Hi", placed in the shared Environments namespace rather than a per-environment
 * one.
 */
namespace Midavel.Match.Environments
{
	public static class SpectatorAudioNames
	{
		#region Constants

		public const string HI = "Hi";

		#endregion
	}
}
