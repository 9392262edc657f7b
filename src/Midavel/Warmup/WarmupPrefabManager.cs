/*
 * Holds the warmup's serialized prefabs and sprites and looks them up for WarmupController:
 * dialogue portraits by character and expression, special-ability characters by player character
 * type, and a cycling list of wormhole sprites shuffled once at start. Lookups log a warning and
 * return null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Warmup
{
	public class WarmupPrefabManager : MonoBehaviour
	{
		private static WarmupPrefabManager instance;
		/// <summary>
		/// Lazily finds the manager in the loaded scenes and caches it; null while none exists.
		/// </summary>
		public static WarmupPrefabManager Instance { 
			get 
			{
				if (instance == null) 
				{
					instance = FindObjectOfType<WarmupPrefabManager>();
				}

				return instance; 
			} 
		}
		public static bool IsAvailable { get { return Instance != null; } }

		public TutorialCharacterController TutorialCharacterControllerPrefab;
		public Sprite CorrectOptionSpritePrefab;
		public Sprite IncorrectOptionSpritePrefab;
		public UIWarmupMessage SpecialActivatedMessagePrefab;
		public UIWarmupAnswerGroup AnswerGroupPrefab;
		public List<UIWarmupDialogueCharacterPrefab> DialogueCharacterPrefabs;
		public List<UIWarmupSpecialCharacterPrefab> SpecialCharacterPrefabs;
		public List<Sprite> WormholeObjectSpritePrefabs;
		public UIWhiteFlash WhiteFlashPrefab;
		public UIWarmupProgressGem ProgressGemPrefab;

		private int wormholeObjectIndex = 0;

		private void Start()
		{
			// Shuffled once at Start so the cycle order differs between runs.
			RandomUtil.Shuffle(WormholeObjectSpritePrefabs);
		}

		public DialogueCharacter GetDialogueCharacterPrefab(WarmupCharacterType type, DialogueExpressionType expression)
		{
			// Returns the first entry matching both type and expression; later duplicates are
			// ignored.
			UIWarmupDialogueCharacterPrefab prefab = DialogueCharacterPrefabs.Find(x=> x.type == type && x.expression == expression);
			if (prefab != null)
			{
				return prefab.prefab;
			}
			Debug.LogWarning("There is no dialogue character prefab with type: " + type + ", and expression: " + expression);
			return null;
		}

		public Sprite GetNextWormholeObjectSpritePrefab()
		{
			// Advances before reading, so the first call returns index 1: with 3 sprites the order
			// is 1, 2, 0, 1 and so on. The list needs at least one sprite for the modulo.
			wormholeObjectIndex = (wormholeObjectIndex + 1) % WormholeObjectSpritePrefabs.Count;
			return WormholeObjectSpritePrefabs[wormholeObjectIndex];
		}

		public UIWarmupSpecialCharacter GetSpecialCharacterPrefab(PlayerCharacterType type)
		{
			// Returns the first entry for the type; later duplicates are ignored.
			UIWarmupSpecialCharacterPrefab prefab = SpecialCharacterPrefabs.Find(x=> x.type == type);
			if (prefab != null)
			{
				return prefab.prefab;
			}
			Debug.LogWarning("There is no special character prefab with type: " + type);
			return null;
		}

		/// <summary>
		/// Serializable so the lookup lists can be edited in the inspector.
		/// </summary>
		[System.Serializable]
		public class UIWarmupDialogueCharacterPrefab
		{
			public WarmupCharacterType type;
			public DialogueExpressionType expression;
			public DialogueCharacter prefab;
		}

		[System.Serializable]
		public class UIWarmupSpecialCharacterPrefab
		{
			public PlayerCharacterType type;
			public UIWarmupSpecialCharacter prefab;
		}
	}
}
