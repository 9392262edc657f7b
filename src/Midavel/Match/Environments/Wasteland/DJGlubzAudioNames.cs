/*
 * One string key, "DJ Scratch", whose value contains a space.
 */
namespace Midavel.Match.Environments.Wasteland
{
	public static class DJGlubzAudioNames
	{
		#region Constants

		public const string DJ_SCRATCH = "DJ Scratch";

		#endregion
	}
}
