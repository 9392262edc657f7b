/*
 * Gives the training mode one place to look up prefabs and sprites assigned in the inspector,
 * keyed by player character type and, for dialogue characters, by expression. Callers reach it
 * through a static instance that is found lazily, and IsAvailable reports whether one exists in
 * the scene. Each lookup scans its list and takes the first matching entry. A miss logs a warning
 * and returns null. DialogueCharacterPrefabs also changes at runtime: TrainingResourceManager
 * appends entries it loads and removes them again when it unloads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Mode;

namespace Midavel.Training
{
	public class TrainingPrefabManager : MonoBehaviour
	{
		/// <summary>
		/// Cached scene instance; only the Instance getter assigns it.
		/// </summary>
		private static TrainingPrefabManager instance;

		public TutorialCharacterController TutorialCharacterControllerPrefab;

		public RectTransform PointIconPrefab;

		public Sprite DefaultOptionSpritePrefab;
		public Sprite CorrectOptionSpritePrefab;
		public Sprite IncorrectOptionSpritePrefab;

		public GameObject DefaultEnvironmentPrefab;
		public GameObject ClassroomEnvironmentPrefab;

		public UIConfirmMessage ConfirmMessagePrefab;

		public TrainingPassEffect PassEffectPrefab;

		public UITrainingCharacterSelectScreen CharacterSelectScreenPrefab;
		public UITrainingIntensityScreen TrainingIntensityScreenPrefab;
		public UITrainingScreen TrainingScreenPrefab;
		public UITrainingResultScreen TrainingResultScreenPrefab;

		public TrainingPodium TrainingPodiumPrefab;
		public UIWhiteFlash WhiteFlashPrefab;

		public UITrainingResultGradeBox FailGradeBoxPrefab;
		public UITrainingResultGradeBox DefaultGradeBoxPrefab;
		public UITrainingResultGradeBox HighGradeBoxPrefab;

		public List<TrainingPlayerCharacterPortraitSpritePrefab> PlayerCharacterPortraitSpritePrefabs;
		public List<TrainingPlayerCharacterPortraitSpritePrefab> FailedPlayerCharacterPortraitSpritePrefabs;
		public List<TrainingPlayerCharacterPortraitSpritePrefab> LockedCharacterPortraitSpritePrefabs;

		public List<TrainingDialogueCharacterPrefab> DialogueCharacterPrefabs;
		public List<TrainingCharacterPrefab> TrainingCharacterPrefabs;

		/// <summary>
		/// These entry classes are serializable so that their lists can be edited in the inspector.
		/// </summary>
		[System.Serializable]
		public class TrainingPlayerCharacterPortraitSpritePrefab
		{
			public PlayerCharacterType type;
			public Sprite sprite;
		}

		[System.Serializable]
		public class TrainingDialogueCharacterPrefab
		{
			public PlayerCharacterType character;
			public DialogueExpressionType expression;
			public DialogueCharacter prefab;

			/// <summary>
			/// Used by TrainingResourceManager to build entries at runtime for assets it loads.
			/// </summary>
			public TrainingDialogueCharacterPrefab (
				PlayerCharacterType character, DialogueExpressionType expression, DialogueCharacter prefab)
			{
				this.character = character;
				this.expression = expression;
				this.prefab = prefab;
			}
		}

		[System.Serializable]
		public class TrainingCharacterPrefab
		{
			public PlayerCharacterType character;
			public TrainingCharacter prefab;
		}

		public static TrainingPrefabManager Instance {
			get {
				// Unity's overloaded == treats a destroyed object as null, so a destroyed instance
				// triggers a new scene search. While no manager exists, every access searches the
				// scene again.
				if (instance == null) {
					instance = FindObjectOfType<TrainingPrefabManager> ();
				}
				return instance;
			}
		}

		public static bool IsAvailable {
			get {
				// Reading Instance performs the scene search, so this check can be costly when no
				// manager exists.
				return Instance != null;
			}
		}

		public Sprite GetPlayerCharacterPortraitSprite (PlayerCharacterType type)
		{
			// List.Find returns the first entry whose type matches, or null when none does.
			TrainingPlayerCharacterPortraitSpritePrefab prefabItem = PlayerCharacterPortraitSpritePrefabs.Find (x => x.type == type);
			if (prefabItem != null) {
				return prefabItem.sprite;
			}
			Debug.LogWarningFormat ("No Character Portrait Sprite prefab of type \"{0}\"", type);
			return null;
		}

		public Sprite GetFailedPlayerCharacterPortraitSprite (PlayerCharacterType type)
		{
			TrainingPlayerCharacterPortraitSpritePrefab prefabItem =
				FailedPlayerCharacterPortraitSpritePrefabs.Find (x => x.type == type);
			if (prefabItem != null) {
				return prefabItem.sprite;
			}
			Debug.LogWarningFormat ("No Failed Character Portrait Sprite prefab of type \"{0}\"", type);
			return null;
		}

		public Sprite GetLockedPlayerCharacterPortraitSprite (PlayerCharacterType type)
		{
			TrainingPlayerCharacterPortraitSpritePrefab prefabItem = LockedCharacterPortraitSpritePrefabs.Find (x => x.type == type);
			if (prefabItem != null) {
				return prefabItem.sprite;
			}
			Debug.LogWarningFormat ("No Locked Character Portrait Sprite prefab of type \"{0}\"", type);
			return null;
		}

		public DialogueCharacter GetDialogueCharacterPrefab (PlayerCharacterType characterType, DialogueExpressionType expressionType)
		{
			// If the requested expression is missing and is not DEFAULT, the method warns and
			// retries once with DEFAULT for the same character. That second call cannot recurse
			// again, so a character with no DEFAULT entry produces two warnings and null.
			TrainingDialogueCharacterPrefab prefabItem = DialogueCharacterPrefabs.Find (x => x.character == characterType && x.expression == expressionType);
			if (prefabItem != null) {
				return prefabItem.prefab;
			} else if (expressionType != DialogueExpressionType.DEFAULT) {
				Debug.LogWarningFormat ("No Dialogue Character prefab of type \"{0}\" and expression \"{1}\"", characterType, expressionType);
				return GetDialogueCharacterPrefab (characterType, DialogueExpressionType.DEFAULT);
			} else {
				Debug.LogWarningFormat ("No Dialogue Character prefab of type \"{0}\" and expression \"{1}\"", characterType, expressionType);
				return null;
			}
		}

		public bool HasDialogueCharacterPrefab (PlayerCharacterType characterType, DialogueExpressionType expressionType)
		{
			// Exact match only: there is no DEFAULT fallback and no warning.
			// TrainingResourceManager uses this to skip queuing pairs that are already registered.
			return DialogueCharacterPrefabs.Any (x => x.character == characterType && x.expression == expressionType);
		}

		/// <summary>
		/// Returns the prefab from the list, not a scene instance.
		/// </summary>
		public TrainingCharacter GetTrainingCharacter (PlayerCharacterType characterType)
		{
			TrainingCharacterPrefab prefabItem = TrainingCharacterPrefabs.Find (x => x.character == characterType);
			if (prefabItem != null) {
				return prefabItem.prefab;
			} else {
				Debug.LogWarningFormat ("No Training Character prefab of type \"{0}\"", characterType);
				return null;
			}
		}
	}
}
