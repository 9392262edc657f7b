/*
 * Drives the start menu scene. On Start it plays menu music, then waits for the application
 * controller's data: it runs OnReady at once if the data is already loaded, otherwise it
 * subscribes to onDataLoaded. OnReady reads the content test mode and subscribes to scene
 * initialization, and once the scene initializes the main menu prefab is instantiated under
 * containerTransform if no menu exists yet. currentMenuObject holds the shown menu, and each Show
 * method destroys it before instantiating a replacement. SetEnvironment separately swaps the
 * background prefab under environmentContainer, taking the prefab from StartMenuPrefabManager.
 */
using Mode;
using System;
using UnityEngine;

namespace Midavel.StartMenu
{
	public class StartMenuManager : MonoBehaviour
	{
		[NonSerialized]
		[EnumFlags]
		public ContentTestMode contentTestMode;

		[Flags]
		public enum ContentTestMode
		{
			FORCE_STORY_CONFLICTS = 1 << 0,
		}

		public GameObject StartMenuPrefab;
		public GameObject StoryOptionsMenuPrefab;
		public GameObject currentMenuObject = null;
		public Transform containerTransform;

		// Background environment properties
		public Transform environmentContainer;
		public StartMenuEnvironmentType currentEnvironmentType;
		public GameObject currentEnvironment = null;

		// SECTION: Singleton

		private static StartMenuManager instance;

		public static StartMenuManager Instance
		{
			get
			{
				// Create singleton instance if necessary
				if (instance == null)
				{
					// Cached on first access by a scene search; the result stays null while no
					// StartMenuManager exists in the loaded scenes, so the search repeats on later
					// accesses.
					instance = FindObjectOfType<StartMenuManager>();
				}

				return instance;
			}
		}

		// !SECTION
		void Start()
		{
			MusicManager musicManager = MusicManager.Instance;
			musicManager.PlayTrack(MusicName.MENU, GameVolumeConstants.menuMusic);

			ApplicationController appController = ApplicationController.Instance;
			// Data can already be loaded before Start runs, in which case OnReady is called
			// directly instead of waiting for onDataLoaded.
			if (appController.isDataLoaded)
			{
				OnReady();
			}
			else
			{
				appController.onDataLoaded += (sender, e) =>
				{
					OnReady();
				};
			}
		}

		private void OnEnable()
		{
			if (ApplicationSdkManager.IsAvailable)
			{
				ApplicationSdkManager.SendPageTracking("Main Menu");
			}
		}

		public void SetEnvironment(StartMenuEnvironmentType environmentType)
		{
			// Passing the current type does nothing, so the existing environment is not rebuilt.
			// Any type other than DEFAULT or SCHOOL_FRONT destroys the old environment and creates
			// none.
			if (environmentType != currentEnvironmentType)
			{
				currentEnvironmentType = environmentType;

				// Destroy current environment, if any
				if (currentEnvironment != null)
				{
					Destroy(currentEnvironment);
				}

				StartMenuPrefabManager prefabManager = StartMenuPrefabManager.Instance;
				GameObject prefab;
				switch (environmentType)
				{
					case StartMenuEnvironmentType.DEFAULT:
						prefab = prefabManager.DefaultEnvironmentPrefab;
						break;
					case StartMenuEnvironmentType.SCHOOL_FRONT:
						prefab = prefabManager.SchoolFrontEnvironmentPrefab;
						break;
					default:
						prefab = null;
						break;
				}

				// If has environment, then create environment
				if (prefab != null)
				{
					currentEnvironment = Instantiate(prefab, environmentContainer, false);
				}
			}
		}

		private void OnReady()
		{
			contentTestMode = ApplicationController.ConfigurationData.startMenuTestMode;

			// Subscribe to scene initialization
			SceneLoadInitiator.Instance.Subscribe(OnSceneInitialized);
		}

		private void OnSceneInitialized()
		{
			// The main menu is shown only if no menu was opened before scene initialization
			// completed.
			if (currentMenuObject == null)
			{
				ShowMainMenu();
			}
		}

		public void RemoveCurrentMenu()
		{
			if (currentMenuObject == null)
			{
				return;
			}

			// Destroy takes effect at the end of the frame; both Show methods overwrite
			// currentMenuObject immediately afterwards.
			Destroy(currentMenuObject);
		}

		public void ShowMainMenu()
		{
			RemoveCurrentMenu();
			currentMenuObject = Instantiate(StartMenuPrefab, containerTransform, false);
		}

		public void ShowStoryOptionsMenu()
		{
			RemoveCurrentMenu();
			currentMenuObject = Instantiate(StoryOptionsMenuPrefab, containerTransform, false);
		}
	}
}
