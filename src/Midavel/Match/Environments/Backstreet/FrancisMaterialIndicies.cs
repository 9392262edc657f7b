/*
 * One integer constant, EYE_IRIS, fixed at 5; because it is const, its value is inlined into every
 * caller at compile time.
 */
namespace Midavel.Match.Environments.Backstreet
{
	public static class FrancisMaterialIndicies
	{
		#region Constants

		public const int EYE_IRIS = 5;

		#endregion
	}
}
