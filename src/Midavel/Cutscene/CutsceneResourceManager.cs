/*
 * Loads cutscene character and environment prefabs from Resources on demand and registers them in
 * CutscenePrefabManager. Callers first queue work with the Add*LoadRequest methods. These drop any
 * type without a configured resource entry and any type the prefab manager already holds. The
 * Load*Requests coroutines then load each queued asset asynchronously, append it to the prefab
 * manager's lists and clear the queue. Every appended item is also recorded here, so
 * UnloadAllResources, which also runs on destroy, removes exactly those entries and then releases
 * unused assets.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Cutscene
{

	public class CutsceneResourceManager : MonoBehaviour
	{

		static CutsceneResourceManager instance;
		/// <summary>
		/// Uses the same lazy scene lookup as CutscenePrefabManager.Instance and returns null while
		/// no instance exists.
		/// </summary>
		static public CutsceneResourceManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<CutsceneResourceManager>();
				}
				return instance;
			}
		}

		[Serializable]
		public class CutsceneDialogueCharacterResourceItem
		{
			public CutsceneCharacterType characterType;
			/// <summary>
			/// pathName fills placeholder {0} of charactersContentPath. Each expression's assetName
			/// fills {1}.
			/// </summary>
			public string pathName;
			// multiple expressions
			public List<CutsceneDialogueCharacterExpressionResourceItem> expressions;
		}

		[Serializable]
		public class CutsceneDialogueCharacterExpressionResourceItem
		{
			public DialogueExpressionType expressionType;
			public string assetName;
		}

		[Serializable]
		public class CutsceneEnvironmentResourceItem
		{
			public CutsceneEnvironmentType environmentType;
			public string pathName;
		}

		private class CharacterResourceLoadRequest
		{
			public CutsceneCharacterType characterType;
			public DialogueExpressionType expressionType;

			public CharacterResourceLoadRequest(CutsceneCharacterType characterType, DialogueExpressionType expressionType)
			{
				this.characterType = characterType;
				this.expressionType = expressionType;
			}
		}

		private class EnvironmentResourceLoadRequest
		{
			public CutsceneEnvironmentType environmentType;

			public EnvironmentResourceLoadRequest(CutsceneEnvironmentType environmentType)
			{
				this.environmentType = environmentType;
			}
		}

		/// <summary>
		/// A composite format string. For example, "Chars/{0}/{1}" with pathName "Hero" and
		/// assetName "Happy" gives "Chars/Hero/Happy". environmentsContentPath takes only {0}.
		/// </summary>
		public string charactersContentPath;
		public List<CutsceneDialogueCharacterResourceItem> characterResources;

		public string environmentsContentPath;
		public List<CutsceneEnvironmentResourceItem> environmentResources;

		/// <summary>
		/// Typed as object so both prefab item kinds share one record. UnloadAllResources sorts
		/// them back out by type test.
		/// </summary>
		private List<object> loadedPrefabResources = new List<object>();

		private List<CharacterResourceLoadRequest> characterLoadRequests = new List<CharacterResourceLoadRequest>();
		private List<EnvironmentResourceLoadRequest> environmentLoadRequests = new List<EnvironmentResourceLoadRequest>();

		/// <summary>
		/// Only the prefab manager is checked, not the pending queue. Adding the same pair twice
		/// before loading therefore queues it, and later loads it, twice.
		/// </summary>
		public void AddCharacterLoadRequest(CutsceneCharacterType characterType, params DialogueExpressionType[] expressionTypes)
		{
			for (int i = 0; i < expressionTypes.Length; i++)
			{
				var expressionType = expressionTypes[i];
				bool hasResource = characterResources.Any(x => x.characterType == characterType && x.expressions.Any(y => y.expressionType == expressionType));
				if (hasResource)
				{
					// A CutscenePrefabManager must exist in the scene here, since Instance is
					// dereferenced without a check.
					CutscenePrefabManager prefabManager = CutscenePrefabManager.Instance;
					if (!prefabManager.HasDialogueCharacterPrefab(characterType, expressionType))
					{
						characterLoadRequests.Add(new CharacterResourceLoadRequest(characterType, expressionType));
					}
				}
				else
				{
					Debug.LogWarning("Missing Resource For Load Request: " + characterType + " : " + expressionType);
				}
			}
		}

		public void AddEnvironmentLoadRequest(params CutsceneEnvironmentType[] environmentTypes)
		{
			for (int i = 0; i < environmentTypes.Length; i++)
			{
				var environmentType = environmentTypes[i];
				bool hasResource = environmentResources.Any(x => x.environmentType == environmentType);
				if (hasResource)
				{
					CutscenePrefabManager prefabManager = CutscenePrefabManager.Instance;
					if (!prefabManager.HasDialogueEnvironmentPrefab(environmentType))
					{
						environmentLoadRequests.Add(new EnvironmentResourceLoadRequest(environmentType));
					}
				}
				else
				{
					Debug.LogWarning("Missing Resource For Load Request: " + environmentType);
				}
			}
		}

		/// <summary>
		/// Must be driven as a coroutine. It polls each ResourceRequest once per frame until done.
		/// onProgess fires once per loaded item, so callers can measure progress against
		/// CharactersLoadCount read before starting, because that count drops to 0 at the end.
		/// </summary>
		public IEnumerator LoadCharacterRequests(Action onProgess = null)
		{
			CutscenePrefabManager prefabManager = CutscenePrefabManager.Instance;
			string contentPath = charactersContentPath;
			for (int i = 0; i < characterLoadRequests.Count; i++)
			{
				var loadRequest = characterLoadRequests[i];
				// Takes the first resource entry for the character, then searches only its
				// expressions for the requested one.
				CutsceneDialogueCharacterResourceItem resourceCharacterItem = characterResources.Find(x => x.characterType == loadRequest.characterType);
				CutsceneDialogueCharacterExpressionResourceItem resourceExpressionItem = resourceCharacterItem.expressions.Find(x => x.expressionType == loadRequest.expressionType);
				if (resourceCharacterItem == null || resourceExpressionItem == null)
				{
					Debug.LogError("Missing Dialogue Character Resource for " + loadRequest.characterType + " : " + loadRequest.expressionType);
				}
				else
				{
					string contentPathName = string.Format(contentPath, resourceCharacterItem.pathName, resourceExpressionItem.assetName);
					ResourceRequest resourceRequest = Resources.LoadAsync<DialogueCharacter>(contentPathName);
					while (!resourceRequest.isDone)
					{
						yield return 0;
					}
					DialogueCharacter dialogueCharacter = resourceRequest.asset as DialogueCharacter;
					CutscenePrefabManager.CutsceneDialogueCharacterPrefab prefabItem = new CutscenePrefabManager.CutsceneDialogueCharacterPrefab(resourceCharacterItem.characterType, resourceExpressionItem.expressionType, dialogueCharacter);
					loadedPrefabResources.Add(prefabItem);
					prefabManager.DialogueCharacterPrefabs.Add(prefabItem);
					if (onProgess != null)
					{
						onProgess();
					}
				}
			}
			// The loop re-reads Count on each pass, so requests added during the yields are loaded
			// too. Clearing afterwards empties the queue, including entries that logged an error.
			characterLoadRequests.Clear();
		}

		public IEnumerator LoadEnvironmentRequests(Action onProgess = null)
		{
			CutscenePrefabManager prefabManager = CutscenePrefabManager.Instance;
			string contentPath = environmentsContentPath;
			for (int i = 0; i < environmentLoadRequests.Count; i++)
			{
				var loadRequest = environmentLoadRequests[i];
				CutsceneEnvironmentResourceItem environmentResourceItem = environmentResources.Find(x => x.environmentType == loadRequest.environmentType);
				if (environmentResourceItem == null)
				{
					Debug.LogError("Missing Environment Resource for " + loadRequest.environmentType);
				}
				else
				{
					// Only {0} is filled for environments.
					string contentPathName = string.Format(contentPath, environmentResourceItem.pathName);
					ResourceRequest resourceRequest = Resources.LoadAsync<GameObject>(contentPathName);
					while (!resourceRequest.isDone)
					{
						yield return 0;
					}
					GameObject environmentObject = resourceRequest.asset as GameObject;
					CutscenePrefabManager.CutsceneEnvironmentBackgroundPrefab prefabItem = new CutscenePrefabManager.CutsceneEnvironmentBackgroundPrefab(loadRequest.environmentType, environmentObject);
					loadedPrefabResources.Add(prefabItem);
					prefabManager.EnvironmentBackgroundPrefabs.Add(prefabItem);
					if (onProgess != null)
					{
						onProgess();
					}
				}
			}
			environmentLoadRequests.Clear();
		}

		/// <summary>
		/// Removes entries by reference, so prefabs assigned in the inspector stay in the lists.
		/// The record is cleared only when the prefab manager is cached. UnloadUnusedAssets runs
		/// either way.
		/// </summary>
		public void UnloadAllResources()
		{
			if (CutscenePrefabManager.IsAvailable)
			{
				CutscenePrefabManager prefabManager = CutscenePrefabManager.Instance;
				if (loadedPrefabResources != null)
				{
					for (int i = 0; i < loadedPrefabResources.Count; i++)
					{
						var item = loadedPrefabResources[i];
						if (item is CutscenePrefabManager.CutsceneDialogueCharacterPrefab)
						{
							prefabManager.DialogueCharacterPrefabs.Remove(item as CutscenePrefabManager.CutsceneDialogueCharacterPrefab);
						}
						else if (item is CutscenePrefabManager.CutsceneEnvironmentBackgroundPrefab)
						{
							prefabManager.EnvironmentBackgroundPrefabs.Remove(item as CutscenePrefabManager.CutsceneEnvironmentBackgroundPrefab);
						}
					}
					loadedPrefabResources.Clear();
				}
			}
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// These are pending request counts, not loaded counts. Each returns to 0 once its
		/// Load*Requests finishes.
		/// </summary>
		public int CharactersLoadCount { get { return characterLoadRequests.Count; } }
		public int EnvironmentLoadCount { get { return environmentLoadRequests.Count; } }

		/// <summary>
		/// Removes this manager's entries from the prefab manager when this component is destroyed.
		/// </summary>
		void OnDestroy()
		{
			UnloadAllResources();
		}
	}
}
