/*
 * Eight lowercase string keys containing spaces, grouped by blank lines into two movement keys,
 * five single-action keys and a skill bar key.
 */
namespace Midavel.Match
{
	public static class UIHighlightImageKeys
	{
		#region Constants

		public const string MOVEMENT_BACKGROUND = "movement background";
		public const string MOVEMENT_CONTROLS   = "movement controls";

		public const string SHOOT        = "shoot";
		public const string TACKLE_TRICK = "tackle trick";
		public const string PASS_SWITCH  = "pass switch";
		public const string SPECIAL      = "special";
		public const string SPRINT       = "sprint";

		public const string SKILL_BAR = "skill bar";

		#endregion
	}
}
