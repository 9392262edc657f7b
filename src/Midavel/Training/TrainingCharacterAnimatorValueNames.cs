/*
 * Two string names, RightType and WrongType, spelled without spaces.
 */
namespace Midavel.Training
{
	public static class TrainingCharacterAnimatorValueNames
	{
		#region Constants

		public const string RIGHT_TYPE = "RightType";
		public const string WRONG_TYPE = "WrongType";

		#endregion
	}
}
