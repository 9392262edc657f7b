/*
 * Runs the startup load sequence and holds the persistent application and game data. Start applies
 * frame-rate settings, then LoadConfigData fetches config.json and strings.json together. Once
 * both have arrived, LoadStartupData fetches data.json, copies its content into GameData and loads
 * or creates the current player, and SetupPlayerPrefences then applies the audio mutes and the
 * story match. Failures of the config or content files are retried through LoadConfigData. The
 * outcome is reported through the onDataLoaded and onDataLoadError handlers and the isDataLoaded
 * and hasDataLoadFailed flags.
 */
using UnityEngine;
using System;


namespace Midavel
{
	public class ApplicationController : MonoBehaviour 
	{
	
		public EventHandler<EventArgs> onDataLoaded;
		public EventHandler<ApplicationErrorEventArgs> onDataLoadError;

		static ApplicationController instance;

		public ConfigurationData configurationData;
	
		public ApplicationData appData;
		public GameData gameData;

		public bool hasDataLoadFailed;
		public bool isDataLoaded;
		public int loadAttemptCount;
	
		public static ApplicationController Instance
		{
			get 
			{
				if(instance==null)
				{	
					instance = FindObjectOfType<ApplicationController>();
				}
				return instance;
			}
		}

		public static ConfigurationData ConfigurationData
		{
			get { return Instance.configurationData; }
		}

		public static bool IsAvailable
		{
			get
			{
				return instance != null;
			}
		}

	
		void Start()
		{	
			// The duplicate check runs in Start rather than Awake, so a second controller in a
			// loaded scene destroys itself here.
			if(instance!=this && instance!=null)
			{
				DestroyImmediate(gameObject);
				return;
			}
			
			if(configurationData == null) {
				configurationData = ScriptableObject.CreateInstance<ConfigurationData>();
				Debug.Log("Creating default configuration data");
			}
																						
			instance = this;

			// A configured rate of 0 or less becomes -1, Unity's value for the platform default
			// frame rate.
			Application.targetFrameRate = configurationData.targetFrameRate <= 0 ? -1: configurationData.targetFrameRate;
			QualitySettings.vSyncCount = configurationData.vsyncCount;
					
			DontDestroyOnLoad(gameObject);
		
			appData = ApplicationData.Instance;
			
			gameData = GameData.Instance;
			SecurePlayerPrefs.password = "SECURE_PREFS_PASSWORD";
			
			if(configurationData.forceClearAllPlayers) {
				GameDataUtil.ClearAllPlayers();
			}
			
			// Both delegates are declared before they are assigned so that each can capture the
			// other: the error handler retries with onLoadComplete, and the completion handler
			// passes onLoadError on.
			Action onLoadError = null;
			Action onLoadComplete = null;

			onLoadError = delegate () 
			{
				OnLoadStartupError(ApplicationErrorCode.APP_DATA_NOT_LOADED);
					
				// Counts 0, 1 and 2 lead to a retry, so at most four load attempts run, and each
				// retry reloads config and strings before content. After the fourth failure,
				// ATTEMPTS_FAILED is reported following APP_DATA_NOT_LOADED.
				if(loadAttemptCount<3) 
				{
					loadAttemptCount ++;
					LoadConfigData(onLoadComplete, onLoadError);
					
				}else{
					OnLoadStartupError(ApplicationErrorCode.ATTEMPTS_FAILED);
					Debug.Log("Can not load startup data");
				}
			};
			
			onLoadComplete = delegate () 
			{
				LoadStartupData(onLoadError);
			};
		
			LoadConfigData(onLoadComplete, onLoadError);
		}

		public void SetupPlayerPrefences()
		{
			// Needs the current player and an AudioManager instance to exist.
			GameData gameData = GameData.Instance;
			PlayerData currentPlayer = gameData.currentPlayer;
			
			//Apply Enable/Disable Audio
			AudioManager audioManager = AudioManager.Instance;
			
			audioManager.SetAudioLayerMuted(AudioLayerType.MUSIC, currentPlayer.IsMusicMuted);
			audioManager.SetAudioLayerMuted(AudioLayerType.SFX, currentPlayer.IsSfxMuted);

			gameData.ApplyMatch(GameModeType.STORY);
			
		}
		
		public void LoadStartupData(Action onError)
		{	
			Action<string> OnContentDataLoadError = delegate(string errorMsg)
			{
				if(onError!=null) onError();
			};
			
			// A missing player is reported as an error, which sets hasDataLoadFailed. A new player
			// is still created and saved and loading completes, so both flags end up true.
			Action<string> OnPlayerNotFound = delegate(string errorMsg)
			{
				Debug.Log("On Player Not Found");
				OnLoadStartupError(ApplicationErrorCode.PLAYER_NOT_FOUND);
				
				GameDataUtil.CreatePlayer();
				GameDataUtil.SetupNewPlayer();
				GameDataUtil.SavePlayer();
				
				SetupPlayerPrefences();
				OnDataLoadComplete();
			};
			
			Action<PlayerData> OnPlayerDataLoaded = delegate(PlayerData playerData)
			{
				Debug.Log("On Player Loaded");
				
				gameData.currentPlayer = playerData;
				
				SetupPlayerPrefences();
				OnDataLoadComplete();
			};
			
			Action<ContentData> OnContentDataLoaded = delegate(ContentData contentData)
			{	
				gameData.cutscenes = contentData.cutscenes;
				gameData.characters = contentData.characters;
				gameData.banters = contentData.banters;
				gameData.tutorials = contentData.tutorials;
				
				gameData.story.levels = contentData.levels;
				gameData.boostQuizSubjects = contentData.boostQuizSubjects;
				gameData.boostQuizDialogues = contentData.boostQuizDialogues;
				gameData.interestingFacts = contentData.interestingFacts;
				
				// The forced path builds and saves a fresh player synchronously and then reuses
				// the loaded-player handler with it.
				if(configurationData.forceCreateNewPlayer)
				{
					GameDataUtil.CreatePlayer();
					GameDataUtil.SetupNewPlayer();
					GameDataUtil.SavePlayer();
					
					OnPlayerDataLoaded(GameData.CurrentPlayer);
				}else{
					StartCoroutine( GameDataUtil.LoadPlayer(OnPlayerDataLoaded, OnPlayerNotFound));
				}
			};
				
			StartCoroutine(
				ApplicationUtil.LoadStreamingJsonFile<ContentData>("data.json",  OnContentDataLoaded, OnContentDataLoadError)
				);
		}

		void LoadConfigData(Action onComplete, Action onError)
		{
			
			// loadCount is captured per call, so each retry starts counting from zero. Whichever
			// of the two files arrives second triggers onComplete.
			int loadCount = 0;
			int loadTotal = 2;
		
			Action<ConfigData> OnConfigDataLoaded = delegate(ConfigData configData)
			{
				appData.config = configData;
				
				loadCount ++;
				if(loadCount==loadTotal) {
					if(onComplete!=null) onComplete();
				}
			};
			
			Action<StringsData> OnStringsDataLoaded = delegate(StringsData stringsData)
			{
				appData.strings = stringsData;
				
				loadCount ++;
				if(loadCount==loadTotal) {
				if(onComplete!=null) onComplete();
				}
			};
			
			// Both files share this handler, so a failure of either one goes to the retry logic
			// set up in Start.
			Action<string> OnConfigDataLoadError = delegate(string errorMsg)
			{
				if(onError!=null) onError();
			};
			
			StartCoroutine(
				ApplicationUtil.LoadStreamingJsonFile<ConfigData>("config.json", OnConfigDataLoaded, OnConfigDataLoadError)
				);
			
			StartCoroutine(
				ApplicationUtil.LoadStreamingJsonFile<StringsData>("strings.json", OnStringsDataLoaded, OnConfigDataLoadError)
				);
		}

		void OnLoadStartupError(ApplicationErrorCode code)
		{
			Debug.Log("OnLoadStartupDataFail : "+code);
			
			// Stays true once set; nothing here resets it when a later retry succeeds.
			hasDataLoadFailed = true;
			
			if(onDataLoadError!=null)
				onDataLoadError(this, new ApplicationErrorEventArgs(code));
		}

		void OnDataLoadComplete()
		{
			isDataLoaded = true;
			
			if(onDataLoaded!=null)
				onDataLoaded(this, new EventArgs());
		}

		void OnLowMemory()
		{
			Debug.Log("OnLowMemory");
		}

	}
}
