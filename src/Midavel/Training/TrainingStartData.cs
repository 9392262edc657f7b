namespace Midavel.Training
{
	/// <summary>
	/// What a training round starts with: the character, the intensity and the question set.
	/// TrainingManager asks for the intensity first when intensityType is NONE. Only handed from
	/// screen to manager in memory, never serialized.
	/// </summary>
	public class TrainingStartData
	{
		public PlayerCharacterType characterType = PlayerCharacterType.NONE;
		public TrainingIntensityType intensityType = TrainingIntensityType.NONE;
		public TrainingQuestionSetData questionSetData;
	}
}
