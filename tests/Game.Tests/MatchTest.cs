using System.Collections.Generic;
using System.Linq;
using Midavel;
using Midavel.Match;
using Midavel.Match.Replay;
using Midavel.Match.Tutorial;
using Mode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Base of the tests that play a match: the game started with a new story player, routed
	/// to the match scene as the story hub does, and the match scene's objects built from
	/// placeholders, as the scene asset would hold them.
	/// </summary>
	public abstract class MatchTest : DialogueTest
	{
		/// <summary>The coach prefab's level tables: one strategy for each level from -2 to 2.</summary>
		protected static readonly Dictionary<int, DefensiveCoachStrategyType> DefenseByLevel = new Dictionary<int, DefensiveCoachStrategyType>
		{
			{ -2, DefensiveCoachStrategyType.GOALIE_DEFENSE }, { -1, DefensiveCoachStrategyType.EXTRA_DEFENSE },
			{ 0, DefensiveCoachStrategyType.BALANCED }, { 1, DefensiveCoachStrategyType.MAN_ON_MAN }, { 2, DefensiveCoachStrategyType.ATTACK }
		};

		protected static readonly Dictionary<int, OffensiveCoachStrategyType> OffenseByLevel = new Dictionary<int, OffensiveCoachStrategyType>
		{
			{ -2, OffensiveCoachStrategyType.POSSESSION_BALL }, { -1, OffensiveCoachStrategyType.PROTECT_THE_PLAYER },
			{ 0, OffensiveCoachStrategyType.BALANCED }, { 1, OffensiveCoachStrategyType.SWITCH_ATTACK }, { 2, OffensiveCoachStrategyType.DESPERATION }
		};

		/// <summary>
		/// Starts a new story game at the level and loads its match as the story hub's Next Match
		/// does. The test mode's character flags are left off: characters are prefabs loaded from
		/// Resources, which holds nothing here, and only the player team's have a stand-in (with
		/// PLAYERS and FOUR_PER_SIDE). Without NORMAL_LENGTH_GAME the match lasts 10 s. Returns
		/// once the match manager has started the match.
		/// </summary>
		protected static MatchManager StartStoryMatch(int level, MatchContentTestMode testMode = 0, bool replayEnabled = false)
		{
			var configuration = ScriptableObject.CreateInstance<ConfigurationData>();
			configuration.forceCreateNewPlayer = true;
			configuration.startingLevel = level;
			configuration.matchTestMode = testMode;
			StartGame(configuration);
			EngineLoop.Step();
			return LoadStoryMatch(replayEnabled);
		}

		/// <summary>The current player's story match, loaded as the story hub's Next Match does.</summary>
		protected static MatchManager LoadStoryMatch(bool replayEnabled = false)
		{
			return LoadMatch(GameModeType.STORY, replayEnabled);
		}

		/// <summary>The current player's match of the mode, loaded as the story hub or VS setup does.</summary>
		protected static MatchManager LoadMatch(GameModeType mode, bool replayEnabled = false)
		{
			GameData.Instance.ApplyMatch(mode);
			SceneLoader.Instance.GoToMatch();
			Assert.True(EngineLoop.RunUntil(() => SceneLoader.Instance.IsCurrentSceneMatch() && SceneManager.GetActiveScene().name == SceneLoader.Instance.currentScene, 300), "the match scene did not load");

			MatchManager matchManager = BuildMatchScene();
			matchManager.replayEnabled = replayEnabled;
			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) != null, 300), "the match did not start");
			return matchManager;
		}

		/// <summary>
		/// The match scene: its managers, HUD, camera, environment with walls, goals and flag, and
		/// the player team's formation and character prefabs.
		/// </summary>
		static MatchManager BuildMatchScene()
		{
			Build<Camera>("Main Camera").gameObject.tag = "MainCamera";
			Build<Midavel.Match.Player>();
			Build<MatchResourceManager>();
			Build<MatchAbilityManager>();
			Build<ReplayManager>();
			Build<TutorialController>();
			Build<MatchTransitionFlag>();

			GameHud hud = Build<GameHud>();
			hud.motionManager = hud.gameObject.AddComponent<MotionManager>();
			hud.playerStats.gameObject.AddComponent<MotionManager>();
			hud.TutorialCharacterControllerPrefab = TutorialGuidePrefab();
			hud.GameOverMessagePrefab = Build<UIGameOverMessage>("Game Over Message", true).gameObject;

			MatchPrefabManager prefabManager = Build<MatchPrefabManager>();
			prefabManager.BallPrefab = BallPrefab().gameObject;
			prefabManager.MatchControlsSetupPrefab = Build<UIMatchControlsSetup>("Controls Setup", true);
			prefabManager.MatchControlsSetupPrefab.gameObject.AddComponent<MotionManager>();
			prefabManager.PlayerFormationPrefab = Build<MatchFormation>("Formation", true);
			foreach (MatchPositionType position in System.Enum.GetValues(typeof(MatchPositionType)))
			{
				MatchFormationPoint point = new GameObject(position + " Point").AddComponent<MatchFormationPoint>();
				point.positionType = position;
				point.transform.SetParent(prefabManager.PlayerFormationPrefab.transform, false);
			}
			GameObject characterPrefab = CharacterPrefab();
			foreach (MatchCharacterType type in System.Enum.GetValues(typeof(MatchCharacterType)))
			{
				prefabManager.CharacterTeamPrefabs.Add(new MatchPrefabManager.MatchCharacterTeamPrefab(MatchTeamType.AIME_HIGH, type, characterPrefab));
			}

			MatchCoach coachPrefab = Build<MatchCoach>("Coach", true);
			coachPrefab.autoStrategyEnabled = true;
			coachPrefab.defenseStrategyLevels = DefenseByLevel.Select(x => new MatchCoach.DefenseStrategyLevel { level = x.Key, strategies = new[] { x.Value } }).ToArray();
			coachPrefab.offenseStrategyLevels = OffenseByLevel.Select(x => new MatchCoach.OffenseStrategyLevel { level = x.Key, strategies = new[] { x.Value } }).ToArray();
			Build<MatchCoachManager>().CoachPrefab = coachPrefab;

			MatchEnvironment environment = Build<MatchEnvironment>();
			environment.gameObject.AddComponent<MotionManager>();
			foreach (MatchWallType type in new[] { MatchWallType.LEFT, MatchWallType.RIGHT, MatchWallType.FRONT, MatchWallType.BACK })
			{
				MatchWall wall = Build<MatchWall>(type + " Wall");
				wall.wallType = type;
				wall.transform.SetParent(environment.transform, false);
			}
			foreach (MatchSideType side in new[] { MatchSideType.PLAYER, MatchSideType.OPPOSITION })
			{
				Build<Goal>(side + " Goal").sideType = side;
			}

			// The manager's AudioPlayer sits beside it and has read its clips before the match starts.
			AudioPlayer audioPlayer = Build<AudioPlayer>("Match Manager");
			audioPlayer.audioClips = new List<AudioClipItem>();
			audioPlayer.gameObject.AddComponent<MotionManager>();
			MatchManager matchManager = audioPlayer.gameObject.AddComponent<MatchManager>();
			matchManager.sceneContainer = new GameObject("Scene Container");
			matchManager.cameraOriginPOV = new GameObject("Camera Origin POV").transform;
			matchManager.cameraCutscenePOV = new GameObject("Camera Cutscene POV").transform;
			matchManager.musicAudioClip = new AudioClip();
			return matchManager;
		}

		/// <summary>
		/// A character prefab of the player's team: its body, animator, face, audio, two colliders,
		/// skinned mesh and the attach points the character finds by name.
		/// </summary>
		static GameObject CharacterPrefab()
		{
			CharacterFaceController face = Build<CharacterFaceController>("Character", true);
			GameObject prefab = face.gameObject;
			prefab.AddComponent<Animator>();
			prefab.AddComponent<Rigidbody>();
			prefab.AddComponent<AudioPlayer>().audioClips = new List<AudioClipItem>();
			prefab.AddComponent<SphereCollider>();
			prefab.AddComponent<SphereCollider>();
			foreach (string point in new[] { "feetContainer", "LeftFootPoint", "RightFootPoint", "LeftHandAttackPoint", "RightHandAttackPoint" })
			{
				new GameObject(point).transform.SetParent(prefab.transform, false);
			}
			return prefab;
		}

		/// <summary>The ball prefab: a tagged body with its two sphere colliders and its effects.</summary>
		static Ball BallPrefab()
		{
			Ball ball = Build<Ball>("Ball", true);
			ball.gameObject.tag = "Ball";
			ball.gameObject.AddComponent<Rigidbody>();
			ball.gameObject.AddComponent<SphereCollider>();
			ball.gameObject.AddComponent<SphereCollider>();
			ball.gameObject.AddComponent<AudioPlayer>().audioClips = new List<AudioClipItem>();
			ball.gameObject.AddComponent<ReplayObject>();
			// Nobody holds the ball in the prefab.
			Object.DestroyImmediate(ball.currentCharacter.gameObject);
			ball.currentCharacter = null;
			ball.PulseColorEffectPrefab = Build<BallPulseEffect>("Pulse Effect", true).gameObject;
			ball.PulseColorEffectPrefab.AddComponent<MeshRenderer>();
			ball.BlinkColorEffectPrefab = Build<BallBlinkEffect>("Blink Effect", true).gameObject;
			ball.BlinkColorEffectPrefab.AddComponent<MeshRenderer>();
			return ball;
		}

		/// <summary>The state the manager runs (the last one added; a replaced one is gone at the frame's end).</summary>
		protected static MatchState CurrentState(MatchManager matchManager)
		{
			return matchManager.GetComponentsInChildren<MatchState>().LastOrDefault();
		}

		/// <summary>
		/// The ball in play enters the goal of the side: physics reports it to the goal's trigger.
		/// </summary>
		protected static void BallEntersGoal(MatchManager matchManager, MatchSideType goalSide)
		{
			Goal goal = matchManager.GetGoal(goalSide);
			goal.OnTriggerStay(matchManager.currentBall.currentCollider);
		}

		MatchTransitionFlagState playedTransition;

		/// <summary>
		/// Waits for the transition flag to start a new wipe and plays its animation to the event
		/// that calls OnTransition (the animator runs no clips here).
		/// </summary>
		protected void PlayFlagTransition()
		{
			MatchTransitionFlag flag = MatchTransitionFlag.Instance;
			Assert.True(EngineLoop.RunUntil(() => flag.currentState is MatchTransitionFlagTransitionState && flag.currentState != playedTransition, 900), "the transition flag did not start");
			playedTransition = flag.currentState;
#pragma warning disable 618
			flag.OnTransition();
#pragma warning restore 618
		}

		/// <summary>
		/// A goal into the side's goal, then its celebration, transition and the wait before play
		/// resumes (replays off), until the match is back in play or has moved on.
		/// </summary>
		protected void ScoreAndPlayOn(MatchManager matchManager, MatchSideType goalSide)
		{
			BallEntersGoal(matchManager, goalSide);
			Assert.IsType<MatchGoalState>(CurrentState(matchManager));
			PlayFlagTransition();
			Assert.True(EngineLoop.RunUntil(() => !(CurrentState(matchManager) is MatchWaitState), 600), "play did not resume");
		}
	}
}
