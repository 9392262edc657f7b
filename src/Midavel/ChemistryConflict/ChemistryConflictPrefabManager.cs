using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.ChemistryConflict {
	/// <summary>
	/// A Singleton that stores global Prefabs and Assets used in Chemistry Conflicts.
	/// </summary>
	public class ChemistryConflictPrefabManager : MonoBehaviour {

		/// <summary>
		/// Character Portrait Sprite UI Prefab
		/// </summary>
		[Serializable]
		public class ChemistryConflictCharacterPortraitSpritePrefab {
			public ChemistryConflictCharacterType type;
			public Sprite sprite;
		}

		/// <summary>
		/// Environment Background UI Prefab
		/// </summary>
		[Serializable]
		public class ChemistryConflictEnvironmentBackgroundPrefab {
			public ChemistryConflictEnvironmentType type;
			public GameObject prefab;

			public ChemistryConflictEnvironmentBackgroundPrefab(ChemistryConflictEnvironmentType type, GameObject prefab) {
				this.type = type;
				this.prefab = prefab;
			}
		}

		/// <summary>
		/// Dialogue Character UI Prefab
		/// </summary>
		[Serializable]
		public class ChemistryConflictDialogueCharacterPrefab {
			public ChemistryConflictSpeakerType speaker;
			public DialogueExpressionType expression;
			public DialogueCharacter prefab;

			public ChemistryConflictDialogueCharacterPrefab(ChemistryConflictSpeakerType speaker, DialogueExpressionType expression, DialogueCharacter prefab) {
				this.speaker = speaker;
				this.expression = expression;
				this.prefab = prefab;
			}
		}

		/// <summary>
		/// Environment Portrait Sprite UI Prefab
		/// </summary>
		[Serializable]
		public class ChemistryConflictEnvironmentPortraitPrefab {
			public ChemistryConflictEnvironmentType type;
			public Sprite prefab;
		}

		static ChemistryConflictPrefabManager instance;

		public TutorialCharacterController TutorialCharacterControllerPrefab;
		public GameObject DefaultBackgroundPrefab;
		public UIConfirmMessage ConfirmMessagePrefab;
		public UIChemistryConflictSelectScreen ConflictSelectScreenPrefab;
		public UIChemistryConflictScreen ConflictScreenPrefab;
		public UIChemistryConflictOptionPanel LeftOptionPanelPrefab;
		public UIChemistryConflictOptionPanel RightOptionPanelPrefab;

		public List<ChemistryConflictCharacterPortraitSpritePrefab> CharacterPortraitSpritePrefabs;
		public List<ChemistryConflictEnvironmentBackgroundPrefab> EnvironmentBackgroundPrefabs;
		public List<ChemistryConflictDialogueCharacterPrefab> DialogueCharacterPrefabs;
		public List<BackgroundPoster> BackgroundPosterPrefabs;
		public List<ChemistryConflictEnvironmentPortraitPrefab> EnvironmentPortraitPrefabs;

		// Symbols
		public Sprite PassConflictSprite;
		public Sprite FailConflictSprite;
		public RectTransform FishBonePrefab;
		public RectTransform HeartPrefab;
		public GameObject BombEffectPrefab;

		/// <summary>
		/// Lazily finds the scene instance and caches it; returns null when none is in the scene,
		/// and searches again on each access until one exists.
		/// </summary>
		public static ChemistryConflictPrefabManager Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<ChemistryConflictPrefabManager>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Lets callers such as OnDestroy handlers check for the manager without assuming it is
		/// still alive.
		/// </summary>
		public static bool IsAvailable {
			get {
				return Instance != null;
			}
		}

		/// <summary>
		/// Gets the character portrait sprite.
		/// </summary>
		///
		/// <returns>The character portrait sprite.</returns>
		///
		/// <param name="type">Type.</param>
		public Sprite GetCharacterPortraitSprite(ChemistryConflictCharacterType type) {
			// Find returns the first match, so duplicate types in the list shadow later entries.
			var item = CharacterPortraitSpritePrefabs.Find(x => x.type == type);
			if (item != null) {
				return item.sprite;
			}
			Debug.LogWarningFormat("No Character Portrait Sprite prefab of ID \"{0}\"", type);
			return null;
		}

		/// <summary>
		/// Gets the environment background prefab.
		/// </summary>
		///
		/// <returns>The environment background prefab.</returns>
		///
		/// <param name="type">Type.</param>
		public GameObject GetEnvironmentBackgroundPrefab(ChemistryConflictEnvironmentType type) {
			// DEFAULT never consults the list and is served by DefaultBackgroundPrefab, which may
			// itself be null.
			if (type == ChemistryConflictEnvironmentType.DEFAULT) {
				return DefaultBackgroundPrefab;
			} else {
				var item = EnvironmentBackgroundPrefabs.Find(x => x.type == type);
				if (item != null) {
					return item.prefab;
				}
				Debug.LogWarningFormat("No Background Environment prefab of type \"{0}\"", type);
				return null;
			}
		}

		/// <summary>
		/// Gets the dialogue character prefab.
		/// </summary>
		///
		/// <returns>The dialogue character prefab.</returns>
		///
		/// <param name="type">Type.</param>
		/// <param name="expressionType">Expression type.</param>
		public DialogueCharacter GetDialogueCharacterPrefab(ChemistryConflictSpeakerType type, DialogueExpressionType expressionType) {
			// Loaded entries are appended at runtime by ChemistryConflictResourceManager, so the
			// first matching entry wins if both exist.
			var item = DialogueCharacterPrefabs.Find(x => x.speaker == type && x.expression == expressionType);
			if (item != null) {
				return item.prefab;
			}
			// A missing non-default expression falls back to DEFAULT for the same speaker;
			// recursion stops there because DEFAULT never recurses.
			if (expressionType != DialogueExpressionType.DEFAULT) {
				Debug.LogWarningFormat("No Dialogue Character prefab of type \"{0}\" and expression \"{1}\"", type, expressionType);
				// try to return a default expression
				return GetDialogueCharacterPrefab(type, DialogueExpressionType.DEFAULT);
			}
			Debug.LogWarningFormat("No Dialogue Character prefab of type \"{0}\" and expression \"{1}\"", type, expressionType);
			return null;
		}

		/// <summary>
		/// Unlike the other lookups, misses here log an error rather than a warning.
		/// </summary>
		public BackgroundPoster GetBackgroundPosterPrefab(BackgroundPosterType type) {
			var item = BackgroundPosterPrefabs.Find(x => x.type == type);
			if (item != null) {
				return item;
			}
			Debug.LogError("No background poster of type: " + type);
			return null;
		}

		public Sprite GetEnvironmentPortraitSprite(ChemistryConflictEnvironmentType type) {
			var item = EnvironmentPortraitPrefabs.Find(x => x.type == type);
			if (item != null) {
				return item.prefab;
			}
			Debug.LogError("No environment portrait of type: " + type);
			return null;
		}

		/// <summary>
		/// Determines whether this instance has dialogue speaker prefab the specified speakerType expressionType.
		/// </summary>
		///
		/// <returns><c>true</c> if this instance has dialogue speaker prefab the specified speakerType expressionType;
		/// otherwise, <c>false</c>.</returns>
		///
		/// <param name="speakerType">Speaker type.</param>
		/// <param name="expressionType">Expression type.</param>
		public bool HasDialogueSpeakerPrefab(ChemistryConflictSpeakerType speakerType, DialogueExpressionType expressionType) {
			// Checks the exact pair with no DEFAULT fallback, unlike GetDialogueCharacterPrefab.
			return DialogueCharacterPrefabs.Any(x => x.speaker == speakerType && x.expression == expressionType);
		}

		/// <summary>
		/// Determines whether this instance has dialogue environment prefab the specified environmentType.
		/// </summary>
		///
		/// <returns><c>true</c> if this instance has dialogue environment prefab the specified environmentType;
		/// otherwise, <c>false</c>.</returns>
		///
		/// <param name="environmentType">Environment type.</param>
		public bool HasDialogueEnvironmentPrefab(ChemistryConflictEnvironmentType environmentType) {
			// Only checks the list, so DEFAULT reports false even though
			// GetEnvironmentBackgroundPrefab serves it.
			return EnvironmentBackgroundPrefabs.Any(x => x.type == environmentType);
		}
	}
}
