/*
 * Serializable cutscene content: a cutscene holds ordered parts, and each part holds an
 * environment and ordered dialogue lines. Each line names a speaking character and a main
 * character with their expressions, text, an optional action and auto-play settings. The index
 * checks let CutsceneContentData move through parts and lines without leaving the lists. The part
 * helpers search its lines for actions and for a second character to show beside the main one.
 */
namespace Midavel
{
	using Cutscene;
	using System.Collections.Generic;
	using System.Linq;

	[System.Serializable]
	public class GameCutsceneData
	{
		public int sceneId;
		public string name;
		public List<GameCutscenePartData> parts;

		public GameCutsceneData()
		{
		}

		/// <summary>
		/// True only for 0 through Count - 1, so -1 and Count both give false.
		/// </summary>
		public bool HasPartIndex(int index)
		{
			return (index >= 0) && (index < parts.Count);
		}

		public bool IsName(string name)
		{
			return this.name.Equals(name);
		}
	}

	[System.Serializable]
	public class GameCutscenePartData
	{
		public CutsceneEnvironmentType environment;
		public List<GameCutsceneDialogueData> dialogue;

		public GameCutscenePartData()
		{
		}

		public bool HasDialogueIndex(int index)
		{
			return (index >= 0) && (index < dialogue.Count);
		}

		public bool HasAction(string action)
		{
			return dialogue.Any(x => x.HasAction && x.action.Equals(action));
		}

		public bool HasCharacter(string character)
		{
			return dialogue.Any(x => x.speakingCharacter.Equals(character));
		}

		/// <summary>
		/// Find returns null when no line has the action, and IndexOf then gives -1, so the answer
		/// is false for any index of 0 or more.
		/// </summary>
		public bool IsBeforeAction(string action, int currentDialogueIndex)
		{
			var actionDialogue = dialogue.Find(x => x.HasAction && x.action.Equals(action));
			return currentDialogueIndex < dialogue.IndexOf(actionDialogue);
		}

		public bool IsEnvironment(CutsceneEnvironmentType environment)
		{
			return this.environment.Equals(environment);
		}

		/// <summary>
		/// Picks the character to show opposite the main character of line index. The speaker of
		/// that line is used if it differs from the main character. Otherwise later lines are
		/// scanned forward, then earlier lines backward, returning the first speaker who is not
		/// that main character.
		/// </summary>
		public CutsceneCharacterType GetSecondaryCharacterType(int index)
		{
			var dialogueData = dialogue[index];
			var mainCharacterType = dialogueData.mainCharacter;

			// Is the speaking character not the main character?
			if (dialogueData.speakingCharacter != mainCharacterType)
			{
				return dialogueData.speakingCharacter;
			}

			// Look for another character request in the following dialogue
			var totalCount = dialogue.Count;
			var additiveIndex = 0;

			GameCutsceneDialogueData currentDialogueData;
			CutsceneCharacterType currentSpeakingCharacterType;

			do
			{
				currentDialogueData = dialogue[index + additiveIndex++];
				currentSpeakingCharacterType = currentDialogueData.speakingCharacter;
			}
			while (((index + additiveIndex) < totalCount) && (mainCharacterType == currentSpeakingCharacterType));

			if (mainCharacterType != currentSpeakingCharacterType)
			{
				return currentSpeakingCharacterType;
			}

			// Look for another character request in the preceding dialogue
			if (index >= 1)
			{
				additiveIndex = -1;

				do
				{
					currentDialogueData = dialogue[index + additiveIndex--];
					currentSpeakingCharacterType = currentDialogueData.speakingCharacter;
				}
				while (((index + additiveIndex) >= 0) && (mainCharacterType == currentSpeakingCharacterType));
			}

			if (mainCharacterType != currentSpeakingCharacterType)
			{
				return currentSpeakingCharacterType;
			}

			// Default
			return CutsceneCharacterType.NONE;
		}
	}

	[System.Serializable]
	public class GameCutsceneDialogueData
	{
		public DialogueExpressionType speakingCharacterExpression;
		public CutsceneCharacterType speakingCharacter;

		public DialogueExpressionType mainCharacterExpression;
		public CutsceneCharacterType mainCharacter;

		public string text;
		public string action;

		public bool autoPlayEnabled;
		public float pauseDuration;

		public GameCutsceneDialogueData()
		{
		}

		public bool IsAction(string action)
		{
			return this.action.Equals(action);
		}

		/// <summary>
		/// Null and empty text both count as no action.
		/// </summary>
		public bool HasAction
		{
			get { return !string.IsNullOrEmpty(action); }
		}
	}
}
