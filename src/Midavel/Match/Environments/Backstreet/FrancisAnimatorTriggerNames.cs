/*
 * Two string keys, Landing and Idle, defined as compile-time constants.
 */
namespace Midavel.Match.Environments.Backstreet
{
	public static class FrancisAnimatorTriggerNames
	{
		#region Constants

		public const string LANDING = "Landing";
		public const string IDLE    = "Idle";

		#endregion
	}
}
