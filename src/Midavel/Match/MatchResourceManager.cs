/*
 * Loads character prefabs from Resources on demand and registers them with MatchPrefabManager.
 * Callers first queue pairs with AddCharacterLoadRequest, which keeps only pairs that have a
 * resource entry and that the prefab manager lacks. They then run LoadCharacterRequests as a
 * coroutine, which loads each queued asset asynchronously, adds it to the prefab manager and
 * records it. UnloadAllResources, also run from OnDestroy, removes exactly those recorded entries
 * and asks Unity to free unused assets.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
	public class MatchResourceManager : MonoBehaviour
	{
		private static MatchResourceManager instance;
		public static MatchResourceManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<MatchResourceManager>();
				}
				return instance;
			}
		}

		[System.Serializable]
		public class MatchCharacterTeamResourceItem
		{
			public MatchTeamType teamType;
			public List<MatchCharacterResourceItem> characters;
			public string pathName;
		}

		[System.Serializable]
		public class MatchCharacterResourceItem
		{
			public string assetName;
			public MatchCharacterType characterType;
		}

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

		/// <summary>
		/// A composite format string: {0} receives the team's pathName and {1} the character's
		/// assetName. For instance, "Chars/{0}/{1}" with "Red" and "Keeper" gives
		/// "Chars/Red/Keeper".
		/// </summary>
		public string charactersContentPath;
		public List<MatchCharacterTeamResourceItem> teamCharacterResources;

		/// <summary>
		/// Tracks only what this manager added to the prefab manager, so unloading leaves
		/// inspector-assigned entries alone.
		/// </summary>
		private List<object> loadedPrefabResources = new List<object>();

		private List<TeamCharacterResourceLoadRequest> teamCharacterLoadRequests = new List<TeamCharacterResourceLoadRequest>();

		/// <summary>
		/// Each character type is checked on its own, so a call can queue some types and warn about
		/// others.
		/// </summary>
		public void AddCharacterLoadRequest(MatchTeamType teamType, params MatchCharacterType[] characterTypes)
		{
			for(int i = 0; i < characterTypes.Length; i++)
			{
				MatchCharacterType characterType = characterTypes[i];
				// A pair is accepted only if its team entry lists that character type.
				bool isInResources = teamCharacterResources.Any(x => x.teamType == teamType && x.characters.Any(y => y.characterType == characterType));  //Check if there is a Resource Available
				if (isInResources)
				{
					MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
					// Pairs the prefab manager already holds need no load.
					if (!prefabManager.HasCharacterPrefab(teamType, characterType))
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

		public IEnumerator LoadCharacterRequests(System.Action onProgess = null)
		{
			MatchPrefabManager prefabManager = MatchPrefabManager.Instance;

			//Load
			string contentPath = this.charactersContentPath;
			// Requests are handled one after another. Each waits for its own asynchronous load
			// before the next one starts.
			for(int i = 0; i < teamCharacterLoadRequests.Count; i++)
			{
				TeamCharacterResourceLoadRequest loadRequest = teamCharacterLoadRequests[i];

				//Find Resource Item
				MatchCharacterTeamResourceItem resourceTeamItem = teamCharacterResources.Find(x => x.teamType == loadRequest.teamType);
				MatchCharacterResourceItem resourceCharacterItem = resourceTeamItem.characters.Find(x => x.characterType == loadRequest.characterType);
				// A skipped request does not call onProgess, so progress ticks count only
				// characters that were loaded.
				if (resourceTeamItem == null || resourceCharacterItem == null)
				{
					Debug.LogError("Missing Dialogue Character Resource for " + loadRequest.teamType + " : " + loadRequest.characterType);
					continue;
				}

				//Format Name
				string contentPathName = string.Format(contentPath, resourceTeamItem.pathName, resourceCharacterItem.assetName);

				//Load Asset
				ResourceRequest resourceRequest = Resources.LoadAsync<GameObject>(contentPathName);
				// Yields one frame at a time until Unity finishes the load.
				while (!resourceRequest.isDone)
				{
					yield return 0;
				}
				// The as cast gives null if the loaded asset is not a GameObject.
				GameObject characterObject = resourceRequest.asset as GameObject;

				//Create Prefab
				MatchPrefabManager.MatchCharacterTeamPrefab prefabItem = new MatchPrefabManager.MatchCharacterTeamPrefab(resourceTeamItem.teamType, resourceCharacterItem.characterType, characterObject);
				// Recording the same entry object in both lists lets UnloadAllResources remove it
				// from the prefab manager by reference.
				loadedPrefabResources.Add(prefabItem);
				prefabManager.CharacterTeamPrefabs.Add(prefabItem);

				onProgess?.Invoke();
			}

			// Cleared only after the loop, so CharactersLoadCount keeps the full request count
			// while loading is in progress.
			teamCharacterLoadRequests.Clear();    //Clear Requests
		}

		/// <summary>
		/// Skips the prefab manager work when no prefab manager instance is cached. In that case
		/// loadedPrefabResources is not cleared either.
		/// </summary>
		public void UnloadAllResources()
		{
			if (MatchPrefabManager.IsAvailable)
			{
				MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
				
				if (loadedPrefabResources != null)
				{
					for (int i = 0; i < loadedPrefabResources.Count; i++)
					{
						object res = loadedPrefabResources[i];

						if (res is MatchPrefabManager.MatchCharacterTeamPrefab)
						{
							prefabManager.CharacterTeamPrefabs.Remove(res as MatchPrefabManager.MatchCharacterTeamPrefab);
						}
					}
					loadedPrefabResources.Clear();
				}
			}

			// Runs in every case and releases assets that nothing references any more, including
			// the prefabs just removed.
			Resources.UnloadUnusedAssets();
		}

		public int CharactersLoadCount => teamCharacterLoadRequests.Count;

		private void OnDestroy()
		{
			UnloadAllResources();
		}
	}
}
