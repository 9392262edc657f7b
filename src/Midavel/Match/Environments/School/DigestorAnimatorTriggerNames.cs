/*
 * Six string keys: three numbered idles plus intro, sleep and swallow; the numbered idle values
 * drop the underscore used in their constant names.
 */
namespace Midavel.Match.Environments.School
{
	public static class DigestorAnimatorTriggerNames
	{
		#region Constants

		public const string IDLE_1 = "Idle1";
		public const string IDLE_2 = "Idle2";
		public const string IDLE_3 = "Idle3";
		public const string INTRO  = "Intro";
		public const string SLEEP  = "Sleep";
		public const string SWALLOW = "Swallow";

		#endregion
	}
}
