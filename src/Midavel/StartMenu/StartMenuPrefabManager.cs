/*
 * Holds inspector-assigned prefabs and sprites for the start menu and exposes them through a scene
 * instance that is found on first access. Character portraits are stored in two lists of
 * type-to-sprite pairs, one for pass and one for fail, and each is searched linearly by character
 * type.
 */
using Mode;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.StartMenu
{
	public class StartMenuPrefabManager : MonoBehaviour
	{
		// Tutorial character prefab
		public TutorialCharacterController TutorialCharacterControllerPrefab;

		// Background environment prefabs
		public GameObject DefaultEnvironmentPrefab;
		public GameObject SchoolFrontEnvironmentPrefab;

		// SECTION: Character sprites

		[Serializable]
		public class StartMenuCharacterPortraitPrefab
		{
			public PlayerCharacterType characterType;
			public Sprite portrait;
		}

		/// <summary>
		/// If two entries share a character type, the lookup returns the first one in list order.
		/// </summary>
		public List<StartMenuCharacterPortraitPrefab> PassCharacterPortraitPrefabs;

		public List<StartMenuCharacterPortraitPrefab> FailCharacterPortraitPrefabs;

		// !SECTION

		public Sprite GetPassCharacterPortrait(PlayerCharacterType characterType)
		{
			// A type with no entry logs a warning and returns null, so callers receive a null
			// sprite.
			StartMenuCharacterPortraitPrefab prefab =
				PassCharacterPortraitPrefabs.Find(x => x.characterType == characterType);

			if (prefab != null)
			{
				return prefab.portrait;
			}

			Debug.LogWarningFormat("No Pass Character Portrait prefab of type \"{0}\"", characterType);
			return null;
		}

		public Sprite GetFailCharacterPortrait(PlayerCharacterType characterType)
		{
			StartMenuCharacterPortraitPrefab prefab =
				FailCharacterPortraitPrefabs.Find(x => x.characterType == characterType);

			if (prefab != null)
			{
				return prefab.portrait;
			}

			Debug.LogWarningFormat("No Fail Character Portrait prefab of type \"{0}\"", characterType);
			return null;
		}

		// SECTION: Character alerts

		public UICharacterAlertInfo CharacterAlertPrefab;

		// !SECTION

		// SECTION: Singleton

		private static StartMenuPrefabManager instance;

		public static StartMenuPrefabManager Instance
		{
			get
			{
				// Create singleton instance if necessary
				if (instance == null)
				{
					// The scene is searched again on each access until a match is found; the
					// property returns null when no such component is present.
					instance = FindObjectOfType<StartMenuPrefabManager>();
				}

				return instance;
			}
		}

		// !SECTION
	}
}
