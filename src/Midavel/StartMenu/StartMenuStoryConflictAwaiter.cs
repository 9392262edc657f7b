using UnityEngine;

namespace Midavel.StartMenu
{
	// SECTION: Loader helpers

	/// <summary>
	/// For waiting for the ChemistryConflictScene to load.
	/// </summary>
	public sealed class StartMenuStoryConflictAwaiter : SceneLoadAwaiter
	{
		// SECTION: SceneLoadAwaiter methods

		public bool isLoaded = false;
		public bool isStoryConflict = false;
		public bool showLoadingMessage = false;

		public override void OnSceneLoadComplete()
		{
			// Has loaded
			if (isStoryConflict)
			{
				// Prep game state by going directly to conflict
				PlayerData data = GameData.CurrentPlayer;
				PlayerStoryGameData storyData = data.storyGame;
				storyData.directStoryConflict = true;

				SceneLoader loader = SceneLoader.Instance;
				loader.GoToChemistryConflict(showLoadingMessage);
			}
		}

		/// <summary>
		/// Loading is reported only through the public isLoaded flag, which something else must
		/// set.
		/// </summary>
		public override bool IsLoaded { get { return isLoaded; } }

		// !SECTION
	}

	// !SECTION
}
