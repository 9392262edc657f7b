/*
 * Serializable tutorial, fact and boost quiz content that GameData looks up by id or action type.
 * Tutorials expose their messages in dialogue order. Facts report how often the current player has
 * viewed them. Quiz subjects hold scored questions with answers, report their average score, and
 * state from which match id they apply.
 */
using System;
using UnityEngine;
using System.Linq;

namespace Midavel
{
	using Cutscene;

	[System.Serializable]
	public class GameTutorialData
	{
		public int tutorialId;
		public GameTutorialDialogueData[] dialogue;

		public GameTutorialData()
		{	
		}

		/// <summary>
		/// Builds a new array of message texts in dialogue order on every access.
		/// </summary>
		public String[] Messages
		{
			get { return dialogue.Select(x => x.message).ToArray(); }
		}
	}

	[System.Serializable]
	public class GameInterestingFactData
	{
		public int factId;
		public string message;

		public GameInterestingFactData()
		{
		}

		/// <summary>
		/// Gives 0 for facts the player has not viewed and otherwise the stored count. It reads
		/// GameData.CurrentPlayer, so a player must be loaded.
		/// </summary>
		public int PlayerViewCount
		{
			get
			{
				var player = GameData.CurrentPlayer;

				if (!player.HasViewedFact(factId))
				{
					return 0;
				}

				return player.GetFact(factId).viewCount;
			}
		}
	}

	[System.Serializable]
	public class GameBoostQuizDialogueData
	{
		public GameBoostQuizDialogueActionType actionType;
		public GameBoostQuizDialogueOptionData[] dialogues;

		public GameBoostQuizDialogueData()
		{
		}

		/// <summary>
		/// Picks one option by the index from RandomUtil.GetRange and returns all of that option's
		/// messages.
		/// </summary>
		public string[] GetRandomDialogue()
		{
			return dialogues[RandomUtil.GetRange(0, dialogues.Length)].messages;
		}
	}

	[System.Serializable]
	public class GameBoostQuizDialogueOptionData
	{
		public string[] messages;

		public GameBoostQuizDialogueOptionData()
		{
		}
	}

	[System.Serializable]
	public class GameBoostQuestionSubjectData
	{
		public int subjectId;
		public GameBoostQuestionData[] questions;
		public int matchLimit;

		public GameBoostQuestionSubjectData()
		{
		}

		/// <summary>
		/// Mean score over all questions as a float, e.g. scores 2, 3 and 5 give 10 / 3 ≈ 3.33.
		/// With no questions this is 0f / 0, which is NaN.
		/// </summary>
		public float ScoreRating
		{
			get
			{
				var totalScore = 0f;

				for (var i = 0; i < questions.Length; i++)
				{
					totalScore += questions[i].score;
				}

				return totalScore / questions.Length;
			}
		}

		/// <summary>
		/// A subject applies from matchLimit onward, e.g. limit 3 gives false for match 2 and true
		/// for match 3.
		/// </summary>
		public bool IsValidForMatchLimit(int matchId)
		{
			return matchId >= matchLimit;
		}
	}


	[System.Serializable]
	public class GameBoostQuestionData
	{
		public int questionId;
		public int score;
		public string label;
		public GameBoostQuestionAnswerData[] answers;

		public GameBoostQuestionData()
		{
		}
	}

	[System.Serializable]
	public class GameBoostQuestionAnswerData
	{
		public string label;
		public bool isCorrect;

		public GameBoostQuestionAnswerData()
		{
		}
	}

	[System.Serializable]
	public class GameTutorialDialogueData
	{
		public string action;
		public string message;
		public DialogueExpressionType expressionType;

		public GameTutorialDialogueData()
		{
		}
	}
}
