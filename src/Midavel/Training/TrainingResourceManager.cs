/*
 * Loads dialogue character prefabs from Resources on demand and registers them with
 * TrainingPrefabManager. Callers first queue character and expression pairs with
 * AddCharacterLoadRequest, then run LoadSpeakerRequests as a coroutine. The coroutine loads each
 * queued asset asynchronously, appends an entry for it to the prefab manager's
 * DialogueCharacterPrefabs, and empties the queue when finished. Every entry added is also
 * recorded, so UnloadAllResources, which runs on destroy, can remove exactly those entries and
 * then release unused assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mode;
using System.Linq;

namespace Midavel.Training
{
	public class TrainingResourceManager : MonoBehaviour
	{
		private static TrainingResourceManager instance;

		[System.Serializable]
		public class TrainingDialogueCharacterResourceItem
		{
			public PlayerCharacterType characterType;
			public string pathName;
			public List<TrainingDialogueCharacterExpressionResourceItem> expressions;
		}

		[System.Serializable]
		public class TrainingDialogueCharacterExpressionResourceItem
		{
			public DialogueExpressionType expressionType;
			public string assetName;
		}

		private class CharacterResourceLoadRequest
		{
			public PlayerCharacterType characterType;
			public DialogueExpressionType expressionType;

			public CharacterResourceLoadRequest (PlayerCharacterType characterType, DialogueExpressionType expressionType)
			{
				this.characterType = characterType;
				this.expressionType = expressionType;
			}
		}

		public string charactersContentPath;
		public List<TrainingDialogueCharacterResourceItem> characterResources;

		/// <summary>
		/// Typed as object, but unloading only acts on TrainingDialogueCharacterPrefab entries,
		/// which is all LoadSpeakerRequests adds.
		/// </summary>
		private List<object> loadedPrefabResources = new List<object> ();
		private List<CharacterResourceLoadRequest> characterLoadRequests = new List<CharacterResourceLoadRequest> ();

		public static TrainingResourceManager Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<TrainingResourceManager> ();
				}
				return instance;
			}
		}

		public static bool IsAvailable {
			get {
				return Instance != null;
			}
		}

		/// <summary>
		/// For each expression, a pair with no matching configured resource is skipped with a
		/// warning. A pair the prefab manager already has, whether from the inspector or an earlier
		/// load, is skipped without a warning. Any other pair is queued.
		/// </summary>
		public void AddCharacterLoadRequest (PlayerCharacterType characterType, params DialogueExpressionType[] expressionTypes)
		{
			for (int i = 0; i < expressionTypes.Length; i++) {
				DialogueExpressionType expressionType = expressionTypes [i];
				bool hasCharacterResource = characterResources.Any (
					                            x => x.characterType == characterType && x.expressions.Any (y => y.expressionType == expressionType));
				if (hasCharacterResource) {
					TrainingPrefabManager prefabManager = TrainingPrefabManager.Instance;
					if (!prefabManager.HasDialogueCharacterPrefab (characterType, expressionType)) {
						characterLoadRequests.Add (new CharacterResourceLoadRequest (characterType, expressionType));
					}
				} else {
					Debug.LogWarning ("Missing Resource For Load Request: " + characterType + " : " + expressionType);
					continue;
				}
			}
		}

		/// <summary>
		/// Loads each queued request one at a time, waiting on every load before starting the next.
		/// onProgess fires after each registered entry but not for requests skipped with an error,
		/// so callers counting against CharactersLoadCount may see fewer calls.
		/// </summary>
		public IEnumerator LoadSpeakerRequests (System.Action onProgess = null)
		{
			TrainingPrefabManager prefabManager = TrainingPrefabManager.Instance;
			string contentPath = charactersContentPath;
			for (int i = 0; i < characterLoadRequests.Count; i++) {
				CharacterResourceLoadRequest loadRequest = characterLoadRequests [i];

				TrainingDialogueCharacterResourceItem resourceCharacterItem = characterResources.Find (x => x.characterType == loadRequest.characterType);
				TrainingDialogueCharacterExpressionResourceItem resourceExpressionItem =
					resourceCharacterItem.expressions.Find (x => x.expressionType == loadRequest.expressionType);

				if (resourceCharacterItem == null ||
				    resourceExpressionItem == null) {
					Debug.LogError ("Missing Dialogue Character Resource for " + loadRequest.characterType + " : " + loadRequest.expressionType);
					continue;
				}

				// charactersContentPath is a format string: {0} receives the character's pathName
				// and {1} the expression's assetName.
				string contentPathName = string.Format (contentPath, resourceCharacterItem.pathName, resourceExpressionItem.assetName);
				ResourceRequest resourceRequest = Resources.LoadAsync<DialogueCharacter> (contentPathName);
				while (!resourceRequest.isDone) {
					// Yields for one frame between checks until the asynchronous load reports
					// done.
					yield return 0;
				}

				// The cast yields null if no DialogueCharacter asset was found at the path, and
				// the entry is registered regardless.
				DialogueCharacter dialogueCharacter = resourceRequest.asset as DialogueCharacter;
				var prefabItem = new TrainingPrefabManager.TrainingDialogueCharacterPrefab (
					                 resourceCharacterItem.characterType, resourceExpressionItem.expressionType, dialogueCharacter);

				loadedPrefabResources.Add (prefabItem);
				// From this point on, GetDialogueCharacterPrefab and HasDialogueCharacterPrefab on
				// the prefab manager see this entry.
				prefabManager.DialogueCharacterPrefabs.Add (prefabItem);

				if (onProgess != null) {
					onProgess.Invoke ();
				}
			}
			// The queue is cleared only after the loop runs to its end.
			characterLoadRequests.Clear ();
		}

		public void UnloadAllResources ()
		{
			// If the prefab manager is already gone, for example destroyed earlier during
			// teardown, the entry removal is skipped, but unused assets are still released below.
			if (TrainingPrefabManager.IsAvailable) {
				TrainingPrefabManager prefabManager = TrainingPrefabManager.Instance;
				if (loadedPrefabResources != null) {
					for (int i = 0; i < loadedPrefabResources.Count; i++) {
						object resource = loadedPrefabResources [i];
						if (resource is TrainingPrefabManager.TrainingDialogueCharacterPrefab) {
							prefabManager.DialogueCharacterPrefabs.Remove (resource as TrainingPrefabManager.TrainingDialogueCharacterPrefab);
						}
					}
					loadedPrefabResources.Clear ();
				}
			}

			// Releases assets no longer referenced, which includes the prefabs whose entries were
			// just removed.
			Resources.UnloadUnusedAssets ();
		}

		void OnDestroy ()
		{
			UnloadAllResources ();
		}

		public int CharactersLoadCount {
			get {
				return characterLoadRequests.Count;
			}
		}
	}
}
