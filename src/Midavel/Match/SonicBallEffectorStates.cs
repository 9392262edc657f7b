/*
 * Three states with implicit values 0 to 2; NONE at 0 is the default.
 */
namespace Midavel.Match
{
	public enum SonicBallEffectorStates
	{
		NONE,

		CHARGED,
		ACTIVE
	}
}
