using UnityEngine;

namespace Midavel.ChemistryConflict {

	/// <summary>
	/// Special Sceneloadawaiter for ChemistryConflict
	/// contains an event listener that runs after the load completes.
	/// </summary>
	public sealed class ChemistryConflictStoryAwaiter : SceneLoadAwaiter {
		public bool isLoaded;
		public event System.Action SceneLoadCompleted;

		/// <summary>
		/// Scene loading waits until isLoaded is set to true from outside this class.
		/// </summary>
		public override bool IsLoaded {
			get {
				return isLoaded;
			}
		}

		/// <summary>
		/// Raises SceneLoadCompleted when subscribers exist; without any it does nothing.
		/// </summary>
		public override void OnSceneLoadComplete() {
			if (SceneLoadCompleted != null) {
				SceneLoadCompleted();
			}
		}
	}
}
