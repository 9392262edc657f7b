/*
 * Holds a subject's question bank split into difficulty tiers, each an ordered question array, and
 * walks through it by question id. Shuffling reorders each tier in place. After a shuffle, the
 * next question follows the shuffled array order and moves to the first question of the following
 * tier once a tier runs out. Shuffle before starting a walk, since a later shuffle changes which
 * question counts as next.
 */
using System;
using System.Linq;
namespace Midavel
{
	[Serializable]
	public class TrainingQuestionSubjectData
	{
		public TrainingSubjectType subjectType;
		public TrainingQuestionDifficultyData[] difficulty;

		public TrainingQuestionSubjectData() { }

		public void ShuffleQuestions()
		{
			foreach (var diff in difficulty)
			{
				diff.ShuffleQuestions();
			}
		}

		public TrainingQuestionData GetFirstQuestion()
		{
			// Starts from the first tier in array order, so difficulty must hold at least one tier
			// with at least one question.
			return difficulty[0].GetFirstQuestion();
		}

		public TrainingQuestionData GetQuestionFromId(int questionId)
		{
			var data = difficulty.FirstOrDefault(x => x.HasQuestionWithId(questionId));
			// The id must exist in some tier, since FirstOrDefault gives null otherwise.
			return data.GetQuestionFromId(questionId);
		}

		public bool GetNextQuestionFromId(int questionId, out TrainingQuestionData nextQuestion)
		{
			var data = difficulty.FirstOrDefault(x => x.HasQuestionWithId(questionId));
			if (data == null)
			{
				nextQuestion = null;
				return false;
			}
			var questionIsAvailable = data.GetNextQuestionFromId(questionId, out nextQuestion);
			if (questionIsAvailable)
			{
				return true;
			}
			// Moves to the next tier when the current one has no later question. Example with
			// tiers [q1, q2] and [q3]: from q2 the first tier has nothing after it, so this
			// returns q3; from q3 there is no further tier and the result is false.
			var nextIdx = Array.IndexOf(difficulty, data) + 1;
			if (nextIdx < difficulty.Length && nextIdx != 0)
			{
				nextQuestion = difficulty[nextIdx].GetFirstQuestion();
				return true;
			}
			return false;
		}
	}
	[Serializable]
	public class TrainingQuestionDifficultyData
	{
		public TrainingDifficultyType difficultyType;
		public TrainingQuestionData[] questions;

		public TrainingQuestionDifficultyData() { }

		public void ShuffleQuestions()
		{
			RandomUtil.Shuffle(questions);
		}

		public TrainingQuestionData GetFirstQuestion()
		{
			return questions[0];
		}

		public bool HasQuestionWithId(int id)
		{
			TrainingQuestionData data = GetQuestionFromId(id);
			return data != null;
		}

		public TrainingQuestionData GetQuestionFromId(int id)
		{
			return questions.FirstOrDefault(x => x.id == id);
		}

		public bool GetNextQuestionFromId(int currentQuestionId, out TrainingQuestionData nextQuestionData)
		{
			var data = GetQuestionFromId(currentQuestionId);
			// IndexOf gives -1 for a missing id, so nextIdx becomes 0, and the zero check returns
			// false rather than the first question.
			var nextIdx = Array.IndexOf(questions, data) + 1;
			if (nextIdx < questions.Length && nextIdx != 0)
			{
				nextQuestionData = questions[nextIdx];
				return true;
			}
			nextQuestionData = null;
			return false;
		}
	}

	[Serializable]
	public class TrainingQuestionData
	{
		public int id;
		public string text;
		public TrainingAnswerData[] answers;
		public string hint;
		public string explanation;


		public TrainingQuestionData() { }

		public TrainingAnswerData AnswerA
		{
			get
			{
				return answers[0];
			}
		}

		public TrainingAnswerData AnswerB
		{
			get
			{
				return answers[1];
			}
		}

		public TrainingAnswerData AnswerC
		{
			get
			{
				return answers[2];
			}
		}

		public TrainingAnswerData AnswerD
		{
			get
			{
				return answers[3];
			}
		}

		public bool HasAnswerOfIndex(int index)
		{
			return index >= 0 && index < answers.Length;
		}
	}

	[Serializable]
	public class TrainingAnswerData
	{
		public int id;
		public string text;
		public bool isCorrect;

		public TrainingAnswerData() { }
	}
}
