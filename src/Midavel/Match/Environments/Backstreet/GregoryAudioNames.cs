/*
 * One string key, "Sits Down", identical in value to the Francis audio name.
 */
namespace Midavel.Match.Environments.Backstreet
{
	public static class GregoryAudioNames
	{
		#region Constants

		public const string SIT_DOWN = "Sits Down";

		#endregion
	}
}
