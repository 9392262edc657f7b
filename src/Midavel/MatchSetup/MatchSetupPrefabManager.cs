/*
 * Holds inspector-filled lookup lists that map team, character, expression and environment enums
 * to the prefabs and sprites used in match setup. Each getter scans its list with List.Find and
 * returns the asset of the first matching entry. Find returns null when no entry matches, so
 * reading the entry's field then throws a NullReferenceException; HasCharacterPrefab lets callers
 * test the character list first. The teamCharacterPrefabs list also changes at runtime:
 * MatchSetupResourceManager adds entries for characters it loads and removes them on unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Midavel.Match;
using UnityEngine;

namespace Midavel.MatchSetup
{
	public class MatchSetupPrefabManager : MonoBehaviour
	{
		/*
		 * Serializable Types
		 */
		[Serializable]
		public class PlayerCharacterSprite
		{
			public PlayerCharacterType characterType;
			public Sprite previewSprite;
		}

		[Serializable]
		public class EnvironmentPreviewSprite
		{
			public Match.MatchEnvironmentType environmentType;
			public Sprite previewSprite;
		}

		[Serializable]
		public class TeamPreviewSprite
		{
			public Match.MatchTeamType teamType;
			public Sprite previewSprite;
		}

		[Serializable]
		public class TeamVsSprite
		{
			public Match.MatchTeamType teamType;
			public Sprite teamSprite;
		}

		[Serializable]
		public class TeamCharacterPrefab
		{
			public Match.MatchCharacterType characterType;
			public Match.MatchTeamType teamType;
			public GameObject prefabObject;
			/// <summary>
			/// Used by MatchSetupResourceManager to register a loaded prefab; the arguments come
			/// team first, then character, the reverse of the field order.
			/// </summary>
			public TeamCharacterPrefab(Match.MatchTeamType teamType, Match.MatchCharacterType characterType, GameObject prefabObject)
			{
				this.teamType = teamType;
				this.characterType = characterType;
				this.prefabObject = prefabObject;
			}
		}

		[Serializable]
		public class PlayerCharacterDetailPrefab
		{
			public PlayerCharacterType characterType;
			public DialogueExpressionType expressionType;
			public GameObject prefabObject;
		}

		[Serializable]
		public class EnvironmentPrefab
		{
			public MatchSetupEnvironmentType environmentType;
			public GameObject prefabObject;
		}

		/*
		 * Settings
		 */
		public List<EnvironmentPrefab>				environmentPrefabs;
		/// <summary>
		/// Public and mutable: entries appended at runtime sit after the inspector ones, so Find
		/// returns an inspector entry first when both match.
		/// </summary>
		public List<TeamCharacterPrefab>			teamCharacterPrefabs;
		public List<PlayerCharacterDetailPrefab>	characterDetailsPrefabs;
		public List<EnvironmentPreviewSprite>		environmentPreviewSprites;
		public List<PlayerCharacterSprite>			playerCharacterSprites;
		public List<TeamPreviewSprite>				teamPreviewSprites;
		public List<TeamVsSprite>					teamVsSprites;
		/*
		 * Singleton
		 */
		private static MatchSetupPrefabManager instance;

		public static MatchSetupPrefabManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<MatchSetupPrefabManager>();
				}
				return instance;
			}
		}

		public static bool IsAvailable
		{
			// instance is set only by the Instance getter, so this is false until something has
			// read Instance, and false again once that object is destroyed, through Unity's null
			// check.
			get { return instance != null; }
		}

		/*
		 * Getters
		 */
		public GameObject GetCharacterDetailPrefab(PlayerCharacterType characterType, DialogueExpressionType expressionType)
		{
			// Requires an entry matching both character and expression; there is no fallback to
			// another expression.
			return characterDetailsPrefabs.Find(x => x.characterType == characterType && x.expressionType == expressionType).prefabObject;
		}

		public Sprite GetPlayerCharacterSpritePrefab(PlayerCharacterType characterType)
		{
			return playerCharacterSprites.Find(x => x.characterType == characterType).previewSprite;
		}

		public Sprite GetTeamPreviewSprite(MatchTeamType teamType)
		{
			return teamPreviewSprites.Find(x => x.teamType == teamType).previewSprite;
		}

		public Sprite GetTeamVsSprite(MatchTeamType teamType)
		{
			return teamVsSprites.Find(x => x.teamType == teamType).teamSprite;
		}

		public Sprite GetEnvironmentPreviewSprite(MatchEnvironmentType environmentType)
		{
			return environmentPreviewSprites.Find(x => x.environmentType == environmentType).previewSprite;
		}

		public GameObject GetCharacterPrefab(MatchTeamType teamType, MatchCharacterType characterType)
		{
			// Call HasCharacterPrefab first when the pair may not have been loaded yet.
			TeamCharacterPrefab prefabItem =  teamCharacterPrefabs.Find(x => x.teamType == teamType && x.characterType == characterType);
			return prefabItem.prefabObject;
		}

		public GameObject GetEnvironmentPrefab(MatchSetupEnvironmentType environmentType)
		{
			return environmentPrefabs.Find(x => x.environmentType == environmentType).prefabObject;
		}

		public bool HasCharacterPrefab(MatchTeamType teamType, MatchCharacterType characterType)
		{
			// Any stops at the first match and returns false on an empty list.
			return teamCharacterPrefabs.Any(x => x.teamType == teamType && x.characterType == characterType);
		}
	}
}
