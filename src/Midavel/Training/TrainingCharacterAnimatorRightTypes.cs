/*
 * Byte-backed, so WAVES at 0 and JUMP at 1 each fit in eight bits.
 */
namespace Midavel.Training
{
	public enum TrainingCharacterAnimatorRightTypes : byte
	{
		WAVES,
		JUMP
	}
}
