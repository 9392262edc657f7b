/*
 * Tracks one training session: the chosen character, subject, difficulty and intensity, every
 * answer given in order, and the running points and combo. Answers are recorded against
 * currentQuestionId, which the caller sets before each AnswerCurrentQuestion, and the counts are
 * derived from the recorded list.
 */
using Midavel.Training;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Midavel
{
	[Serializable]
	public class TrainingContentData
	{
		public PlayerCharacterType character;
		public TrainingIntensityType intensity;
		public TrainingSubjectType subject;
		public TrainingDifficultyType difficulty;
		public List<TrainingPlayerAnswerData> completeAnswers = new List<TrainingPlayerAnswerData>();

		public int points;
		public int combo;
		public int bonusPoints;
		public int wrongCombo;
		public bool hasCompleted;

		public int currentQuestionId;
		public int lastAnswerId;

		public TrainingContentData() { }

		public void AnswerCurrentQuestion(int answerId, bool isCorrect)
		{
			lastAnswerId = answerId;
			completeAnswers.Add(new TrainingPlayerAnswerData(currentQuestionId, answerId, isCorrect));
		}

		public void SetDummyResults(int correctCount, int totalCount)
		{
			// Replaces any recorded answers with placeholder entries whose question and answer ids
			// are -1. The first correctCount entries are correct and the rest wrong, and scoring
			// then restarts from zero.
			completeAnswers = new List<TrainingPlayerAnswerData>(totalCount);
			for (int i = 0; i < totalCount; i++)
			{
				if (i < correctCount)
				{
					completeAnswers.Add(new TrainingPlayerAnswerData(-1, -1, true));
				}
				else
				{
					completeAnswers.Add(new TrainingPlayerAnswerData(-1, -1, false));
				}
			}
			wrongCombo = 0;
			points = 0;
			combo = 0;
			bonusPoints = 0;
			for (int i = 0; i < correctCount; i++)
			{
				// Each correct answer earns the intensity's base points plus the bonus earned by
				// the previous combo. The first answer adds no bonus, so two correct answers give
				// base + (base + bonus for combo 1).
				var p = TrainingUtil.GetPointsPerQuestion(intensity) + bonusPoints;
				points += p;
				combo++;
				bonusPoints = TrainingUtil.GetBonusPointsPerQuestion(combo);
			}
		}

		public int AnsweredCount
		{
			get
			{
				return completeAnswers.Count;
			}
		}

		public int CorrectCount
		{
			get
			{
				return completeAnswers.Count(x => x.isCorrect);
			}
		}

		public int IncorrectCount
		{
			get
			{
				return completeAnswers.Count(x => !x.isCorrect);
			}
		}

		public bool IsLastQuestionCorrect
		{
			get
			{
				// Needs at least one recorded answer, because it reads the last entry of
				// completeAnswers.
				return completeAnswers[completeAnswers.Count - 1].isCorrect;
			}
		}
	}

	[Serializable]
	public class TrainingPlayerAnswerData
	{
		public int questionId;
		public int answerId;
		public bool isCorrect;

		public TrainingPlayerAnswerData(int questionId, int answerId, bool isCorrect)
		{
			this.questionId = questionId;
			this.answerId = answerId;
			this.isCorrect = isCorrect;
		}
	}
}
