/*
 * Runs the match setup scene. It starts menu music, waits for application data and then for scene
 * initialization, and opens the first menu: story player select for story games, vs team select
 * otherwise. Each Show method destroys the current menu object, instantiates its prefab under
 * canvasTransform, calls Startup on that prefab's menu component and records it as
 * currentScreenObject, so one menu is meant to be live at a time. SetEnvironment swaps the
 * background object, taking prefabs from MatchSetupPrefabManager.
 */
using Midavel.Match;
using UnityEngine;

namespace Midavel.MatchSetup
{
	public class MatchSetupManager : MonoBehaviour
	{
		/*
		 * Dependencies
		 */
		public GameObject StoryPlayerSelectPrefab;
		public GameObject StoryTeamSetupPrefab;
		public GameObject StoryTournamentTowerPrefab;
		public GameObject VsPlayerSelectPrefab;
		public GameObject VsStadiumSelectPrefab;
		public GameObject VsTeamSelectPrefab;

		public Transform canvasTransform;
		public TutorialCharacterController tutorialCharacterController;

		/*
		 * State
		 */
		public GameObject currentScreenObject;
		public GameObject environmentObject;

		/*
		 * Internal State Vars
		 */
		private MatchSetupEnvironmentType environmentType;

		/*
		 * Singleton
		 */
		private static MatchSetupManager instance;
		public static MatchSetupManager Instance
		{
			get
			{
				// Looked up with FindObjectOfType on first use, and again after the cached object
				// is destroyed, since Unity's null check treats destroyed objects as null.
				if (instance == null)
				{
					instance = FindObjectOfType<MatchSetupManager>();
				}
				return instance;
			}
		}

		/*
		 * MonoBehaviour Overrides
		 */
		private void Start()
		{
			MusicManager.Instance.PlayTrack(MusicName.MENU, GameVolumeConstants.menuMusic);

			ApplicationController appController = ApplicationController.Instance;
			// If the data is already loaded, OnReady runs immediately; otherwise it waits for the
			// onDataLoaded event.
			if (appController.isDataLoaded)
			{
				OnReady();
			}
			else
			{
				appController.onDataLoaded += (object sender, System.EventArgs e) => { OnReady(); };
			}
		}

		private void OnEnable()
		{
			// Tracking is skipped when the SDK manager is not available.
			if (ApplicationSdkManager.IsAvailable)
			{
				ApplicationSdkManager.SendPageTracking("Match Setup");
			}
		}

		/*
		 * Methods
		 */
		private void OnReady()
		{
			// Menus are created only from OnSceneInitialized, which is handed to
			// SceneLoadInitiator here.
			SceneLoadInitiator.Instance.Subscribe(OnSceneInitialized);
		}

		private void OnSceneInitialized()
		{
			/*
			 * Setup first screen
			 */
			PlayerData currentPlayer = GameData.CurrentPlayer;
			if (currentPlayer.IsStoryGame)
			{
				ShowStoryPlayerSelect();
			}
			else
			{
				ShowVsTeamSelect();
			}
		}

		/*
		 * Story Game
		 */
		public void ShowStoryPlayerSelect()
		{
			HideCurrentMenu();

			// Passing false keeps the prefab's local layout under the canvas instead of preserving
			// its world position.
			GameObject newObject = GameObject.Instantiate(StoryPlayerSelectPrefab, canvasTransform, false);
			UIStoryPlayerSelectMenu menu = newObject.GetComponent<UIStoryPlayerSelectMenu>();
			// Startup runs right after instantiation, while the previous menu still exists until
			// its deferred destruction at the end of the frame.
			menu.Startup();

			currentScreenObject = newObject;
		}

		public void ShowStoryTeamSetup()
		{
			HideCurrentMenu();

			GameObject newObject = GameObject.Instantiate(StoryTeamSetupPrefab, canvasTransform, false);
			UIStorySetupTeamMenu menu = newObject.GetComponent<UIStorySetupTeamMenu>();
			menu.Startup();

			currentScreenObject = newObject;
		}

		public void ShowStoryTournamentTower()
		{
			HideCurrentMenu();

			GameObject newObject = GameObject.Instantiate(StoryTournamentTowerPrefab, canvasTransform, false);
			UITournamentTowerMenu menu = newObject.GetComponent<UITournamentTowerMenu>();
			menu.Startup(); 

			currentScreenObject = newObject;
		}

		/*
		 * Vs Game
		 */
		public void ShowVsStadiumSelect()
		{
			HideCurrentMenu();

			GameObject newObject = GameObject.Instantiate(VsStadiumSelectPrefab, canvasTransform, false);
			UIVsStadiumSelectMenu menu = newObject.GetComponent<UIVsStadiumSelectMenu>();
			menu.Startup();

			currentScreenObject = newObject;
		}

		public void ShowVsTeamSelect()
		{
			HideCurrentMenu();

			GameObject newObject = GameObject.Instantiate(VsTeamSelectPrefab, canvasTransform, false);
			UIVsTeamSelectMenu menu = newObject.GetComponent<UIVsTeamSelectMenu>();
			menu.Startup();

			currentScreenObject = newObject;
		}

		/*
		 * Character Methods
		 */
		public void SetEnvironment(MatchSetupEnvironmentType environmentType)
		{
			// The same type returns early, so the existing background is not rebuilt.
			if (this.environmentType == environmentType)
			{
				return;
			}

			this.environmentType = environmentType;

			if (environmentObject != null)
			{
				Destroy(environmentObject);
			}

			MatchSetupPrefabManager matchManager = MatchSetupPrefabManager.Instance;
			GameObject prefabObject = matchManager.GetEnvironmentPrefab(environmentType);
			// A null parent places the background at the scene root, outside the canvas.
			environmentObject = GameObject.Instantiate(prefabObject, null, false);

		}

		/*
		 * Helpers
		 */
		public void HideCurrentMenu()
		{
			if (currentScreenObject == null)
			{
				return;
			}

			// Destroy is deferred to the end of the frame; currentScreenObject is not cleared, but
			// it compares equal to null afterwards.
			Destroy(currentScreenObject);
		}
	}
}
