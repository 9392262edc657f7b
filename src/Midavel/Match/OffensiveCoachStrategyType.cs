/*
 * Seven strategies valued 1 to 7, with NONE at 0 as the default value.
 */
namespace Midavel.Match
{
	public enum OffensiveCoachStrategyType
	{
		NONE = 0,

		BALANCED = 1,
		POSSESSION_BALL = 2,
		SWITCH_ATTACK = 3,
		PROTECT_THE_PLAYER = 4,
		BUDDY = 5,
		SPRINT_CONFUSION = 6,
		DESPERATION = 7
	}
}
