/*
 * Three string keys; SCRATCH_DECKS has the value "ScratchDecks", written without a space or
 * underscore.
 */
namespace Midavel.Match.Environments.Wasteland
{
	public static class DJGlubzAnimatorTriggerNames
	{
		#region Constants

		public const string DANCING = "Dancing";
		public const string IDLE    = "Idle";

		public const string SCRATCH_DECKS = "ScratchDecks";

		#endregion
	}
}
