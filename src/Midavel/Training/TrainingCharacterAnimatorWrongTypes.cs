/*
 * Byte-backed, with STOMP at 0 and SLAM at 1.
 */
namespace Midavel.Training
{
	public enum TrainingCharacterAnimatorWrongTypes : byte
	{
		STOMP,
		SLAM
	}
}
