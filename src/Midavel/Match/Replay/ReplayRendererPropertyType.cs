/*
 * Twelve kinds valued 0 to 11: eight single values, then four array kinds from 8 onward. Unity
 * saves enum fields as integers.
 */
namespace Midavel.Match.Replay
{
	public enum ReplayRendererPropertyType
	{
		INT,
		FLOAT,
		COLOR,
		VECTOR,
		TEXTURE,
		TEXTURE_OFFSET,
		TEXTURE_SCALE,
		MATRIX,

		COLOR_ARRAY,
		FLOAT_ARRAY,
		MATRIX_ARRAY,
		VECTOR_ARRAY
	}
}
