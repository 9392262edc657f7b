/*
 * Three string keys, ButtonPress, Right and Wrong, with no spaces.
 */
namespace Midavel.Training
{
	public static class TrainingCharacterAnimatorTriggerNames
	{
		#region Constants

		public const string BUTTON_PRESS = "ButtonPress";
		public const string RIGHT        = "Right";
		public const string WRONG        = "Wrong";

		#endregion
	}
}
