/*
 * NONE at 0 is the default value; VS and DEFAULT follow as 1 and 2.
 */
namespace Midavel.MatchSetup
{
	public enum MatchSetupEnvironmentType
	{
		NONE = 0,

		VS,
		DEFAULT
	}
}
