/*
 * Four string keys; SKILL_UP has the value "Skill Up" and is the only one that contains a space.
 */
namespace Midavel.MatchSetup
{
	public static class MatchSetupCharacterAnimatorTriggerNames
	{
		#region Constants

		public const string IDLE    = "Idle";
		public const string SKILL_UP = "Skill Up";
		public const string LEAVE = "Leave";
		public const string ENTER = "Enter";

		#endregion
	}
}
