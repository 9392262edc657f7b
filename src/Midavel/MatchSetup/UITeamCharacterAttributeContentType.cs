/*
 * NONE at 0 is the default value, then STATS as 1 and RELATIONSHIPS as 2.
 */
namespace Midavel.MatchSetup
{
	public enum UITeamCharacterAttributeContentType
	{
		NONE = 0,

		STATS,
		RELATIONSHIPS
	}
}
