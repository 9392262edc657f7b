using System;

namespace Midavel.Training
{
	/// <summary>
	/// The subject and difficulty a training round takes its questions from. The values are
	/// copied, so a later change to the character's training does not change a set already made.
	/// Serializable because TrainingManager keeps a list of these in a serialized field.
	/// </summary>
	[Serializable]
	public class TrainingQuestionSetData
	{
		public TrainingSubjectType subject = TrainingSubjectType.NONE;
		public TrainingDifficultyType difficulty = TrainingDifficultyType.NONE;

		public TrainingQuestionSetData() { }

		public TrainingQuestionSetData(TrainingSubjectType subject, TrainingDifficultyType difficulty)
		{
			this.subject = subject;
			this.difficulty = difficulty;
		}

		public TrainingQuestionSetData(PlayerStoryCharacterTrainingData training)
			: this(training.subject, training.difficulty)
		{
		}
	}
}
