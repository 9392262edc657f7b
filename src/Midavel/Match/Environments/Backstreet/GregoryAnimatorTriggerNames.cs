/*
 * Same Landing and Idle strings as the Francis trigger names, kept in a separate class.
 */
namespace Midavel.Match.Environments.Backstreet
{
	public static class GregoryAnimatorTriggerNames
	{
		#region Constants

		public const string LANDING = "Landing";
		public const string IDLE    = "Idle";

		#endregion
	}
}
