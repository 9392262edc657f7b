namespace Midavel.Warmup
{
	/// <summary>
	/// Different Types of Characters
	/// </summary>
	public enum WarmupCharacterType
	{
		/// <summary>
		/// Values are sparse: NONE is -1, MARLEE 0 and HECTA 8, so do not assume contiguity.
		/// </summary>
		NONE = -1,

		MARLEE = 0,
		HECTA = 8
	}
}
