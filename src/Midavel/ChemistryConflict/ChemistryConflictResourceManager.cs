using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.ChemistryConflict {
	/// <summary>
	/// A Monobehaviour that stores content paths that resolve to content asset prefabs resources bundled in app.
	/// </summary>
	public class ChemistryConflictResourceManager : MonoBehaviour {

		[Serializable]
		public class ChemistryConflictEnvironmentResourceItem {
			public ChemistryConflictEnvironmentType environmentType;
			public string pathName;
		}

		[Serializable]
		public class ChemistryConflictDialogueSpeakerResourceItem {
			public ChemistryConflictSpeakerType speakerType;
			public string pathName;
			public List<ChemistryConflictDialogueSpeakerExpressionResourceItem> expressions;
		}

		[Serializable]
		public class ChemistryConflictDialogueSpeakerExpressionResourceItem {
			public DialogueExpressionType expressionType;
			public string assetName;
		}

		/// <summary>
		/// A queued speaker and expression pair waiting for LoadSpeakerRequests.
		/// </summary>
		private class SpeakerResourceLoadRequest {
			public ChemistryConflictSpeakerType speakerType;
			public DialogueExpressionType expressionType;

			public SpeakerResourceLoadRequest(ChemistryConflictSpeakerType speakerType, DialogueExpressionType expressionType) {
				this.speakerType = speakerType;
				this.expressionType = expressionType;
			}
		}

		private class EnvironmentResourceLoadRequest {
			public ChemistryConflictEnvironmentType environmentType;

			public EnvironmentResourceLoadRequest(ChemistryConflictEnvironmentType environmentType) {
				this.environmentType = environmentType;
			}
		}

		static ChemistryConflictResourceManager instance;
		/// <summary>
		/// This keeps a record of loaded assets, and unloads them after use
		/// </summary>
		List<object> loadedPrefabResources = new List<object>();
		/// <summary>
		/// Queues filled by the Add methods and drained by the Load coroutines; the Count
		/// properties report their current size.
		/// </summary>
		List<SpeakerResourceLoadRequest> characterLoadRequests = new List<SpeakerResourceLoadRequest>();
		List<EnvironmentResourceLoadRequest> environmentLoadRequests = new List<EnvironmentResourceLoadRequest>();

		/// <summary>
		/// Format string taking the speaker pathName as {0} and the expression assetName as {1},
		/// resolved through Resources.LoadAsync.
		/// </summary>
		public string charactersContentPath;
		public List<ChemistryConflictDialogueSpeakerResourceItem> characterResources;

		/// <summary>
		/// Format string taking the environment pathName as {0}.
		/// </summary>
		public string environmentsContentPath;
		public List<ChemistryConflictEnvironmentResourceItem> environmentResources;

		public static ChemistryConflictResourceManager Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<ChemistryConflictResourceManager>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Adds the speaker load request.
		/// </summary>
		///
		/// <param name="speakerType">Speaker type.</param>
		/// <param name="expressionTypes">Expression types.</param>
		public void AddSpeakerLoadRequest(ChemistryConflictSpeakerType speakerType, params DialogueExpressionType[] expressionTypes) {
			for (int i = 0; i < expressionTypes.Length; i++) {
				var expressionType = expressionTypes[i];
				// make sure that the resources exist
				var hasSpeakerExpression = characterResources.Any(
					(x) => x.speakerType == speakerType && x.expressions.Any((y) => y.expressionType == expressionType)
				);
				// Pairs not listed in characterResources are logged and dropped, so they are never
				// queued.
				if (hasSpeakerExpression) {
					var prefabManager = ChemistryConflictPrefabManager.Instance;
					var hasSpeakerPrefab = prefabManager.HasDialogueSpeakerPrefab(speakerType, expressionType);
					// check if the asset already loaded ?
					if (!hasSpeakerPrefab) {
						characterLoadRequests.Add(new SpeakerResourceLoadRequest(speakerType, expressionType));
					}
				} else {
					Debug.LogWarning("Missing Resource For Load Request: " + speakerType + " : " + expressionType);
				}
			}
		}

		/// <summary>
		/// Adds the environment load request.
		/// </summary>
		///
		/// <param name="environmentTypes">Environment types.</param>
		public void AddEnvironmentLoadRequest(params ChemistryConflictEnvironmentType[] environmentTypes) {
			for (int i = 0; i < environmentTypes.Length; i++) {
				var environmentType = environmentTypes[i];
				// make sure that the resources exist
				var hasEnvironmentType = environmentResources.Any((x) => x.environmentType == environmentType);
				if (hasEnvironmentType) {
					var prefabManager = ChemistryConflictPrefabManager.Instance;
					var hasEnvironmentPrefab = prefabManager.HasDialogueEnvironmentPrefab(environmentType);
					// check if the asset already loaded ?
					if (!hasEnvironmentPrefab) {
						environmentLoadRequests.Add(new EnvironmentResourceLoadRequest(environmentType));
					}
				} else {
					Debug.LogWarning("Missing Resource For Load Request: " + environmentType);
				}
			}
		}

		/// <summary>
		/// Loads the speaker requests.
		/// </summary>
		///
		/// <param name="onProgess">On progess.</param>
		public IEnumerator LoadSpeakerRequests(Action onProgess = null) {
			var prefabManager = ChemistryConflictPrefabManager.Instance;
			var contentPath = charactersContentPath;
			for (int i = 0; i < characterLoadRequests.Count; i++) {
				var loadRequest = characterLoadRequests[i];
				var resourceCharacterItem = characterResources.Find((x) => x.speakerType == loadRequest.speakerType);
				var resourceExpressionItem = resourceCharacterItem.expressions.Find((x) => x.expressionType == loadRequest.expressionType);

				if (resourceCharacterItem == null || resourceExpressionItem == null) {
					Debug.LogError("Missing Dialogue Speaker Resource for " + loadRequest.speakerType + " : " + loadRequest.expressionType);
					continue;
				}

				// load prefab as an async resource
				var contentPathName = string.Format(contentPath, resourceCharacterItem.pathName, resourceExpressionItem.assetName);
				var resourceRequest = Resources.LoadAsync<DialogueCharacter>(contentPathName);
				// Polls once per frame until the asynchronous load finishes.
				while (resourceRequest.isDone == false) {
					yield return 0;
				}

				// store prefab resource in manager after loaded
				var dialogueCharacter = resourceRequest.asset as DialogueCharacter;
				var prefabItem = new ChemistryConflictPrefabManager.ChemistryConflictDialogueCharacterPrefab(resourceCharacterItem.speakerType, resourceExpressionItem.expressionType, dialogueCharacter);
				// Recorded so UnloadAllResources can remove exactly the entries added here from
				// the prefab manager.
				loadedPrefabResources.Add(prefabItem);
				prefabManager.DialogueCharacterPrefabs.Add(prefabItem);

				if (onProgess != null) {
					onProgess();
				}
			}
			// The queue is cleared only after every request is processed; requests added mid-load
			// inside the loop range are processed too.
			characterLoadRequests.Clear();
		}

		/// <summary>
		/// Determines whether this instance has a load request for the specified speakerType.
		/// </summary>
		///
		/// <returns><c>true</c> if this instance has a load request for the specified speakerType;
		/// otherwise, <c>false</c>.</returns>
		///
		/// <param name="speakerType">Speaker type.</param>
		public bool HasSpeakerRequest(ChemistryConflictSpeakerType speakerType) {
			for (int x = 0; x < characterLoadRequests.Count; x++) {
				if (characterLoadRequests[x].speakerType == speakerType) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Loads the environment requests.
		/// </summary>
		///
		/// <param name="onProgess">On progess.</param>
		public IEnumerator LoadEnvironmentRequests(Action onProgess = null) {
			var prefabManager = ChemistryConflictPrefabManager.Instance;
			var contentPath = environmentsContentPath;
			for (int i = 0; i < environmentLoadRequests.Count; i++) {
				var loadRequest = environmentLoadRequests[i];
				var environmentResourceItem = environmentResources.Find((x) => x.environmentType == loadRequest.environmentType);

				if (environmentResourceItem == null) {
					Debug.LogError("Missing Environment Resource for " + loadRequest.environmentType);
					continue;
				}

				// load prefab as an async resource
				var contentPathName = string.Format(contentPath, environmentResourceItem.pathName);
				var resourceRequest = Resources.LoadAsync<GameObject>(contentPathName);
				while (resourceRequest.isDone == false) {
					yield return 0;
				}

				// store prefab resource in manager after loaded
				var environmentObject = resourceRequest.asset as GameObject;
				// Registered under the requested type, so a later GetEnvironmentBackgroundPrefab
				// call finds it.
				var prefabItem = new ChemistryConflictPrefabManager.ChemistryConflictEnvironmentBackgroundPrefab(loadRequest.environmentType, environmentObject);
				loadedPrefabResources.Add(prefabItem);
				prefabManager.EnvironmentBackgroundPrefabs.Add(prefabItem);

				if (onProgess != null) {
					onProgess();
				}
			}
			environmentLoadRequests.Clear();
		}

		/// <summary>
		/// Unloads all loaded resources.
		/// </summary>
		public void UnloadAllResources() {
			// remove the prefab asset resources from prefab managers
			if (ChemistryConflictPrefabManager.IsAvailable) {
				var prefabManager = ChemistryConflictPrefabManager.Instance;
				if (loadedPrefabResources != null) {
					for (int x = 0; x < loadedPrefabResources.Count; x++) {
						var loadedResource = loadedPrefabResources[x];
						if (loadedResource is ChemistryConflictPrefabManager.ChemistryConflictDialogueCharacterPrefab) {
							prefabManager.DialogueCharacterPrefabs.Remove(loadedResource as ChemistryConflictPrefabManager.ChemistryConflictDialogueCharacterPrefab);
						} else if (loadedResource is ChemistryConflictPrefabManager.ChemistryConflictEnvironmentBackgroundPrefab) {
							prefabManager.EnvironmentBackgroundPrefabs.Remove(loadedResource as ChemistryConflictPrefabManager.ChemistryConflictEnvironmentBackgroundPrefab);
						}
					}
					loadedPrefabResources.Clear();
				}
			}
			// force unload assets in memory
			Resources.UnloadUnusedAssets();
		}

		public int CharactersLoadCount {
			get {
				return characterLoadRequests.Count;
			}
		}

		public int EnvironmentLoadCount {
			get {
				return environmentLoadRequests.Count;
			}
		}

		/// <summary>
		/// Removes runtime entries so a surviving prefab manager does not keep references to
		/// unloaded assets.
		/// </summary>
		void OnDestroy() {
			// remove the prefab asset resources from memory on destroy
			UnloadAllResources();
		}
	}
}
