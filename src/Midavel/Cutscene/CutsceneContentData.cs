/*
 * Tracks a reader's position within one cutscene and collects what the cutscene needs ahead of
 * time. The position is a pair of indices, a part within the cutscene and a dialogue line within
 * that part, and the current part and line are read through them. IncrementCurrentDialogue moves
 * through every line across part boundaries, while the two Try methods move within a part or to
 * the next part only. The collection methods scan every part, so each character's expressions and
 * each environment can be gathered up front.
 */
using UnityEngine;

namespace Midavel.Cutscene
{
	using System.Collections.Generic;

	/// <summary>
	/// Both indices start at 0, so the first line of the first part is current right after
	/// construction.
	/// </summary>
	public class CutsceneContentData
	{
		public enum SpeakingState
		{
			NONE,
			MAIN,
			SECONDARY
		}

		public GameCutsceneData cutsceneData;

		public int currentPartIndex;
		public int currentDialogueIndex;

		public CutsceneCharacterType lastLeftCharacterType;
		public CutsceneCharacterType lastRightCharacterType;
		public DialogueExpressionType lastLeftExpressionType;
		public DialogueExpressionType lastRightExpressionType;
		public SpeakingState lastSpeakingState;

		public bool revealTransition;

		public CutsceneContentData(GameCutsceneData cutsceneData)
		{
			this.cutsceneData = cutsceneData;
		}

		/// <summary>
		/// Maps each character that appears as main or speaking character to its distinct
		/// expressions, in first-seen order. Every list starts with DEFAULT even if no line uses
		/// it. Example: lines (main A HAPPY, speaker B SAD) then (main A HAPPY, speaker A ANGRY)
		/// give A → [DEFAULT, HAPPY, ANGRY] and B → [DEFAULT, SAD].
		/// </summary>
		public Dictionary<CutsceneCharacterType, List<DialogueExpressionType>> GetCharacterExpressions()
		{
			var characterExpressions = new Dictionary<CutsceneCharacterType, List<DialogueExpressionType>>();

			for(var i = 0; i < cutsceneData.parts.Count; i++)
			{
				var part = cutsceneData.parts[i];

				for (var j = 0; j < part.dialogue.Count; j++)
				{
					var dialogue = part.dialogue[j];
					var mainCharacterType = dialogue.mainCharacter;

					if (!characterExpressions.ContainsKey(mainCharacterType))
					{
						characterExpressions[mainCharacterType] = new List<DialogueExpressionType> { DialogueExpressionType.DEFAULT };
					}

					var mainCharacterExpressions = characterExpressions[mainCharacterType];

					if (!mainCharacterExpressions.Contains(dialogue.mainCharacterExpression))
					{
						mainCharacterExpressions.Add(dialogue.mainCharacterExpression);
					}

					var speakingCharacterType = dialogue.speakingCharacter;

					if (!characterExpressions.ContainsKey(speakingCharacterType))
					{
						characterExpressions[speakingCharacterType] = new List<DialogueExpressionType> { DialogueExpressionType.DEFAULT };
					}

					var speakingCharacterExpressions = characterExpressions[speakingCharacterType];

					if (!speakingCharacterExpressions.Contains(dialogue.speakingCharacterExpression))
					{
						speakingCharacterExpressions.Add(dialogue.speakingCharacterExpression);
					}
				}
			}
			return characterExpressions;
		}

		/// <summary>
		/// Returns each part's environment once, in order of first appearance; parts sharing an
		/// environment add nothing.
		/// </summary>
		public List<CutsceneEnvironmentType> GetEnvironments()
		{
			var environments = new List<CutsceneEnvironmentType>();

			for(var i = 0; i < cutsceneData.parts.Count; i++)
			{
				var part = cutsceneData.parts[i];
				var type = part.environment;

				if (!environments.Contains(type))
				{
					environments.Add(type);
				}
			}
			return environments;
		}

		public GameCutscenePartData CurrentPart
		{
			get { return cutsceneData.parts[currentPartIndex]; }
		}

		public GameCutsceneDialogueData CurrentDialogue
		{
			get { return CurrentPart.dialogue[currentDialogueIndex]; }
		}

		public bool HasNextPart
		{
			get { return cutsceneData.HasPartIndex(currentPartIndex + 1); }
		}

		public bool HasNextDialogue
		{
			get { return CurrentPart.HasDialogueIndex(currentDialogueIndex + 1); }
		}

		public bool IsName(string name)
		{
			return cutsceneData.IsName(name);
		}

		public bool IsEnvironment(CutsceneEnvironmentType environment)
		{
			return CurrentPart.IsEnvironment(environment);
		}

		public void IncrementCurrentDialogue()
		{
			if (HasNextDialogue)
			{
				currentDialogueIndex++;
			}
			else if (HasNextPart)
			{
				currentPartIndex++;
				currentDialogueIndex = 0;
			}
			else
			{
				currentPartIndex = -1;
				currentDialogueIndex = -1;
			}
		}

		/// <summary>
		/// Unlike IncrementCurrentDialogue, this never crosses into another part; it returns false
		/// at a part's last line and leaves the indices unchanged.
		/// </summary>
		public bool TryIncrementCurrentDialogue()
		{
			if (HasNextDialogue)
			{
				currentDialogueIndex++;
				return true;
			}
			return false;
		}

		/// <summary>
		/// On success it also resets the dialogue index to 0, so CurrentDialogue points at the new
		/// part's first line.
		/// </summary>
		public bool TryIncrementCurrentPart()
		{
			if (HasNextPart)
			{
				currentPartIndex++;
				currentDialogueIndex = 0;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Appends the part index as decimal text to the cutscene name, e.g. name "intro" at part 2
		/// gives "intro2".
		/// </summary>
		public string PartName
		{
			get { return cutsceneData.name + currentPartIndex; }
		}
	}
}
