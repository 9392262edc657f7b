/*
 * NONE at 0 is the default value, then DEFAULT as 1 and SCHOOL_FRONT as 2.
 */
namespace Midavel.StartMenu
{
	public enum StartMenuEnvironmentType
	{
		NONE = 0,

		DEFAULT,
		SCHOOL_FRONT
	}
}
