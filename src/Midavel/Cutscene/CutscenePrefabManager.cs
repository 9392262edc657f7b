/*
 * Keeps the prefabs and prefab lists a cutscene builds from, reached through one scene instance
 * that is found and cached on first use. Lookups scan a list and return the first entry whose
 * type, or character and expression, matches. Character lookups fall back to the DEFAULT
 * expression when the asked-for one is missing. CutsceneResourceManager appends loaded entries to
 * these lists at runtime and later removes them. The Has* checks let it skip types that are
 * already present.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace Midavel.Cutscene
{

	public class CutscenePrefabManager : MonoBehaviour
	{

		static CutscenePrefabManager instance;
		/// <summary>
		/// Searches the scene with FindObjectOfType only while the cached field is null, so it
		/// returns null and searches again on each read until an instance exists.
		/// </summary>
		static public CutscenePrefabManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<CutscenePrefabManager>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Reads only the cached field and never searches the scene, so it stays false until
		/// Instance has been read once with an instance present.
		/// </summary>
		static public bool IsAvailable
		{
			get { return instance != null; }
		}

		[Serializable]
		public class CutsceneEnvironmentBackgroundPrefab
		{
			public CutsceneEnvironmentType type;
			public GameObject prefab;

			public CutsceneEnvironmentBackgroundPrefab(CutsceneEnvironmentType type, GameObject prefab)
			{
				this.type = type;
				this.prefab = prefab;
			}
		}

		[Serializable]
		public class CutsceneDialogueCharacterPrefab
		{
			public CutsceneCharacterType character;
			public DialogueExpressionType expression;
			public DialogueCharacter prefab;

			public CutsceneDialogueCharacterPrefab(CutsceneCharacterType character, DialogueExpressionType expression, DialogueCharacter prefab)
			{
				this.character = character;
				this.expression = expression;
				this.prefab = prefab;
			}
		}

		public UICutsceneSpeechBubble LeftSpeechBubblePrefab;
		public UICutsceneSpeechBubble RightSpeechBubblePrefab;

		public UICutsceneDialogueCharacterFormationPoint LeftCharacterFormationPointPrefab;
		public UICutsceneDialogueCharacterFormationPoint RightCharacterFormationPointPrefab;

		public IntroDigestorImage DigestorIntroPrefab;
		public UICutsceneDialoguePanel DialoguePanelPrefab;

		public List<CutsceneEnvironmentBackgroundPrefab> EnvironmentBackgroundPrefabs;
		public List<CutsceneDialogueCharacterPrefab> DialogueCharacterPrefabs;
		public List<BackgroundPoster> BackgroundPosterPrefabs;

		public GameObject RevealEffectPrefab;

		public GameObject GetEnvironmentBackgroundPrefab(CutsceneEnvironmentType type)
		{
			// Find returns the first match, so when a type is listed twice the earlier entry wins.
			CutsceneEnvironmentBackgroundPrefab backgroundPrefabItem = EnvironmentBackgroundPrefabs.Find(x => x.type == type);
			if (backgroundPrefabItem != null)
			{
				return backgroundPrefabItem.prefab;
			}
			else
			{
				Debug.LogWarningFormat("No Background Environment prefab of type \"{0}\"", type);
			}
			return null;
		}

		/// <summary>
		/// Falls back once. A missing (character, expression) pair logs a warning and retries with
		/// DEFAULT. The DEFAULT branch never recurses, so the depth is at most two. If both are
		/// missing, the method logs two warnings and returns null.
		/// </summary>
		public DialogueCharacter GetDialogueCharacterPrefab(CutsceneCharacterType character, DialogueExpressionType expression)
		{
			CutsceneDialogueCharacterPrefab characterPrefabItem = DialogueCharacterPrefabs.Find(x => x.character == character && x.expression == expression);
			if (characterPrefabItem != null)
			{
				return characterPrefabItem.prefab;
			}
			else
			{
				if (expression != DialogueExpressionType.DEFAULT)
				{
					Debug.LogWarningFormat("No Dialogue Character prefab of type \"{0}\" \"{1}\"", character, expression);
					return GetDialogueCharacterPrefab(character, DialogueExpressionType.DEFAULT);
				}
				else
				{
					Debug.LogWarningFormat("No Default Dialogue Character prefab of type \"{0}\"", character);
				}
			}
			return null;
		}

		public BackgroundPoster GetBackgroundPosterPrefab(BackgroundPosterType type)
		{
			BackgroundPoster poster = BackgroundPosterPrefabs.Find(x => x.type == type);
			if (poster != null)
				return poster;
			// A missing poster is logged as an error, where the other lookups log only warnings.
			Debug.LogError("No background poster of type: " + type);
			return null;
		}

		/// <summary>
		/// Exact match only, with no DEFAULT fallback, unlike GetDialogueCharacterPrefab.
		/// </summary>
		public bool HasDialogueCharacterPrefab(CutsceneCharacterType character, DialogueExpressionType expression)
		{
			return DialogueCharacterPrefabs.Any(x => x.character == character && x.expression == expression);
		}

		public bool HasDialogueEnvironmentPrefab(CutsceneEnvironmentType type)
		{
			return EnvironmentBackgroundPrefabs.Any(x => x.type == type);
		}
	}

}
