/*
 * Loads team character prefabs from Resources on demand and registers them with
 * MatchSetupPrefabManager. Callers queue pairs with AddCharacterLoadRequest and can read
 * CharactersLoadCount for the number queued. They then run LoadCharacterRequests as a coroutine,
 * which loads each queued pair asynchronously, adds it to the prefab manager's
 * teamCharacterPrefabs and remembers it in loadedPrefabResources. UnloadAllResources, which
 * OnDestroy also runs, removes exactly those remembered entries from the prefab manager and asks
 * Resources to release unused assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Midavel.Match;
using UnityEngine;

namespace Midavel.MatchSetup
{
	public class MatchSetupResourceManager : MonoBehaviour
	{
		/*
		 * Serializable Types
		 */
		[Serializable]
		public class MatchCharacterTeamResourceItem
		{
			public MatchTeamType teamType;
			public List<MatchCharacterResourceItem> characters;
			public string pathName;
		}

		[Serializable]
		public class MatchCharacterResourceItem
		{
			public string assetName;
			public MatchCharacterType characterType;
		}

		/*
		 * Internal Types
		 */
		private class TeamCharacterResourceLoadRequest
		{
			public MatchTeamType teamType;
			public MatchCharacterType characterType;

			public TeamCharacterResourceLoadRequest(MatchTeamType teamType, MatchCharacterType characterType)
			{
				this.teamType = teamType;
				this.characterType = characterType;
			}
		}

		/*
		 * State
		 */
		private List<object> loadedPrefabResources = new List<object>();
		private List<TeamCharacterResourceLoadRequest> teamCharacterLoadRequests = new List<TeamCharacterResourceLoadRequest>();

		/*
		 * Singleton
		 */
		private static MatchSetupResourceManager instance;
		/// <summary>
		/// Format string: {0} receives the team's pathName and {1} the character's assetName.
		/// </summary>
		public string charactersContentPath;
		public List<MatchCharacterTeamResourceItem> teamCharacterResources;

		/*
		 * Methods
		 */
		public static bool IsAvailable
		{
			get { return instance != null; }
		}

		public static MatchSetupResourceManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<MatchSetupResourceManager>();
				}
				return instance;
			}
		}

		public void AddCharacterLoadRequest(MatchTeamType teamType, params MatchCharacterType[] characterTypes)
		{
			for (int i = 0; i < characterTypes.Length; ++i)
			{
				MatchCharacterType characterType = characterTypes[i];

				// A pair is queued only if a resource entry exists for it and the prefab manager
				// has no prefab for it yet; a pair without an entry only logs a warning. The queue
				// itself is not checked, so a pair requested twice before loading is queued twice.
				bool hasTeamCharacterResource = teamCharacterResources.Any(x => x.teamType == teamType
																			&& x.characters.Any(y => y.characterType == characterType));
				if (hasTeamCharacterResource)
				{
					MatchSetupPrefabManager matchManager = MatchSetupPrefabManager.Instance;
					if (!matchManager.HasCharacterPrefab(teamType, characterType))
					{
						teamCharacterLoadRequests.Add(new TeamCharacterResourceLoadRequest(teamType, characterType));
					}
				}
				else
				{
					Debug.LogWarning("Missing Resource For Load Request: " + teamType + " : " + characterType);
				}
			}
		}

		public IEnumerator LoadCharacterRequests(Action onProgess = null)
		{
			MatchSetupPrefabManager prefabManager = MatchSetupPrefabManager.Instance;
			string contentPath = charactersContentPath;

			for (int i = 0; i < teamCharacterLoadRequests.Count; ++i)
			{
				TeamCharacterResourceLoadRequest loadRequest = teamCharacterLoadRequests[i];

				MatchCharacterTeamResourceItem resourceTeamItem = teamCharacterResources.Find(x => x.teamType == loadRequest.teamType);
				MatchCharacterResourceItem resourceCharacterItem = resourceTeamItem.characters.Find(x => x.characterType == loadRequest.characterType);

				if (resourceTeamItem == null || resourceCharacterItem == null)
				{
					Debug.LogError("Missing Dialogue Character Resource for " + loadRequest.teamType + " : " + loadRequest.characterType);
				}
				else
				{
					// For example, a content path of "{0}/{1}" with pathName "TeamA" and assetName
					// "Striker" gives "TeamA/Striker".
					string contentPathName = string.Format(contentPath, resourceTeamItem.pathName, resourceCharacterItem.assetName);
					ResourceRequest resourceRequest = Resources.LoadAsync<GameObject>(contentPathName);

					// Yields one frame at a time until the async load finishes, so this method
					// must be driven as a coroutine.
					while (!resourceRequest.isDone)
					{
						yield return 0;
					}

					GameObject characterObject = resourceRequest.asset as GameObject;
					MatchSetupPrefabManager.TeamCharacterPrefab prefabItem = new MatchSetupPrefabManager.TeamCharacterPrefab(resourceTeamItem.teamType, resourceCharacterItem.characterType, characterObject);
					loadedPrefabResources.Add(prefabItem);
					// Recorded in both lists so UnloadAllResources can later find and remove this
					// exact object.
					prefabManager.teamCharacterPrefabs.Add(prefabItem);

					// onProgess fires once per loaded pair and not for pairs skipped with an
					// error.
					if (onProgess != null)
					{
						onProgess.Invoke();
					}
				}
			}

			// The queue is cleared only after the whole loop, so CharactersLoadCount keeps its
			// starting value while loading runs.
			teamCharacterLoadRequests.Clear();
		}

		public void UnloadAllResources()
		{
			// If the prefab manager is not available, its list is left alone and
			// loadedPrefabResources is not cleared either.
			if (MatchSetupPrefabManager.IsAvailable)
			{
				MatchSetupPrefabManager prefabManager = MatchSetupPrefabManager.Instance;

				if (loadedPrefabResources != null)
				{
					for (int i = 0; i < loadedPrefabResources.Count; ++i)
					{
						object resourceLoaded = loadedPrefabResources[i];
						// Only TeamCharacterPrefab entries are removed from the prefab manager;
						// the list is then cleared whatever it held.
						if (resourceLoaded is MatchSetupPrefabManager.TeamCharacterPrefab)
						{
							MatchSetupPrefabManager.TeamCharacterPrefab prefabItem = resourceLoaded as MatchSetupPrefabManager.TeamCharacterPrefab;
							prefabManager.teamCharacterPrefabs.Remove(prefabItem);
						}
					}

					loadedPrefabResources.Clear();
				}
			}

			// This runs even when nothing was removed; it releases assets that are no longer
			// referenced, such as the prefabs just dropped.
			Resources.UnloadUnusedAssets();
		}

		public int CharactersLoadCount
		{
			get { return teamCharacterLoadRequests.Count; }
		}

		private void OnDestroy()
		{
			UnloadAllResources();
		}
	}
}
