/*
 * Runs one match scene from a single component. On Start it waits for application data. It then
 * builds MatchData, loads character resources, spawns characters according to the content test
 * flags, and either starts play at once or first loads banter and cutscene subscenes, counting
 * their loads and unloads down before StartMatch. Match flow is a chain of MatchState components:
 * each On... method adds one to this GameObject, and SetCurrentState shuts down and destroys the
 * previous state, so only one is current. Other code reaches the manager through Instance and
 * reads its shared ball, character, wall, camera and team fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


using Midavel.Banter;
using Midavel.Cutscene;
using Midavel.Match.Replay;


namespace Midavel.Match
{

public class MatchManager : MonoBehaviour
{
    #region Data
    /// <summary>
    /// Raised by AddGoalScore after the score and the HUD have been updated.
    /// </summary>
    public event Action GoalChanged;
    /// <summary>
    /// Forwarded from the current ball's own event through OnBallCharacterChanged. It is wired to
    /// each ball that AddBall creates.
    /// </summary>
    public event Action BallCharacterChanged;
    /// <summary>
    /// Raised by SetActivePlayerCharacter only when the active character actually changes.
    /// </summary>
    public event Action PlayerCharacterChanged;
    /// <summary>
    /// Raised by OnPlayActive after the play-active state has been started.
    /// </summary>
    public event Action MatchPlayActivated;
    public event Action TimelinePlayCompleted;

    [NonSerialized]
    public Player currentPlayer;
    [NonSerialized]
    public GameHud currentHud;
    [NonSerialized]
    public PlayerFieldCharacter currentCharacter;
    /// <summary>
    /// Replaced by AddBall and cleared by RemoveBall. BallCharacter and GetSideHasBall read it
    /// without a null check, so they need a ball to be present.
    /// </summary>
    [NonSerialized]
    public Ball currentBall;
    [NonSerialized]
    public AudioPlayer currentAudioPlayer;
    [NonSerialized]
    public Mode.MotionManager motionManager;

    /// <summary>
    /// Set from the environment in SetupContent. FieldDepth and FieldBreadth are measured between
    /// opposite walls, so those properties need SetupContent to have run first.
    /// </summary>
    [NonSerialized]
    public Transform leftWall;
    [NonSerialized]
    public Transform rightWall;
    [NonSerialized]
    public Transform backWall;
    [NonSerialized]
    public Transform forwardWall;

    [NonSerialized]
    public Camera mainCamera;
    [NonSerialized]
    public Transform cameraTransform;
    /// <summary>
    /// This camera pose is copied at the top of every Update call, before the ready and pause
    /// checks. Other code can therefore read it without touching the transform. It is not refreshed
    /// while paused, because Pause disables this component.
    /// </summary>
    [NonSerialized]
    public Vector3 cameraPosition;
    [NonSerialized]
    public Vector3 cameraDirection;
    [NonSerialized]
    public Vector3 cameraUp;

    /// <summary>
    /// Filled from MatchPrefabManager by ResetCharacters only when it is still null, so a value
    /// assigned earlier takes precedence.
    /// </summary>
    [NonSerialized]
    public MatchFormation PlayerFormationPrefab;
    [NonSerialized]
    public MatchFormation OpponentFormationPrefab;

    [NonSerialized]
    public GameObject environmentObject;
    /// <summary>
    /// Its name is the root of the object paths used for the Characters parent and the Origins
    /// objects. Banter hides it and OnBanterComplete shows it again.
    /// </summary>
    public GameObject sceneContainer;

    public Transform cameraOriginPOV;
    public Transform cameraCutscenePOV;

    /// <summary>
    /// Set by Pause and cleared by Resume. Both methods return early when it already has the
    /// requested value, so repeated calls do nothing.
    /// </summary>
    public bool isPaused;
    /// <summary>
    /// Set once by OnReady. Update skips team updates, buffers and input until it is true.
    /// </summary>
    public bool isReady;
    public bool isPlayActive;
    /// <summary>
    /// Set when the first visible screen is up. With no subscenes this happens at once. Otherwise
    /// it happens when banter reports ready, when the loaded cutscene starts, or when the last
    /// subscene has been unloaded.
    /// </summary>
    public bool isScreenReady;

	[Space]
	public AudioClip musicAudioClip;

    [Space]
    [NonSerialized]
    public MatchData matchData;
	/// <summary>
	/// Aliases of the entries in teamSideData, assigned in OnReady. Update dereferences them only
	/// after the isReady check.
	/// </summary>
	private MatchTeamGameData playerTeamData;
	private MatchTeamGameData opponentTeamData;

    /// <summary>
    /// Four ground-level corners centred on the origin. x spans the field depth and z spans the
    /// breadth.
    /// </summary>
    [NonSerialized]
    public Vector3[] fieldCorners;
    public ScenePauseManager pauseManager;

    /// <summary>
    /// Per-side lists, filled by AddCharacter alongside the flat characters list. Only the PLAYER
    /// and OPPOSITION keys exist.
    /// </summary>
    public Dictionary<MatchSideType, List<MatchCharacter>> teamSideCharacters;
    public Dictionary<MatchSideType, MatchTeamGameData> teamSideData;
    [NonSerialized]
    public List<MatchCharacter> characters;
	[NonSerialized]
    public List<Collider> characterColliders;

    /// <summary>
    /// Keyed by the side that owns each goal. GetAttackGoal looks up the other side's entry.
    /// </summary>
    public Dictionary<MatchSideType, Goal> goals;
    [NonSerialized]
    public MatchCharacter lastShootCharacter;
    /// <summary>
    /// Cleared by HandleAssistCharacter once assistDuration has run out.
    /// </summary>
    [NonSerialized]
    public MatchCharacter lastAssistCharacter;
    /// <summary>
    /// Written by AddGoalScore with the side of the goal scored into, which is the conceding side.
    /// LastGoalSide reads matchData.lastGoalSide, not this field.
    /// </summary>
    [NonSerialized]
    public MatchSideType lastGoalSide;
    /// <summary>
    /// Seconds left before lastAssistCharacter is cleared. Reset by SetLastAssistCharacter.
    /// </summary>
    private float assistDuration = 0f;
    /// <summary>
    /// Set in OnStart to the replay duration plus 0.5 s. Until then it is zero, and
    /// AddToDestroyBuffer destroys objects immediately.
    /// </summary>
    private float destroyBufferDuration;
    /// <summary>
    /// Kept in the order objects were added, so the head is always the oldest entry.
    /// HandleDestroyBuffer removes at most one entry per frame.
    /// </summary>
    private Queue<DestroyObjectBufferData> destroyBuffer;

    /// <summary>
    /// The single active state component. Pause and Resume toggle its enabled flag.
    /// </summary>
    private MatchState currentState;

	[Space]
	[NonSerialized]
	[EnumFlags]
	public MatchContentTestMode contentTestMode;
    [EnumFlags]
    public MatchCutsceneContentMode cutsceneContentMode;
	/// <summary>
	/// Chooses between the replay state and an immediate reset in OnGoalReplay. It also decides
	/// whether replay playback holds back the destroy buffer.
	/// </summary>
	public bool replayEnabled;
	/// <summary>
	/// Number of subscene loads or unloads still awaited. OnSubsceneLoaded and OnSubsceneUnloaded
	/// act only when it reaches zero.
	/// </summary>
	private int subscenesRemaining;

    private static MatchManager instance;
    #endregion Data

    #region Singleton
    /// <summary>
    /// Searches the scene on first access, or after the cached object is destroyed, since Unity's
    /// null test is true for destroyed objects. The result is cached.
    /// </summary>
    public static MatchManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MatchManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Checks only the cached field and never searches. It therefore stays false until Instance has
    /// been read once, even when a MatchManager exists in the scene.
    /// </summary>
    public static bool IsAvailable
    {
        get
        {
            return instance != null;
        }
    }
    #endregion Singleton

    #region EventFunctions
    /// <summary>
    /// The collections are built here so they exist before any Unity callback runs. Only PLAYER and
    /// OPPOSITION are pre-seeded. Indexing teamSideCharacters or teamSideData with any other side
    /// throws KeyNotFoundException. goals stays empty until AddGoal.
    /// </summary>
    public MatchManager() : base()
    {
        pauseManager = new ScenePauseManager();
        teamSideCharacters = new Dictionary<MatchSideType, List<MatchCharacter>>(new MatchSideTeamComparer())
        {
            { MatchSideType.PLAYER, new List<MatchCharacter>() },
            { MatchSideType.OPPOSITION, new List<MatchCharacter>() }
        };
        teamSideData = new Dictionary<MatchSideType, MatchTeamGameData>(new MatchSideTeamComparer())
        {
            { MatchSideType.PLAYER, new MatchTeamGameData() },
            { MatchSideType.OPPOSITION, new MatchTeamGameData() }
        };
        characters = new List<MatchCharacter>();

        goals = new Dictionary<MatchSideType, Goal> (new MatchSideTeamComparer());
        destroyBuffer = new Queue<DestroyObjectBufferData>();
    }

    /// <summary>
    /// Gathers scene references, hides the HUD and puts the camera at the cutscene point. It then
    /// continues in OnReady, either now or once application data has loaded.
    /// </summary>
    void Start()
    {
		SceneLoader sceneLoader = SceneLoader.Instance;
		// Shows the loader's message if it is not already up. Every later path hides it again
		// through a hide-message motion.
		if (!sceneLoader.messageShown)
        {
            sceneLoader.ShowMessage();
        }

        motionManager = GetComponent<Mode.MotionManager>();
        currentPlayer = FindObjectOfType<Player>();
        currentHud = FindObjectOfType<GameHud>();
        mainCamera = Camera.main;
        cameraTransform = mainCamera.transform;

        currentAudioPlayer = GetComponent<AudioPlayer>();

        currentHud.HideHud();

        SetCameraToCutscenePOV();

        ApplicationController application = ApplicationController.Instance;

        if (application.isDataLoaded)
        {
            OnReady();
        }
        else
        {
            // When data is not loaded yet, OnReady runs from the data-loaded event. Its isReady
            // guard makes any repeated raise return early.
            application.onDataLoaded += (object sender, EventArgs e) =>
            {
                OnReady();
            };
        }
    }

    /// <summary>
    /// Builds the match data and the per-team ability flags, then starts resource loading. OnStart
    /// runs after loading, or straight away when nothing needs loading.
    /// </summary>
    void OnReady()
    {
        if (isReady)
        {
            return;
        }
        isReady = true;

        contentTestMode = ApplicationController.ConfigurationData.matchTestMode;

        GameData gameData = GameData.Instance;
        PlayerMatchData playerMatchData = gameData.currentMatch;
        gameData.ClearLastMatch();

        // Only with NORMAL_LENGTH_GAME does the match use the stored game time. Otherwise the
        // match is fixed at 10 seconds.
        if ((contentTestMode & MatchContentTestMode.NORMAL_LENGTH_GAME) != 0)
        {
            matchData = new MatchData(playerMatchData.matchId, playerMatchData.environmentType, playerMatchData.playerSettings, playerMatchData.opponentSettings, playerMatchData.gameTime);
        }
        else
        {
            const float GAME_TIME = 10f;
            matchData = new MatchData(playerMatchData.matchId, playerMatchData.environmentType, playerMatchData.playerSettings, playerMatchData.opponentSettings, GAME_TIME);
        }
        // The debug menu button is shown unless the HIDE_DEBUG_MENU flag is set.
        currentHud.DebugMenuButtonVisibility = (contentTestMode & MatchContentTestMode.HIDE_DEBUG_MENU) == 0;

		playerTeamData = teamSideData[MatchSideType.PLAYER];
        // Player abilities need team settings that define abilities and, in a story match,
        // specials enabled on the match. The opponent needs only the team settings.
        playerTeamData.abilitiesEnabled = matchData.playerTeamSettings.HasAnyAbilities && (!playerMatchData.isStoryMatch || playerMatchData.specialsEnabled);
        
		opponentTeamData = teamSideData[MatchSideType.OPPOSITION];
        opponentTeamData.abilitiesEnabled = matchData.opponentTeamSettings.HasAnyAbilities;

        // LoadRequiredResources calls OnStart either synchronously or from a coroutine, so code
        // after this line may run before OnStart.
        LoadRequiredResources(OnStart);
    }

    /// <summary>
    /// Spawns the content and sets up the HUD. It then either starts the match or loads the
    /// pre-match subscenes and waits for them.
    /// </summary>
    void OnStart()
    {
        PlayerData playerData = GameData.CurrentPlayer;
        PlayerMatchData playerMatchData = GameData.CurrentMatch;
        MatchManager matchManager = MatchManager.Instance;

        SetupContent();
        MatchAbilityManager.Instance.Startup();
        ReplayManager replayManager = ReplayManager.Instance;
        // Objects removed during play are kept for this long, so a replay of the last
        // replayDuration seconds can still find them. For example, a 5 s replay keeps them for 5.5
        // s.
        destroyBufferDuration = replayManager.replayDuration + 0.5f;

        // This runs after OnReady and SetupContent have already read specialsEnabled. Only readers
        // after this point see the forced value.
        if (playerData.IsVsModeEnabled)
        {
            playerMatchData.specialsEnabled = true;
        }

        currentHud.SetupControls();
        currentHud.playerSkillChargeBar.DisabledImageVisibility = !playerTeamData.abilitiesEnabled;
        currentHud.oppositionSkillChargeBar.DisabledImageVisibility = !opponentTeamData.abilitiesEnabled;

        int minutes;
		int seconds;
		MatchUtil.GetTime(matchData.RemainTime, out minutes, out seconds);
        currentHud.SetNames(playerMatchData.PlayerTeamType, playerMatchData.OpponentTeamType);
        currentHud.SetScore(MatchSideType.PLAYER, matchManager.PlayerScore);
        currentHud.SetScore(MatchSideType.OPPOSITION, matchManager.OpponentScore);
        currentHud.SetTime(minutes, seconds, false);

        currentHud.HideHud();

        // A restarted match or tutorial never gets story banter or a cutscene.
        bool isRestarting = playerMatchData.hasRestartedMatch || playerMatchData.hasRestartedTutorial;
        SceneLoader sceneLoader = SceneLoader.Instance;
        bool showBanter = false;
        bool showCutscene = false;
        // A story match that is not a restart gets banter. It gets the pre-match cutscene only
        // when the resolver returns an id other than -1.
        if (playerData.IsStoryGame && !isRestarting)
        {
            showBanter = true;

            bool isPreMatchCutscene = true;
            int cutsceneId = Cutscene.CutsceneResolver.GetCutsceneId(isPreMatchCutscene);
            if (cutsceneId != -1)
            {
                showCutscene = true;
            }
        }
        // Without the PRE_MATCH_SCREENS flag, both subscenes are suppressed whatever the story
        // state.
        if ((contentTestMode & MatchContentTestMode.PRE_MATCH_SCREENS) == 0)
        {
            showBanter = showCutscene = false;
        }

        // Each subscene load adds one to the counter. OnSubsceneLoaded subtracts one per loaded
        // scene.
        if (showBanter)
        {
            sceneLoader.LoadBanter(false);
            subscenesRemaining++;
        }
        if (showBanter)
        {
            // The match scene root is hidden while banter is shown. OnBanterComplete makes it
            // active again.
            sceneContainer.SetActive(false);
        }

        if (showCutscene)
        {
            sceneLoader.LoadCutscene(false);
            subscenesRemaining++;
        }

        // Characters stay inactive until the subscenes are loaded. Here the loader's persistent
        // load event is subscribed; the branch below starts play immediately instead.
        if (subscenesRemaining > 0)
        {
            SetAllCharactersActive(false);

            sceneLoader.OnSceneLoadedPersist += OnSubsceneLoaded;
        }
        else
        {
			// With no subscenes there is nothing to wait for. The message is hidden, the screen is
			// marked ready and the match starts.
			var hideMessage = sceneLoader.GetHideMessageMotion();
			sceneLoader.motionManager.Add(hideMessage);
            isScreenReady = true;
            StartMatch();
        }
    }

    /// <summary>
    /// Acts only once every requested load has arrived, and then unsubscribes. Banter is checked
    /// first, so when banter and cutscene were both loaded, banter runs now and the cutscene starts
    /// later from OnSubsceneUnloaded.
    /// </summary>
    void OnSubsceneLoaded()
    {
        subscenesRemaining--;
        if (subscenesRemaining == 0)
        {
            SceneLoader sceneLoader = SceneLoader.Instance;
            sceneLoader.OnSceneLoadedPersist -= OnSubsceneLoaded;

            if (sceneLoader.IsCurrentSubscene("Banter Scene"))
            {
				var hideMessage = sceneLoader.GetHideMessageMotion();
				sceneLoader.motionManager.Add(hideMessage);

                BanterController banter = BanterController.Instance;
                banter.sceneContainer.SetActive(true);
                // Banter sets isScreenReady when it reports ready. Its completion leads to
                // OnBanterComplete.
                banter.BanterReady += () =>
                {
                    isScreenReady = true;
                };
                banter.BanterComplete += OnBanterComplete;
            }
            else if (sceneLoader.IsCurrentSubscene("Cutscene Scene"))
            {
                // Only the cutscene is present. Music, camera and message are prepared, the
                // pre-match cutscene id is resolved again, and completion leads to
                // OnCutsceneComplete.
                PlayMatchMusic();
                SetCameraToCutscenePOV();

				var hideMessage = sceneLoader.GetHideMessageMotion();
				sceneLoader.motionManager.Add(hideMessage);

                CutsceneController cutscene = CutsceneController.Instance;
                cutscene.sceneContainer.SetActive(true);
                isScreenReady = true;

                int cutsceneID = CutsceneResolver.GetCutsceneId(true);
                cutscene.StartCutscene(cutsceneID, false);
                cutscene.CutsceneComplete += OnCutsceneComplete;
            }
        }
    }

    /// <summary>
    /// Picks the first state of play. A restarted tutorial goes to the controls tutorial.
    /// Otherwise, outside pre-match setup testing, play starts at once. Under that test flag,
    /// unfinished controls setup runs first, and MATCH_START inserts the intro scene before
    /// OnPlayStart.
    /// </summary>
    public void StartMatch()
    {
        GameData gameData = GameData.Instance;
        PlayerData playerData = gameData.currentPlayer;
        PlayerMatchData playerMatchData = gameData.currentMatch;

		// Only the first story level gets this extra win-condition component.
		if (playerData.IsStoryGame && playerData.storyGame.IsFirstLevel())
        {
            this.AddComponent<MatchFirstPlayWinCondition>();
        }

        if (playerMatchData.hasRestartedTutorial)
        {
            OnControlsTutorial();
        }
        else
        {
			if ((contentTestMode & MatchContentTestMode.PRE_MATCH_SETUP) == 0) //only play standard play if are not testing the pre match setup
			{
				OnPlayStart();
			}
			else //if testing pre match setup - check first if controls setup has benn done and then play match
            {
                if (!playerData.HasSetupControls)
                {
                    OnMatchControlsSetup();
                }
                else
                {
                    if ((cutsceneContentMode & MatchCutsceneContentMode.MATCH_START) != 0)
					{
                        OnPlayMatchIntroScene(OnPlayStart);
					}
                    else
                    {
						OnPlayStart();
                    }
                }
			}
        }
        // Both restart flags are cleared after they have steered OnStart and StartMatch, so they
        // affect a single load of the scene.
        playerMatchData.hasRestartedMatch = false;
        playerMatchData.hasRestartedTutorial = false;
    }

	/// <summary>
	/// Starts a fade-in and does the rest in its callback. The callback unloads banter, shows the
	/// match root again and waits for the unload.
	/// </summary>
	public void OnBanterComplete()
	{
		SceneLoader sceneLoader = SceneLoader.Instance;

        Action step = () =>
        {
            // The counter is set to exactly one, because the single banter unload is the only
            // event now awaited.
            subscenesRemaining = 0;
            subscenesRemaining++;
			sceneLoader.UnloadSubscene("Banter Scene");
			sceneContainer.SetActive(true);
			sceneLoader.OnSceneUnloadedPersist += OnSubsceneUnloaded;
        };

		var fadeIn = sceneLoader.GetFadeInMotion(step);
		sceneLoader.motionManager.Add(fadeIn);
	}

    /// <summary>
    /// Runs after the banter unload. If a cutscene subscene is still current, it plays now;
    /// otherwise the message or fader is cleared and the match starts.
    /// </summary>
    void OnSubsceneUnloaded()
    {
        subscenesRemaining--;
        if (subscenesRemaining == 0)
        {
       		SceneLoader sceneLoader = SceneLoader.Instance;
			isScreenReady = true;

            if (sceneLoader.IsCurrentSubscene("Cutscene Scene"))
            {
                PlayMatchMusic();

                CutsceneController cutscene = CutsceneController.Instance;
                cutscene.sceneContainer.SetActive(true);
                SetCameraToCutscenePOV();
                int cutsceneId = CutsceneResolver.GetCutsceneId(true);
                cutscene.StartCutscene(cutsceneId, false);
                cutscene.CutsceneComplete += OnCutsceneComplete;
            }
            else
			{
				// A shown message is hidden. Only when no message is shown but the fader is
				// visible is a fade-out added instead.
				if (sceneLoader.messageShown)
				{
				    var hideMessage = sceneLoader.GetHideMessageMotion();
					sceneLoader.motionManager.Add(hideMessage);
				}
				else if (sceneLoader.faderVisible)
				{
	                var fadeOut = sceneLoader.GetFadeOutMotion();
					sceneLoader.motionManager.Add(fadeOut);
	            }

                StartMatch();
			}
        }
    }

    /// <summary>
    /// The cutscene unload is requested but not awaited. StartMatch runs in the same call.
    /// </summary>
    public void OnCutsceneComplete()
    {
        SceneLoader sceneLoader = SceneLoader.Instance;

        if (sceneLoader.IsCurrentSubscene("Cutscene Scene"))
        {
            sceneLoader.UnloadSubscene("Cutscene Scene");
        }

        StartMatch();
    }

    /// <summary>
    /// Skips all match logic until the manager is ready, and while paused. Each frame it updates
    /// both teams, releases at most one buffered object, ticks the assist timer and checks Escape.
    /// </summary>
    void Update()
    {
        Quaternion rotation = cameraTransform.rotation;
        cameraPosition = cameraTransform.position;
        cameraDirection = cameraTransform.forward;
        cameraUp = cameraTransform.up;

        if (!isReady || isPaused)
        {
            return;
        }

        playerTeamData.Update();
        opponentTeamData.Update();

        HandleDestroyBuffer();
        HandleAssistCharacter();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause();
        }
    }
    #endregion EventFunctions

    #region State
    /// <summary>
    /// Stops the pause manager, the current state and the motion manager, then disables this
    /// component. Update, and with it the Escape check, stops too, so resuming depends on another
    /// caller such as the pause menu.
    /// </summary>
    public void Pause(bool showMenu = true)
    {
        if (isPaused)
        {
            return;
        }
        isPaused = true;

        if (showMenu && currentHud != null)
        {
            currentHud.ShowPauseMenu();
        }

        pauseManager.Pause();
        if (currentState != null)
        {
            currentState.enabled = false;
        }
        if (motionManager != null)
        {
            motionManager.enabled = false;
        }
        enabled = false;
    }

    /// <summary>
    /// Reverses Pause in the same order and enables this component again, so Update resumes.
    /// </summary>
    public void Resume(bool hideMenu = true)
    {
        if (!isPaused)
        {
            return;
        }
        isPaused = false;

        if (hideMenu && currentHud != null)
        {
            currentHud.HidePauseMenu();
        }

        pauseManager.Resume();
        if (currentState != null)
        {
            currentState.enabled = true;
        }
        if (motionManager != null)
        {
            motionManager.enabled = true;
        }
        enabled = true;
    }

    /// <summary>
    /// Sends a tracking event when the SDK is available, then reloads the match scene. On reload,
    /// hasRestartedMatch makes OnStart skip story banter and cutscenes.
    /// </summary>
    public void RestartMatch()
    {
        GameData gameData = GameData.Instance;
        PlayerMatchData playerMatchData = gameData.currentMatch;
        if (ApplicationSdkManager.IsAvailable)
        {
			ApplicationSdkManager.SendEventTracking("Match", playerMatchData.isStoryMatch ? "Story" : "Vs", "Restart", playerMatchData.matchId);
        }

        currentHud.HidePauseMenu();
        PlayerMatchData matchData = GameData.CurrentMatch;
        matchData.hasRestartedMatch = true;
        SceneLoader sceneLoader = SceneLoader.Instance;
        sceneLoader.GoToMatch();
    }

    /// <summary>
    /// Reloads the match scene with hasRestartedTutorial set. StartMatch then enters the controls
    /// tutorial state instead of normal play.
    /// </summary>
    public void StartNewTutorial()
    {
        currentHud.HidePauseMenu();

        PlayerMatchData matchData = GameData.CurrentMatch;
        matchData.hasRestartedTutorial = true;

        SceneLoader sceneLoader = SceneLoader.Instance;
        sceneLoader.GoToMatch();
    }
    #endregion State

    #region Resource
    /// <summary>
    /// Queues one character load request per team. When any are pending, their count is added to
    /// the loader's shared loadProgress, the loading coroutine decrements it per callback, and a
    /// watcher calls onComplete once it reaches zero. Example: 2 requests raise loadProgress from 0
    /// to 2; after two callbacks it is 0 and OnStart runs. Returns true when loading runs
    /// asynchronously, false when onComplete was called directly.
    /// </summary>
    bool LoadRequiredResources(Action onComplete)
    {
        MatchResourceManager resourceManager = MatchResourceManager.Instance;

        foreach (MatchTeamSettingData team in matchData.GetTeams())
        {
            resourceManager.AddCharacterLoadRequest(team.teamType, team.CharacterTypes);
        }

        int requestsCount = resourceManager.CharactersLoadCount;
        if (requestsCount > 0)
        {
            //Character Loading
            SceneLoader loader = SceneLoader.Instance;
            loader.loadProgress += requestsCount;
            StartCoroutine(resourceManager.LoadCharacterRequests(OnResourceLoadProgress));
            StartCoroutine(OnResourceLoading(onComplete));
            return true;
        }
        onComplete();
        return false;
    }

    void OnResourceLoadProgress()
    {
        SceneLoader loader = SceneLoader.Instance;
        loader.loadProgress--;
    }

    /// <summary>
    /// Polls once per frame. Anything else that holds loadProgress above zero also delays
    /// onComplete. If the value is already zero, onComplete is called on the first check.
    /// </summary>
    IEnumerator OnResourceLoading(System.Action onComplete)
    {
        SceneLoader sceneLoader = SceneLoader.Instance;
        while (sceneLoader.loadProgress > 0)
        {
            yield return null;
        }
        onComplete();
    }

    void UnloadRequiredResources()
    {
        MatchResourceManager resourceManager = MatchResourceManager.Instance;
        resourceManager.UnloadAllResources();
    }
    #endregion Resource

    #region Setup
    /// <summary>
    /// Starts the environment, derives walls, field corners and goals, and spawns characters per
    /// the test flags. It then merges their colliders, adds coaches, places everyone on the
    /// formations and records those poses as origins. Resources are unloaded after instantiation.
    /// </summary>
    void SetupContent()
    {
        GameData gameData = GameData.Instance;
        PlayerData playerData = GameData.CurrentPlayer;
		bool isStoryGame = playerData.IsStoryGame;
        PlayerMatchData playerMatchData = GameData.CurrentMatch;

        MatchPrefabManager prefabManager = MatchPrefabManager.Instance;

        MatchEnvironment environment = FindObjectOfType<MatchEnvironment>();
        if (environment == null)
        {
            Debug.LogError("There is no Environment in the scene!");
        }
        environment.Startup();

        leftWall = environment.GetWall(MatchWallType.LEFT).currentTransform;
        rightWall = environment.GetWall(MatchWallType.RIGHT).currentTransform;
        forwardWall = environment.GetWall(MatchWallType.FRONT).currentTransform;
        backWall = environment.GetWall(MatchWallType.BACK).currentTransform;
        // Example: forward wall at x = 20 and back wall at x = -20 give depth 40 and halfDepth 20,
        // so the corners have x = ±20 and z = ±halfWidth.
        float halfWidth = FieldBreadth * 0.5f;
        float halfDepth = FieldDepth * 0.5f;
        fieldCorners = new Vector3[] {
            new Vector3(halfDepth, 0f, halfWidth), new Vector3(-halfDepth, 0f, halfWidth), 
            new Vector3(halfDepth, 0f, -halfWidth), new Vector3(-halfDepth, 0f, -halfWidth)
        };

        environmentObject = environment.gameObject;

        // Goals are stored by their side, so a later goal found for the same side replaces the
        // earlier one.
        Goal[] gameGoals = FindObjectsOfType<Goal>();
        for (int i = 0; i < gameGoals.Length; i++)
        {
            AddGoal(gameGoals[i]);
        }

        int fieldCount = 0;
        Transform characterParent = TransformUtil.CreateObjectsAt(null, new string[] { sceneContainer.name, "Characters" });

        int requiredColliders = 0;
        // Positions are visited in enum order. NONE is skipped, and MID_FIELD is skipped under
        // FOUR_PER_SIDE.
        foreach (MatchPositionType position in EnumUtil.GetValues<MatchPositionType>())
        {
            if (position == MatchPositionType.NONE)
            {
                continue;
            }

            if (position == MatchPositionType.MID_FIELD && (contentTestMode & MatchContentTestMode.FOUR_PER_SIDE) != 0)
            {
                continue;
            }

            bool contentTest = contentTestMode != 0;
            if (contentTest)
            {
                // A player character is spawned for any non-goalie position under PLAYERS, for the
                // goalie under PLAYER_GOALIE, or under HAS_ACTIVE_PLAYER for the first spawned
                // position only. Example: with only HAS_ACTIVE_PLAYER set, the first position that
                // spawns raises fieldCount to 1 and all later positions get no player.
                bool hasContentTestPlayers = position != MatchPositionType.GOALIE && (contentTestMode & MatchContentTestMode.PLAYERS) != 0;
                bool hasContentTestPlayer = ((contentTestMode & MatchContentTestMode.HAS_ACTIVE_PLAYER) != 0 && fieldCount < 1);
                bool hasContentTestPlayerGoalie = position == MatchPositionType.GOALIE && (contentTestMode & MatchContentTestMode.PLAYER_GOALIE) != 0;
                if (hasContentTestPlayers || hasContentTestPlayer || hasContentTestPlayerGoalie)
                {
                    PlayerTeamCharacterData characterFieldRole = playerData.storyGame.GetCharacterFieldRole(position);
                    MatchTeamType matchTeamType = matchData.PlayerTeamType;
                    // Outside story mode the player side uses the same default character type per
                    // position as the opponent. In story mode the type comes from the story field
                    // role.
                    MatchCharacterType defaultCharacterType = !isStoryGame ? GameDataUtil.GetDefaultOpponentCharacterType(position) : characterFieldRole.characterType;

                    GameObject prefab = prefabManager.GetCharacterPrefab(matchTeamType, defaultCharacterType);
                    // A missing player prefab continues the loop, so the opponent for that
                    // position is not created either.
                    if (prefab == null)
                    {
                        continue;
                    }
                    GameObject rootObject = Instantiate(prefab);
                    rootObject.SetTag("Player Character", GameObjectExtensions.ChildTagOptions.BOTH);

                    MatchCharacter character;
                    GameCharacterData characterDefinition = gameData.GetCharacterDefinition(matchTeamType, matchData.PlayerTeamGrade, defaultCharacterType);
                    // The large animator set is used for goalie-preferred characters, for
                    // XTREME_HIGH players in any position except forward, and for the AIME_HIGH
                    // PLAYER_6 character.
                    bool useLargeSet = characterDefinition.preferredRoleType == MatchCharacterPreferredRoleType.GOALIE || (matchTeamType == MatchTeamType.XTREME_HIGH && position != MatchPositionType.STRIKER) ||
                                       (matchTeamType == MatchTeamType.AIME_HIGH && defaultCharacterType == MatchCharacterType.PLAYER_6);
                    if (position != MatchPositionType.GOALIE)
                    {
                        PlayerFieldCharacter fieldCharacter = rootObject.AddComponent<PlayerFieldCharacter>();
                        // Left and right defenders become DEFENDER; every other non-goalie
                        // position becomes ATTACKER.
                        fieldCharacter.roleType = position == MatchPositionType.LEFT_DEFENDER || position == MatchPositionType.RIGHT_DEFENDER ? FieldRoleType.DEFENDER : FieldRoleType.ATTACKER;
                        character = fieldCharacter;
                        character.currentAnimator.runtimeAnimatorController = useLargeSet ? prefabManager.LargeFieldCharacterAnimatorController : prefabManager.FieldCharacterAnimationController;
                        character.isAttackable = true;
                    }
                    else
                    {
                        character = rootObject.AddComponent<GoalieCharacter>();
                        character.currentAnimator.runtimeAnimatorController = useLargeSet ? prefabManager.LargeGoalieCharacterAnimationController : prefabManager.GoalieCharacterAnimationController;
                        // Goalies are marked not attackable, and field characters attackable.
                        character.isAttackable = false;
                    }
                    character.name = prefab.name;
                    character.positionType = position;
                    character.sideType = MatchSideType.PLAYER;
                    character.teamType = matchTeamType;
                    character.currentTransform.SetParent(characterParent);
                    // Outside story mode the settings use an empty enhancement set. In story mode
                    // the field role's enhancements apply.
                    character.characterSettings = !isStoryGame ? gameData.GetMatchCharacterSetting(matchTeamType, matchData.PlayerTeamGrade, defaultCharacterType, new PlayerTeamCharacterEnhancementData()) :
                        gameData.GetMatchCharacterSetting(matchTeamType, matchData.PlayerTeamGrade, defaultCharacterType, characterFieldRole.enhancements);

                    character.isSkillChargingEnabled = matchData.playerTeamSettings.HasAnyAbilities && (!isStoryGame || playerMatchData.specialsEnabled);
                    AddCharacter(character);
                    // Totalled here so the merged collider list below can be allocated at its
                    // final size.
                    requiredColliders += character.colliders.Length;
                    fieldCount++;
                }

                //Setup opponent
                if ((position != MatchPositionType.GOALIE && (contentTestMode & MatchContentTestMode.OPPPONENTS) != 0) ||
                    (position == MatchPositionType.GOALIE && (contentTestMode & MatchContentTestMode.OPPONENT_GOALIE) != 0))
                {
                    MatchCharacterType oppCharacterType = GameDataUtil.GetDefaultOpponentCharacterType(position);
                    MatchTeamType oppMatchTeamType = matchData.OpponentTeamType;
                    GameObject prefab = prefabManager.GetCharacterPrefab(oppMatchTeamType, oppCharacterType);
                    if (prefab == null)
                    {
                        continue;
                    }
                    GameObject rootObject = Instantiate(prefab);
                    rootObject.SetTag("Opponent Character", GameObjectExtensions.ChildTagOptions.BOTH);

                    MatchCharacter character;
                    GameCharacterData characterDefinition = gameData.GetCharacterDefinition(oppMatchTeamType, matchData.OpponentTeamGrade, oppCharacterType);
                    bool useLargeSet = characterDefinition.preferredRoleType == MatchCharacterPreferredRoleType.GOALIE || (oppMatchTeamType == MatchTeamType.XTREME_HIGH && position != MatchPositionType.STRIKER) ||
                                       (oppMatchTeamType == MatchTeamType.AIME_HIGH && oppCharacterType == MatchCharacterType.PLAYER_6);
                    if (position != MatchPositionType.GOALIE)
                    {
                        OpponentFieldCharacter fieldCharacter = rootObject.AddComponent<OpponentFieldCharacter>();
                        fieldCharacter.roleType = position == MatchPositionType.LEFT_DEFENDER || position == MatchPositionType.RIGHT_DEFENDER ? FieldRoleType.DEFENDER : FieldRoleType.ATTACKER;
                        character = fieldCharacter;
                        character.currentAnimator.runtimeAnimatorController = useLargeSet ? prefabManager.LargeFieldCharacterAnimatorController : prefabManager.FieldCharacterAnimationController;
                        character.isAttackable = true;
                    }
                    else
                    {
                        character = rootObject.AddComponent<GoalieCharacter>();
                        character.currentAnimator.runtimeAnimatorController = useLargeSet ? prefabManager.LargeGoalieCharacterAnimationController : prefabManager.GoalieCharacterAnimationController;
                        character.isAttackable = false;
                    }
                    character.name = prefab.name;
                    character.positionType = position;
                    character.sideType = MatchSideType.OPPOSITION;
                    character.teamType = oppMatchTeamType;
                    character.currentTransform.SetParent(characterParent);
                    character.isSkillChargingEnabled = matchData.opponentTeamSettings.HasAnyAbilities;
                    character.characterSettings = gameData.GetMatchCharacterSetting(oppMatchTeamType, matchData.OpponentTeamGrade, oppCharacterType, new PlayerTeamCharacterEnhancementData());
                    AddCharacter(character);
                    requiredColliders += character.colliders.Length;
                }
            }
        }

		//Merge all characters colliders
        characterColliders = new List<Collider>(requiredColliders);
		for (int i = 0; i < characters.Count; i++)
		{
            MatchCharacter character = characters[i];
			for (int j = 0; j < character.colliders.Length; j++)
			{
				characterColliders.Add(character.colliders[j]);
			}
		}

        //Add Coaches
        MatchCoachManager coachManager = MatchCoachManager.Instance;
        coachManager.AddTeamCoach(matchData.PlayerTeamType);
        coachManager.AddTeamCoach(matchData.OpponentTeamType);

        // Characters are placed on the formations first, so the origins recorded next hold the
        // formation poses.
        ResetCharacters();
        GenerateCharacterOrigins();

        MatchResourceManager resourceManager = MatchResourceManager.Instance;
        resourceManager.UnloadAllResources();
    }

    /// <summary>
    /// For each character, creates an object under the Characters/Origins path, named after the
    /// character with " Origin" added. It copies the character's current position, rotation and
    /// scale into it and stores it as originTransform.
    /// </summary>
    void GenerateCharacterOrigins()
    {
        for (int i = 0; i < characters.Count; i++)
        {
            MatchCharacter character = characters[i];
            Transform transform = TransformUtil.CreateNewObjectsAt(null, new string[] { sceneContainer.name, "Characters", "Origins", character.name + " Origin" });
            transform.position = character.currentTransform.position;
            transform.rotation = character.currentTransform.rotation;
            transform.localScale = character.currentTransform.localScale;
            character.originTransform = transform;
        }
    }

    /// <summary>
    /// A goal belongs to the defending side, so the point goes to the other side. Example: scoring
    /// into the PLAYER goal adds 1 to OPPOSITION, shows the returned total on the HUD and sets
    /// lastGoalSide to PLAYER.
    /// </summary>
    public void AddGoalScore(Goal goal)
    {
        MatchSideType matchSideType = goal.sideType == MatchSideType.PLAYER ? MatchSideType.OPPOSITION : MatchSideType.PLAYER;
        int score = matchData.AddGoal(matchSideType, 1);
        currentHud.SetScore(matchSideType, score);
        lastGoalSide = goal.sideType;
        if (GoalChanged != null)
        {
            GoalChanged();
        }
    }

    /// <summary>
    /// Compares against the side recorded in matchData, not the lastGoalSide field.
    /// </summary>
    public bool LastGoalSide(MatchSideType sideType)
    {
        return matchData.lastGoalSide == sideType;
    }

    public int GetGoalScore(MatchSideType sideType)
    {
        return matchData.sidesInfo[sideType].score;
    }

    /// <summary>
    /// Overwrites any goal already stored for that side.
    /// </summary>
    public void AddGoal(Goal goal)
    {
        goals[goal.sideType] = goal;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException when no goal was registered for the side.
    /// </summary>
    public Goal GetGoal(MatchSideType sideType)
    {
        return goals[sideType];
    }

    /// <summary>
    /// Returns the goal a side shoots at. For example, PLAYER gets the goal registered under
    /// OPPOSITION.
    /// </summary>
    public Goal GetAttackGoal(MatchSideType sideType)
    {
        return goals[GetOpponentSideType(sideType)];
    }

    /// <summary>
    /// Sets both scores to the given numbers, in the match data and on the HUD.
    /// </summary>
    public void SetGoalScore(int playerScore, int opponentScore)
    {
        matchData.SetGoal(MatchSideType.PLAYER, playerScore);
        matchData.SetGoal(MatchSideType.OPPOSITION, opponentScore);

        currentHud.SetScore(MatchSideType.PLAYER, playerScore);
        currentHud.SetScore(MatchSideType.OPPOSITION, opponentScore);
    }

    /// <summary>
    /// The target is clamped to the field bounds and placed slightly above the ground. Here x is
    /// bounded by half the depth and z by half the breadth, matching how fieldCorners assigns
    /// the axes.
    /// </summary>
    public void AddBallTarget(float travelTime, Vector3 position)
    {		
        MatchPrefabManager prefabManager = MatchPrefabManager.Instance;

        GameObject ballTarget = Instantiate(prefabManager.BallTargetPrefab);
        
        UIBallTarget uiBallTarget = ballTarget.GetComponent<UIBallTarget>();
        uiBallTarget.duration = travelTime;

        float fieldWidth = FieldBreadth;
        float fieldHeight = FieldDepth;
        Vector3 halfFieldSize = new Vector3(fieldHeight * 0.5f, 0f, fieldWidth * 0.5f);
        Vector3 negativeHalfFieldSize = new Vector3(-fieldHeight * 0.5f, 0f, -fieldWidth * 0.5f);
        // Min and then Max clamp each axis separately. Example: depth 40, breadth 20 and position
        // (25, 3, -12) give (20, 0, -12) and then (20, 0, -10), before y is set to 0.07.
        position = Vector3.Min(position, halfFieldSize);
        position = Vector3.Max(position, negativeHalfFieldSize);
        position.y = 0.07f;
        ballTarget.transform.position = position;
    }

    /// <summary>
    /// The character goes into both its side's list and the flat list. A side other than PLAYER or
    /// OPPOSITION throws at the dictionary lookup.
    /// </summary>
    public void AddCharacter(MatchCharacter matchCharacter)
    {
        List<MatchCharacter> list = teamSideCharacters[matchCharacter.sideType];
        list.Add(matchCharacter);
        characters.Add(matchCharacter);
    }

    /// <summary>
    /// The previous character is returned to its default behaviour before the new one is made
    /// active, so passing the current character again resets and reactivates it without raising the
    /// event. The camera switches to following the ball only if it is not already doing so.
    /// </summary>
    public void SetActivePlayerCharacter(PlayerFieldCharacter playerCharacter)
    {
        PlayerFieldCharacter lastCharacter = currentCharacter;

        currentCharacter = playerCharacter;

        if (lastCharacter != null)
        {
            lastCharacter.SetDefaultBehaviour();
        }

        playerCharacter.SetBehaviourActivePlayer();

        if (!this.ContainsCameraBehaviour<FollowBallCameraBehaviour>())
        {
            SetFollowBallCameraBehaviour();
        }

        if (lastCharacter != currentCharacter && PlayerCharacterChanged != null)
        {
            PlayerCharacterChanged();
        }
    }

    /// <summary>
    /// Only clears the reference. The character's behaviour is left unchanged and no event is
    /// raised.
    /// </summary>
    public void ClearActivePlayerCharacter()
    {
        currentCharacter = null;
    }
	
    //Camera
    public void SetGameCameraBehaviourEnabled(bool value)
    {
        if (mainCamera.ContainsComponent<GameCameraBehaviour>())
        {
            GameCameraBehaviour gameCameraBehaviour = mainCamera.GetComponent<GameCameraBehaviour>();
            gameCameraBehaviour.isActive = value;
        }
    }

    public bool ContainsCameraBehaviour<T>() where T : GameCameraBehaviour
    {
        return mainCamera.ContainsComponent<T>();
    }

    /// <summary>
    /// Removes the current camera behaviour, adds a new one and runs the callback before Startup.
    /// This lets fields such as followCharacter be set before the behaviour starts.
    /// </summary>
    public T SetCameraBehaviour<T>(Action<T> onBeforeStartup = null) where T : GameCameraBehaviour, new()
    {
        RemoveCameraBehaviour();
        T behaviour = mainCamera.AddComponent<T>();
        if (onBeforeStartup != null)
        {
            onBeforeStartup(behaviour);
        }
        behaviour.Startup();
        return behaviour;
    }

    public void RemoveCameraBehaviour()
    {
        GameCameraBehaviour existingBehaviour = mainCamera.GetComponent<GameCameraBehaviour>();
        if (existingBehaviour != null)
        {
            existingBehaviour.Shutdown();
            Destroy(existingBehaviour);
        }
    }

    public void SetFollowBallCameraBehaviour()
    {
        this.SetCameraBehaviour<FollowBallCameraBehaviour>();
    }

    public void SetFollowCharacterCameraBehaviour(MatchCharacter followCharacter)
    {
        this.SetCameraBehaviour<FollowCharacterCameraBehaviour>(x => x.followCharacter = followCharacter);
    }

    public void SetGoalReplayCameraBehaviour()
    {
        this.SetCameraBehaviour<GoalReplayCameraBehaviour>();
    }

    /// <summary>
    /// Creates a new ball at the environment's start position, with the shooter animation.
    /// </summary>
    public void ResetBall()
    {
        AddBall(MatchEnvironment.CurrentEnvironment.ballStartPosition);
    }

    /// <summary>
    /// Ignores any ball other than the current one. The ball and its shadow are destroyed, and the
    /// ball is unhooked from the event forwarding.
    /// </summary>
    public void RemoveBall(Ball ball)
    {
        if (ball == null || currentBall != ball)
        {
            return;
        }

        Destroy(ball.shadowObject);
        Destroy(ball.gameObject);
        ball.BallCharacterChanged -= OnBallCharacterChanged;
        currentBall = null;
    }

    /// <summary>
    /// The previous ball is removed first. The new ball becomes currentBall at once, even while it
    /// stays hidden for the animation.
    /// </summary>
    public void AddBall(Vector3 ballPosition, bool isAnimated = true)
    {
		RemoveBall(currentBall);    
		
        MatchEnvironment environment = MatchEnvironment.CurrentEnvironment;
        MatchPrefabManager prefabManager = MatchPrefabManager.Instance;

        GameObject ballObject = Instantiate(prefabManager.BallPrefab);
        Ball ball = ballObject.GetComponent<Ball>();
        currentBall = ball;
        currentBall.BallCharacterChanged += OnBallCharacterChanged;
        if (isAnimated)
        {
            ballObject.SetActive(false);
            BallShooter ballShooter = environment.ballShooter;
            // Runs when the shooter doors have opened. The ball is shown at its position with an
            // upward velocity of 7 and a pulse effect, and the doors close again.
            Action onComplete = () =>
            {
                PlayAudio("Ball Appear");
                ballObject.SetActive(true);
                ball.currentTransform.position = ballPosition;
                ball.AddVelocity(Vector3.up * 7f);
                ball.PlayPulseEffect(0.4f, 0.2f);
				ballShooter.CloseDoors(0.1f, null);
            };
            ballShooter.OpenDoors(0.3f, onComplete);
        }
        else
        {
            ball.currentTransform.position = ballPosition;
        }
    }

    void OnBallCharacterChanged()
    {
        if (BallCharacterChanged != null)
        {
            BallCharacterChanged();
        }
    }

    public void ResetCharacters()
    {
        ResetCharacters(MatchSideType.PLAYER);
        ResetCharacters(MatchSideType.OPPOSITION);
    }

    public void SetCameraToOriginPOV()
    {
        cameraTransform.position = cameraOriginPOV.position;
        cameraTransform.rotation = cameraOriginPOV.rotation;
    }

    public void SetCameraToCutscenePOV()
    {
        cameraTransform.position = cameraCutscenePOV.position;
        cameraTransform.rotation = cameraCutscenePOV.rotation;
    }

    /// <summary>
    /// Every sound is logged. Volume is capped at 1, and pitch is randomised around 1 by the
    /// configured variance on the SFX layer.
    /// </summary>
    public AudioChannel PlayAudio(string audioName)
    {
        Debug.Log("MatchManagerSound: " + audioName);
        return currentAudioPlayer.PlayAudio(audioName, Mathf.Min(1f, MatchManagerAudioSfxValues.VOLUME), AudioLayerType.SFX, RandomUtil.GetPitch(1f, MatchManagerAudioSfxValues.PITCH_VARIANCE), MatchManagerAudioSfxValues.SPATIAL_BLEND, false, true);
    }

    /// <summary>
    /// Places one side's characters on a temporary formation instance, which is destroyed
    /// afterwards. The opponent side is mirrored by negating x and z and adding a 180° turn about
    /// up. Example: point (5, 0, 2) puts the opponent at (-5, 0, -2). Each character is stopped,
    /// set to idle and its transform updated.
    /// </summary>
    public void ResetCharacters(MatchSideType sideType)
    {
        float facing = sideType == MatchSideType.PLAYER ? 1 : -1;
        float rotation = sideType == MatchSideType.PLAYER ? 0f : 180;

        MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
        if (PlayerFormationPrefab == null)
        {
            PlayerFormationPrefab = prefabManager.PlayerFormationPrefab;
        }
        if (OpponentFormationPrefab == null)
        {
            OpponentFormationPrefab = prefabManager.OpponentFormationPrefab;
        }
        MatchFormation prefab = sideType == MatchSideType.PLAYER ? PlayerFormationPrefab : OpponentFormationPrefab;
        MatchFormation formation = MatchFormation.Instantiate(prefab);

        List<MatchCharacter> matchCharacters = teamSideCharacters[sideType];

        for (int i = 0; i < matchCharacters.Count; i++)
        {
            MatchCharacter character = matchCharacters[i];
            Transform transform = character.transform;
            MatchFormationPoint point = formation.GetPosition(character.positionType);
            Vector3 position = point.Position;
            Quaternion rotate = point.Rotation;
            rotate *= Quaternion.AngleAxis(rotation, Vector3.up);
            transform.position = new Vector3(position.x * facing, position.y, position.z * facing);
            transform.rotation = rotate;

            character.ZeroMovement();
            character.IdleStart();
            character.UpdateTransform();
        }
        Destroy(formation.gameObject);
    }

    /// <summary>
    /// With no buffer time the object is destroyed at once. Otherwise every script in its hierarchy
    /// is disabled, the object is deactivated and it is queued with the current time, so a replay
    /// can still reach it.
    /// </summary>
    public void AddToDestroyBuffer(GameObject gameObject)
    {
        if (destroyBufferDuration <= 0)
        {
            Destroy(gameObject);
            return;
        }
        MonoBehaviour[] scripts = gameObject.GetComponentsInChildren<MonoBehaviour>();
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].enabled = false;
        }
        DestroyObjectBufferData bufferData = new DestroyObjectBufferData()
        {
            gameObject = gameObject,
            addTime = Time.time
        };
        destroyBuffer.Enqueue(bufferData);
        gameObject.SetActive(false);
    }

    void HandleDestroyBuffer()
    {
        // Objects are released only when replay is disabled or not in playback. Only the oldest
        // entry is checked.
        bool isReplayComplete = !replayEnabled || !ReplayManager.Instance.isInPlaybackMode;
        if (destroyBuffer.Count > 0)
        {
            if (isReplayComplete)
            {
                float time = Time.time - destroyBufferDuration;
                DestroyObjectBufferData bufferData = destroyBuffer.Peek();
                // Example: with a 5.5 s buffer, an object added at t = 10 is destroyed on the
                // first frame after t = 15.5.
                if (bufferData.addTime < time)
                {
                    Destroy(bufferData.gameObject);
                    destroyBuffer.Dequeue();
                }
            }
        }
    }

    /// <summary>
    /// Counts down in game time, only while an assist character is set. Because Update returns
    /// while paused, the timer also pauses.
    /// </summary>
    void HandleAssistCharacter()
    {
        if (lastAssistCharacter != null)
        {
            assistDuration -= Time.deltaTime;
            if (assistDuration <= 0)
            {
                lastAssistCharacter = null;
            }
        }
    }

    /// <summary>
    /// Each call restarts the countdown at the match settings' assistTime.
    /// </summary>
    public void SetLastAssistCharacter(MatchCharacter assistCharacter)
    {
        lastAssistCharacter = assistCharacter;
        assistDuration = matchData.settings.assistTime;
    }

    /// <summary>
    /// Holds a buffered object and the Time.time at which it was queued.
    /// </summary>
    private struct DestroyObjectBufferData
    {
        public GameObject gameObject;
        public float addTime;
    }

    void RemoveCurrentState()
    {
        if (currentState == null)
        {
            return;
        }

        currentState.Shutdown();
        Destroy(currentState);
        currentState = null;
    }

    /// <summary>
    /// The old state is shut down and destroyed before the new one starts up, so two states never
    /// run at once. The state must not be null.
    /// </summary>
    void SetCurrentState(MatchState state)
    {
        RemoveCurrentState();

        currentState = state;
        currentState.Startup();
    }

    public void OnPlayMatchIntroScene(Action onComplete)
    {
        OnCutsceneState("Match Start", onComplete);
    }

    public void OnPlayMatchGoalReactionScene(Action onComplete)
    {
        OnCutsceneState("Goal Reaction", onComplete);
    }

    public void OnPlayMatchEndScene(Action onComplete)
    {
        OnCutsceneState("Match Over", onComplete);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Pause();
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            Pause();
        }
    }
    #endregion

	#region MatchStates
    /// <summary>
    /// Records the goal time for the replay system before the goal state starts. The state takes
    /// currentBall as its shoot ball.
    /// </summary>
    public void OnGoal(Goal goal, Ball ball)
    {
        MatchGoalState state = gameObject.AddComponent<MatchGoalState>();
        state.targetGoal = goal;
        state.shootBall = currentBall;

        ReplayManager.Instance.lastGoalTime = Time.time;
        SetCurrentState(state);
    }

    /// <summary>
    /// The cutscene state receives the scene name and the callback to run once it finishes.
    /// </summary>
    public void OnCutsceneState(string sceneName, Action onComplete)
    {
        MatchCutsceneState state = gameObject.AddComponent<MatchCutsceneState>();
        state.sceneName = sceneName;
        state.onComplete = onComplete;
        SetCurrentState(state);
    }

    /// <summary>
    /// Without replay, the ball and formations are reset and all motion is stopped, and play
    /// resumes after a 1.5 s wait. With replay, the goal replay state takes over.
    /// </summary>
    public void OnGoalReplay()
    {
        if (!replayEnabled)
        {
            ResetBall();
            ResetCharacters();
            foreach (MatchCharacter character in characters)
            {
                character.ZeroMovement();
            }
            OnWaitState(1.5f, OnPlayActive);
        }
        else
        {
            MatchGoalReplayState state = gameObject.AddComponent<MatchGoalReplayState>();
            SetCurrentState(state);
        }
    }

    public void OnPlayStart()
    {
        MatchStartState state = gameObject.AddComponent<MatchStartState>();
        SetCurrentState(state);
    }

    /// <summary>
    /// onComplete is optional. When it is null, nothing is attached to WaitComplete.
    /// </summary>
    public void OnWaitState(float waitTime, Action onComplete)
    {
        MatchWaitState state = gameObject.AddComponent<MatchWaitState>();
        state.waitTime = waitTime;
        if (onComplete != null)
        {
            state.WaitComplete += onComplete;
        }
        SetCurrentState(state);
    }

    /// <summary>
    /// Subscribers are notified after the new state's Startup has run.
    /// </summary>
    public void OnPlayActive()
    {
        MatchPlayActiveState state = gameObject.AddComponent<MatchPlayActiveState>();
        SetCurrentState(state);
        if (MatchPlayActivated != null)
        {
            MatchPlayActivated();
        }
    }

    public void OnTimeOver()
    {
        MatchTimeOverState state = gameObject.AddComponent<MatchTimeOverState>();
        SetCurrentState(state);
    }

    public void OnGameOver()
    {
        MatchGameOverState state = gameObject.AddComponent<MatchGameOverState>();
        SetCurrentState(state);
    }

    public void OnSuddenDeath()
    {
        MatchSuddenDeathState state = gameObject.AddComponent<MatchSuddenDeathState>();
        SetCurrentState(state);
    }

    public void OnControlsTutorial()
    {
        MatchControlsTutorialState state = gameObject.AddComponent<MatchControlsTutorialState>();
        SetCurrentState(state);
    }

    public void OnMatchControlsSetup()
    {
        MatchControlsSetupState state = gameObject.AddComponent<MatchControlsSetupState>();
        SetCurrentState(state);
    }

    /// <summary>
    /// The end scene plays only when MATCH_END is set and the player won. Every other case goes
    /// straight to game over.
    /// </summary>
    public void OnMatchEnd()
    {
        if ((cutsceneContentMode & MatchCutsceneContentMode.MATCH_END) != 0)
        {
            if (matchData.IsPlayerWin)
            {
                OnPlayMatchEndScene(OnGameOver);
            }
            else
            {
                OnGameOver();
            }
        }
        else
        {
            OnGameOver();
        }
    }

    public void OnTimelinePlayComplete()
    {
        if (TimelinePlayCompleted != null)
        {
            TimelinePlayCompleted();
        }
    }
    #endregion MatchStates

    #region Utility
    /// <summary>
    /// OPPOSITION faces left (negative x); every other side faces right.
    /// </summary>
    public Vector3 GetGoalFacingDirection(MatchSideType sideType)
    {
        return sideType == MatchSideType.OPPOSITION ? Vector3.left : Vector3.right;
    }

	#region Audio
    public void PlayMatchMusic()
    {
		MatchEnvironment environment = MatchEnvironment.CurrentEnvironment;	
        MusicManager musicManager = MusicManager.Instance;
		musicManager.PlayTrack(MusicName.MATCH, musicAudioClip, GameVolumeConstants.matchMusic);
    }

    public void StopMatchMusic()
    {
        MusicManager musicManager = MusicManager.Instance;
        musicManager.StopTrack();
    }
	#endregion Audio

    /// <summary>
    /// NONE and ANY map to NONE. LosingSide relies on this, so with no winner it also returns NONE.
    /// </summary>
    public MatchSideType GetOpponentSideType(MatchSideType sideType)
    {
        if (sideType == MatchSideType.NONE || sideType == MatchSideType.ANY)
        {
            return MatchSideType.NONE;
        }
        return sideType == MatchSideType.OPPOSITION ? MatchSideType.PLAYER : MatchSideType.OPPOSITION;
    }

    public MatchTeamGameData GetTeamGameData(MatchSideType sideType)
    {
        return teamSideData[sideType];
    }

    /// <summary>
    /// A trick needs the character's own trick flag, no active skill, and the team's trick flag.
    /// </summary>
    public bool GetCanCharacterTrick(MatchCharacter character)
    {
        if (!character.isTrickEnabled || character.isSkillActive)
        {
            return false;
        }

        MatchTeamGameData data = teamSideData[character.sideType];
        return data.isTrickEnabled;
    }

    /// <summary>
    /// Same rule as tricks: the character's tackle flag, no active skill, and the team flag.
    /// </summary>
    public bool GetCanCharacterTackle(MatchCharacter character)
    {
        if (!character.isTackleEnabled || character.isSkillActive)
        {
            return false;
        }
        
		MatchTeamGameData data = teamSideData[character.sideType];
        return data.isTackleEnabled;
    }

    /// <summary>
    /// Builds a new list on each call, goalies included.
    /// </summary>
    public List<MatchCharacter> GetTeamCharacters(MatchSideType sideType)
    {
        return characters.FindAll(x => x.sideType == sideType);
    }

    /// <summary>
    /// Only characters that are FieldCharacter instances are returned.
    /// </summary>
    public List<FieldCharacter> GetTeamFieldCharacters(MatchSideType sideType)
    {
        return characters.WhereOfTypeToList<MatchCharacter, FieldCharacter>(x => x.sideType == sideType);
    }

    public List<FieldCharacter> GetTeamBackFieldCharacters(MatchSideType sideType)
    {
        return characters.WhereOfTypeToList<MatchCharacter, FieldCharacter>(x => x.sideType == sideType && x.IsCharacterBackPositionType());
    }

    public List<FieldCharacter> GetTeamFrontFieldCharacters(MatchSideType sideType)
    {
        return characters.WhereOfTypeToList<MatchCharacter, FieldCharacter>(x => x.sideType == sideType && x.IsCharacterForwardPositionType());
    }

    /// <summary>
    /// The type filter runs first because the predicate reads roleType, which FieldCharacter
    /// provides.
    /// </summary>
    public List<FieldCharacter> GetTeamFieldCharacters(MatchSideType sideType, FieldRoleType roleType)
    {
        return characters.OfTypeWhereToList<MatchCharacter, FieldCharacter>(x => x.sideType == sideType && x.roleType == roleType);
    }

    /// <summary>
    /// Returns the first match in spawn order, or null when no character has that side and
    /// position.
    /// </summary>
    public MatchCharacter GetCharacter(MatchSideType sideType, MatchPositionType positionType)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            MatchCharacter character = characters[i];
            if (character.sideType == sideType && character.positionType == positionType)
            {
                return character;
            }
        }
        return null;
    }

    /// <summary>
    /// Only characters from the AIME_HIGH team are matched. The character type is compared through
    /// its integer value across the two enums. ANY matches either side.
    /// </summary>
    public MatchCharacter GetCharacter(PlayerCharacterType characterType, MatchSideType sideType)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            MatchCharacter character = characters[i];

            if (sideType != MatchSideType.ANY && character.sideType != sideType)
            {
                continue;
            }

            if (character.teamType != MatchTeamType.AIME_HIGH)
            {
                continue;
            }

            if ((int)character.characterSettings.characterType == (int)characterType)
            {
                return character;
            }
        }
        return null;
    }

    /// <summary>
    /// The as cast yields null when the goalie-position character is not a GoalieCharacter.
    /// </summary>
    public GoalieCharacter GetGoalie(MatchSideType sideType)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            MatchCharacter character = characters[i];
            if (character.sideType == sideType && character.positionType == MatchPositionType.GOALIE)
            {
                return character as GoalieCharacter;
            }
        }
        return null;
    }

    /// <summary>
    /// The player team is checked first, so it wins if both teams share a type. An unknown team
    /// gives NONE.
    /// </summary>
    public MatchSideType GetSideFromTeam(MatchTeamType teamType)
    {
        if (teamType == matchData.PlayerTeamType)
        {
            return MatchSideType.PLAYER;
        }
        if (teamType == matchData.OpponentTeamType)
        {
            return MatchSideType.OPPOSITION;
        }
        return MatchSideType.NONE;
    }

    public bool GetSideHasBall(MatchSideType sideType)
    {
        return currentBall.currentCharacter != null && currentBall.currentCharacter.sideType == sideType;
    }

    public bool IsCurrentCharacter(MatchCharacter character)
    {
        return currentCharacter == character;
    }

    /// <summary>
    /// Returns the first character in list order whose skill of that type is active.
    /// </summary>
    public bool GetCharacterWithActiveSpecialAbility(MatchCharacterAbilityType specialType, out MatchCharacter specialCharacter)
    {
        foreach (MatchCharacter character in characters)
        {
            if (character.IsSkillActive(specialType))
            {
                specialCharacter = character;
                return true;
            }
        }
        specialCharacter = null;
        return false;
    }

    /// <summary>
    /// A null ignoreCharacter excludes nothing. The result holds characters whose IsPositionField
    /// is true.
    /// </summary>
    public List<MatchCharacter> GetFieldCharacters(MatchCharacter ignoreCharacter = null)
    {
        return characters.WhereToList(x => x.IsPositionField && x != ignoreCharacter);
    }
    #endregion Utility

    #region Properties
    public bool HasCurrentCharacter
    {
        get
        {
            return currentCharacter != null;
        }
    }

    /// <summary>
    /// With no ball, the error is logged with the elapsed match time and the origin is returned
    /// instead.
    /// </summary>
    public Vector3 BallPosition
    {
        get
        {
            if (currentBall == null)
            {
                Debug.LogError("Requesting ball position when destroyed. Match passed time: " + matchData.passedTime);
                return Vector3.zero;
            }
            return currentBall.currentTransform.position;
        }
    }

    public MatchCharacter BallCharacter
    {
        get
        {
            return currentBall.currentCharacter;
        }
    }

    public bool CurrentCharacterHasBall
    {
        get
        {
            return HasCurrentBall && HasCurrentCharacter && currentBall.currentCharacter == currentCharacter;
        }
    }

    public bool CharacterHasBall
    {
        get
        {
            return HasCurrentBall && currentBall.currentCharacter != null;
        }
    }

    public bool HasCurrentBall
    {
        get
        {
            return currentBall != null;
        }
    }

    /// <summary>
    /// Example: forward wall at x = 20 and back wall at x = -20 give a depth of 40.
    /// </summary>
    public float FieldDepth
    {
        get
        {
            Vector3 position = forwardWall.transform.position;
            return position.x - backWall.transform.position.x;
        }
    }

    /// <summary>
    /// Distance along z from the left wall to the right wall.
    /// </summary>
    public float FieldBreadth
    {
        get
        {
            Vector3 position = rightWall.transform.position;
            return position.z - leftWall.transform.position.z;
        }
    }

    public int PlayerScore
    {
        get
        {
            return matchData.sidesInfo[MatchSideType.PLAYER].score;
        }
    }

    public int OpponentScore
    {
        get
        {
            return matchData.sidesInfo[MatchSideType.OPPOSITION].score;
        }
    }

    /// <summary>
    /// The sign is dropped: 3–1 and 1–3 both give 2.
    /// </summary>
    public int ScoreDifference
    {
        get
        {
            return Mathf.Abs(matchData.sidesInfo[MatchSideType.PLAYER].score -
                             matchData.sidesInfo[MatchSideType.OPPOSITION].score);
        }
    }

    /// <summary>
    /// NONE when matchData has no winning side. Otherwise the side follows IsPlayerWin.
    /// </summary>
    public MatchSideType WinningSide
    {
        get
        {
            return matchData.HasWinningSide ? (matchData.IsPlayerWin ? MatchSideType.PLAYER :
                                               MatchSideType.OPPOSITION) : MatchSideType.NONE;
        }
    }

    public MatchSideType LosingSide
    {
        get
        {
            return GetOpponentSideType(WinningSide);
        }
    }

    public MatchSettingData SettingsData
    {
        get
        {
            return matchData.settings;
        }
    }
    #endregion Properties

    #region Behaviour
    /// <summary>
    /// Each character's behaviour lock is released before it gets its default or inactive
    /// behaviour. OnStart calls this with false while subscenes are shown.
    /// </summary>
    public void SetAllCharactersActive(bool active)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            MatchCharacter character = characters[i];
            character.SetBehaviourLockReleased();
            if (active)
            {
                character.SetDefaultBehaviour();
            }
            else
            {
                character.SetBehaviourInactive();
            }
        }
    }
    #endregion Behaviour
}
}
