/*
 * Serializable story structure: an array of levels, each level pairing a match definition with
 * conflicts and training options. Each level also carries relationship and grades changes for
 * player characters. GameStoryData finds a level by id with a first-match search and reads a
 * level's match through it. The constructors with arguments only copy values; the empty
 * constructors leave every field at its default.
 */
using UnityEngine;
using System.Linq;
using Midavel.Match;

namespace Midavel
{
	using ChemistryConflict;

	[System.Serializable]
	public class GameStoryData 
	{
		public GameStoryLevelData[] levels;

		public GameStoryData()
		{
		}

		/// <summary>
		/// Reads match from the GetLevel result, so the level id must exist.
		/// </summary>
		public GameStoryMatchDefinitionData GetMatch(int levelId)
		{
			return GetLevel(levelId).match;
		}

		public GameStoryLevelData GetLevel(int levelId)
		{
			return levels.FirstOrDefault(x => x.levelId == levelId);
		}

		/// <summary>
		/// Reads the first element's id, so this is the smallest id only when levels are sorted by
		/// ascending levelId; the array must also not be empty.
		/// </summary>
		public int MinLevelId
		{
			get { return levels[0].levelId; }
		}

		/// <summary>
		/// Reads the last element's id; like MinLevelId, this gives the largest id only for an
		/// ascending sorted array.
		/// </summary>
		public int MaxLevelId
		{
			get { return levels[levels.Length - 1].levelId; }
		}
	}

	[System.Serializable]
	public class GameConflictCharacterDefinitionData
	{
		public int conflictId;
		public ChemistryConflictCharacterType withPlayerCharacter;
		public ChemistryConflictCharacterType againstPlayerCharacter;
		public ChemistryConflictEnvironmentType environmentType;
		public string name;
		public bool isStory;
		public float effectValue;

		/// <summary>
		/// environmentType is not a parameter and keeps its default value. isStory defaults to
		/// false and effectValue to 0.
		/// </summary>
		public GameConflictCharacterDefinitionData(int conflictId, 
			ChemistryConflictCharacterType withPlayerCharacter,
			ChemistryConflictCharacterType againstPlayerCharacter,
			string name,
			bool isStory = false, 
			float effectValue = 0f)
		{
			this.conflictId = conflictId;
			this.withPlayerCharacter = withPlayerCharacter;
			this.againstPlayerCharacter = againstPlayerCharacter;
			this.name = name;
			this.isStory = isStory;
			this.effectValue = effectValue;
		}

		public GameConflictCharacterDefinitionData()
		{

		}
	}

	[System.Serializable]
	public class GameTrainingDefinitionData
	{
		public TrainingSubjectType subject;
		public TrainingDifficultyType difficulty;

		public GameTrainingDefinitionData()
		{
			
		}
	}

	[System.Serializable]
	public class GameStoryLevelData
	{
		public int levelId;
		public GameStoryMatchDefinitionData match;
		public GameConflictCharacterDefinitionData[] conflicts;
		public GameTrainingDefinitionData[] training;
		public GameStoryRelationshipEffectorData[] relationshipEffectors;
		public GameStoryGradesEffectorData[] gradesEffectors;

		public GameStoryLevelData(int levelId,
							GameStoryMatchDefinitionData match,
							GameConflictCharacterDefinitionData[] conflicts,
						    GameTrainingDefinitionData[] trainingOptions,
							GameStoryRelationshipEffectorData[] relationshipEffectors, 
							GameStoryGradesEffectorData[] gradesEffectors)
		{
			this.levelId = levelId;
			this.match = match;
			this.conflicts = conflicts;
			// The trainingOptions argument is stored in the field named training.
			this.training = trainingOptions;
			this.relationshipEffectors = relationshipEffectors;
			this.gradesEffectors = gradesEffectors;
		}

		public GameStoryLevelData()
		{

		}
	}

	[System.Serializable]
	public class GameStoryMatchDefinitionData
	{
		public int matchId;
		public MatchTeamType opponentType;
		public int opponentGrade;
		public MatchEnvironmentType environmentType;

		public GameStoryMatchDefinitionData(int matchId,
											MatchTeamType opponentType,
											int opponentGrade,
											MatchEnvironmentType environmentType)
		{
			this.matchId = matchId;
			this.opponentType = opponentType;
			this.opponentGrade = opponentGrade;
			this.environmentType = environmentType;
		}

		public GameStoryMatchDefinitionData()
		{

		}
	}

	[System.Serializable]
	public class GameStoryRelationshipEffectorData
	{
		public PlayerCharacterType forType;
		public PlayerCharacterType withType;
		public float changeValue;

		public GameStoryRelationshipEffectorData(PlayerCharacterType forType, PlayerCharacterType withType, float changeValue)
		{
			this.forType = forType;
			this.withType = withType;
			this.changeValue = changeValue;
		}

		public GameStoryRelationshipEffectorData()
		{

		}
	}

	[System.Serializable]
	public class GameStoryGradesEffectorData
	{
		public PlayerCharacterType forType;
		public float changeValue;

		public GameStoryGradesEffectorData(PlayerCharacterType forType, float changeValue)
		{
			this.forType = forType;
			this.changeValue = changeValue;
		}

		public GameStoryGradesEffectorData()
		{

		}
	}

	[System.Serializable]
	public class GameCampaignCharacterConflictData
	{
		public int id;

		public GameCampaignCharacterConflictData()
		{

		}
	}
}
