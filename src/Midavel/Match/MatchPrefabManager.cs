/*
 * Holds the prefabs, portrait sprites, animator controllers and effect objects a match needs,
 * reached through a scene singleton found on first use. Each lookup method scans a small
 * serializable list and returns the first entry that matches. When nothing matches, it logs an
 * error and returns null. CharacterTeamPrefabs is public and mutable: MatchResourceManager appends
 * runtime-loaded entries and removes them again on unload. HasCharacterPrefab therefore lets a
 * loader skip any team and character pair already present, whether it was assigned in the
 * inspector or loaded earlier.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Mode;
using Midavel.Test;

namespace Midavel.Match
{
	public class MatchPrefabManager : MonoBehaviour
	{
		/// <summary>
		/// Cached by the Instance getter. While it stays null, every Instance access searches the
		/// scene again, and Instance can return null when no such object exists.
		/// </summary>
		private static MatchPrefabManager instance;
		public static MatchPrefabManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<MatchPrefabManager>();
				}
				return instance;
			}
		}
		/// <summary>
		/// Reads only the cached field and never searches, so it stays false until Instance has
		/// been accessed once and found an object. This suits teardown paths, such as
		/// UnloadAllResources, that must not trigger a scene search.
		/// </summary>
		public static bool IsAvailable => instance != null;

		/// <summary>
		/// Keyed by the pair of team and character type. The constructor lets runtime loaders build
		/// entries outside the inspector.
		/// </summary>
		[System.Serializable]
		public class MatchCharacterTeamPrefab
		{
			public MatchTeamType teamType;
			public MatchCharacterType characterType;
			public GameObject prefab;

			public MatchCharacterTeamPrefab(MatchTeamType teamType, MatchCharacterType characterType, GameObject prefab)
			{
				this.teamType = teamType;
				this.characterType = characterType;
				this.prefab = prefab;
			}
		}

		[System.Serializable]
		public class PlayerCharacterPortraitPrefab
		{
			public PlayerCharacterType type;
			public Sprite sprite;
		}

		[System.Serializable]
		public class MatchTeamPortraitPrefab
		{
			public MatchTeamType type;
			public Sprite sprite;
		}

		[System.Serializable]
		public class PlayerCharacterSkillEnabledPrefab
		{
			public PlayerCharacterType type;
			public GameObject prefab;
		}

		public UIConfirmMessage ConfirmMessagePrefab;

		public GameObject CharacterShadowPrefab;
		public MatchCharacterTriggerSphere CharacterTriggerPrefab;
		public MatchCharacterColliderSphere CharacterColliderPrefab;

		public MatchFormation PlayerFormationPrefab;
		public MatchFormation OpponentFormationPrefab;

		public GameObject BallPrefab;
		public GameObject BallTargetPrefab;
		public UIMatchControlsSetup MatchControlsSetupPrefab;

		public RuntimeAnimatorController FieldCharacterAnimationController;
		public RectTransform SkillPointPrefab;

		public RuntimeAnimatorController LargeFieldCharacterAnimatorController;
		public RuntimeAnimatorController GoalieCharacterAnimationController;
		public RuntimeAnimatorController LargeGoalieCharacterAnimationController;

		/// <summary>
		/// Duplicate pairs are allowed, but the lookups use Find and Any, so only the first entry
		/// for a pair is ever returned.
		/// </summary>
		public List<MatchCharacterTeamPrefab> CharacterTeamPrefabs = new List<MatchCharacterTeamPrefab>();
		public List<PlayerCharacterPortraitPrefab> PlayerCharacterPortraitPrefabs = new List<PlayerCharacterPortraitPrefab>();
		public List<MatchTeamPortraitPrefab> MatchTeamPortraitPrefabs = new List<MatchTeamPortraitPrefab>();
		public List<PlayerCharacterSkillEnabledPrefab> PlayerCharacterSkillEnabledPrefabs = new List<PlayerCharacterSkillEnabledPrefab>();
		public List<MatchSpectatorForegroundFlag> SpectatorForegroundFlagPrefabs = new List<MatchSpectatorForegroundFlag>();

		/// <summary>
		/// Plain references for spawned effects; nothing in this class looks them up by key.
		/// </summary>
		[Header("Effects")]
		public GameObject BigBoyFootstepEffectPrefab, BooEffectPrefab, FireBallEffectPrefab, FireDashTrailEffectPrefab, GoalBlastEffectPrefab, HurricaneHitEffectPrefab,
		HurricaneEffectPrefab, HitGroundEffectPrefab, InvincibleEffectPrefab, SonicBallEffectPrefab, SonicBallHitEffectPrefab, SonicDashEffectPrefab, SparksEffectPrefab,
		SpecialEnabledEffectPrefab, BlueTrickTackleEffectPrefab, RedTrickTackleEffectPrefab, ToxicSplatterEmitEffectPrefab, ZappedEffectPrefab, StealEffectPrefab, ChargingKickEffectPrefab,
		BigBoyFootstepPrefab, BooFootstepPrefab;

		/// <summary>
		/// Needs both keys to match. For example, a list holding only a defender for one team
		/// returns null, with a logged error, when an attacker is asked for on that team.
		/// </summary>
		public GameObject GetCharacterPrefab(MatchTeamType teamType, MatchCharacterType characterType)
		{
			MatchCharacterTeamPrefab teamPrefabItem = CharacterTeamPrefabs.Find(x => x.teamType == teamType && x.characterType == characterType);
			if (teamPrefabItem == null)
			{
				Debug.LogError($"No Character prefab of type \"{characterType}\" in team \"{teamType}\"");
				return null;
			}
			return teamPrefabItem.prefab;
		}

		/// <summary>
		/// The portrait and skill-enabled lookups below follow the same pattern as
		/// GetCharacterPrefab: they take the first match, or log and return null.
		/// </summary>
		public Sprite GetPlayerCharacterPortrait(PlayerCharacterType characterType)
		{
			PlayerCharacterPortraitPrefab item = PlayerCharacterPortraitPrefabs.Find(x => x.type == characterType);
			if (item == null)
			{
				Debug.LogError($"No PlayerCharacter portrait prefab of type \"{characterType}\"");
				return null;
			}
			return item.sprite;
		}

		public Sprite GetMatchTeamPortrait(MatchTeamType teamType)
		{
			MatchTeamPortraitPrefab item = MatchTeamPortraitPrefabs.Find(x => x.type == teamType);
			if (item == null)
			{
				Debug.LogError($"No MatchTeam portrait prefab of type \"{teamType}\"");
				return null;
			}
			return item.sprite;
		}

		public GameObject GetPlayerCharacterSkillEnabledPrefab(PlayerCharacterType characterType)
		{
			PlayerCharacterSkillEnabledPrefab item = PlayerCharacterSkillEnabledPrefabs.Find(x => x.type == characterType);
			if (item == null)
			{
				Debug.LogError($"No PlayerCharacter Skill Enabled prefab of type \"{characterType}\"");
				return null;
			}
			return item.prefab;
		}

		/// <summary>
		/// A silent existence check with no logging, for callers that expect a pair may be absent.
		/// </summary>
		public bool HasCharacterPrefab(MatchTeamType teamType, MatchCharacterType characterType)
		{
			return CharacterTeamPrefabs.Any(x => x.teamType == teamType && x.characterType == characterType);
		}
	}
}
