/*
 * Four string keys whose values differ from their constant names, such as SLEEP as "Asleep" and
 * LAUGH as "Laugh Intro".
 */
namespace Midavel.Match.Environments.School
{
	public static class DigestorAudioNames
	{
		#region Constants

		public const string SLEEP   = "Asleep";
		public const string CHOKING = "Choking";
		public const string LAUGH   = "Laugh Intro";
		public const string YAWN    = "Yawn";

		#endregion
	}
}
