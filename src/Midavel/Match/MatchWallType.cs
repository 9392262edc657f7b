/*
 * Five wall kinds with implicit values 0 to 4, from FRONT to CORNER.
 */
namespace Midavel.Match
{
	public enum MatchWallType
	{
		FRONT,
		BACK,
		LEFT,
		RIGHT,
		CORNER
	}
}
