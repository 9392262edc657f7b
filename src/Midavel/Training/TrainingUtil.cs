/*
 * Maps a training intensity to the points awarded per question and the number of answers disabled
 * per question, and maps a combo count to bonus points. Intensities outside the three handled
 * values throw.
 */
namespace Midavel.Training
{
	public static class TrainingUtil
	{
		public static int GetPointsPerQuestion (TrainingIntensityType intensity)
		{
			switch (intensity) {
			case TrainingIntensityType.BEGINNER:
				return 1;
			case TrainingIntensityType.ADVANCED:
				return 2;
			case TrainingIntensityType.INSANE:
				return 3;
			default:
				throw new System.Exception ("Unsupported intensity type: " + intensity);
			}
		}

		/// <summary>
		/// Harder intensities disable fewer answers, from 2 at BEGINNER down to none at INSANE.
		/// </summary>
		public static int DisabledAnswersPerQuestion (TrainingIntensityType intensity)
		{
			switch (intensity) {
			case TrainingIntensityType.BEGINNER:
				return 2;
			case TrainingIntensityType.ADVANCED:
				return 1;
			case TrainingIntensityType.INSANE:
				return 0;
			default:
				throw new System.Exception ("Unsupported intensity type: " + intensity);
			}
		}

		/// <summary>
		/// A combo of 0 to 2 gives 0 bonus points, 3 to 4 gives 1, and 5 or more gives 2. Negative
		/// values give 0.
		/// </summary>
		public static int GetBonusPointsPerQuestion(int combo) {
			if (combo < 3) {
				return 0;
			} else if (combo < 5) {
				return 1;
			}
			return 2;
		}
	}
}
