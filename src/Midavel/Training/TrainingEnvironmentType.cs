/*
 * NONE at 0 is the default value, then DEFAULT as 1 and CLASSROOM as 2.
 */
namespace Midavel.Training
{
	public enum TrainingEnvironmentType
	{
		NONE = 0,

		DEFAULT,
		CLASSROOM
	}
}
