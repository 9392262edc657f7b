/*
 * Starts the game and waits for it to route to Game Intro Scene, then drives the persistent
 * SceneLoader through the frame loop. The tests cover full loads behind the fact message, additive
 * subscenes and the OnSceneLoaded and OnSceneUnloadedPersist events. They also check the awaiters
 * and initiators a loaded scene holds. Errors the loader logs are checked through loggedErrors.
 */
using System;
using System.Linq;
using Midavel;
using Midavel.Match;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Scene loading: SceneLoader's full loads behind the loading message with an
	/// interesting fact, its additive subscenes, OnSceneLoaded, and the scene's SceneLoadAwaiters and
	/// SceneLoadInitiator waiting on it.
	/// </summary>
	public class SceneLoadingTests : GameTest
	{
		static string ActiveScene => SceneManager.GetActiveScene().name;

		/// <summary>The game started and routed to its first scene, with the persistent SceneLoader.</summary>
		static SceneLoader StartAndRoute()
		{
			StartGame();
			Assert.Equal("Game Intro Scene", PlayerRun.RunToNextScene());
			return SceneLoader.Instance;
		}

		[Fact]
		public void AFullLoadShowsAFactLoadsTheSceneOnceAndHidesTheMessageExceptForAMatch()
		{
			SceneLoader loader = StartAndRoute();
			PlayerData player = GameData.CurrentPlayer;
			int loadedEvents = 0;
			loader.OnSceneLoaded += () => loadedEvents++;

			loader.GoToStartMenu();
			// A second full load asked for while one runs is dropped.
			loader.GoToTraining();
			Assert.True(EngineLoop.RunUntil(() => loader.messageShown, 120));

			// The message covers the screen with a fact, now viewed, before the scene changes.
			Assert.False(loader.sceneVisible);
			Assert.True(loader.messageObject.activeSelf && loader.factText.enabled);
			// Single throws unless exactly one fact's message matches the shown text, so the shown
			// fact is identified without doubt.
			GameInterestingFactData fact = GameData.Instance.interestingFacts.Single(x => x.message == loader.factText.text);
			Assert.Equal(1, player.GetFact(fact.factId).viewCount);
			// The old scene is still active, so the message went up before the switch.
			Assert.Equal("Game Intro Scene", ActiveScene);

			Assert.True(EngineLoop.RunUntil(() => !loader.isLoading && !loader.messageShown, 600));
			Assert.Equal("Start Menu Scene", ActiveScene);
			Assert.True(loader.sceneVisible && !loader.messageObject.activeSelf);
			// Two loads were asked for, but the event fired once, so the second request never ran.
			Assert.Equal(1, loadedEvents);

			loader.GoToMatch();
			Assert.True(EngineLoop.RunUntil(() => !loader.isLoading, 600));
			EngineLoop.RunFrames(60);
			// The match scene is active, but the message is still up 60 frames after loading ends.
			// The load event count has not moved.
			Assert.Equal("Wasteland Match Scene", ActiveScene);
			Assert.True(loader.messageShown);
			Assert.Equal(1, loadedEvents);
		}

		[Fact]
		public void SubscenesLoadOnTopOfTheSceneOnceEachAndUnloadByName()
		{
			SceneLoader loader = StartAndRoute();
			// An object of the intro scene. Unity's bool conversion of it turns false once it is
			// destroyed, so the checks below show that additive loads and unloads leave the scene
			// alone.
			var sceneObject = new GameObject("Intro Object");

			loader.LoadCutscene();
			// Asked for back to back, both subscenes load.
			loader.LoadBanter(false);
			Assert.True(EngineLoop.RunUntil(() => !loader.isLoading && !loader.messageShown, 600));
			Assert.True(loader.IsCurrentSubscene("Cutscene Scene") && loader.IsCurrentSubscene("Banter Scene"));
			Assert.Equal("Game Intro Scene", ActiveScene);
			Assert.True(sceneObject);

			loader.LoadCutscene(false);
			// Loading a subscene that is already present starts no load and logs an error instead.
			Assert.False(loader.isLoading);
			Assert.Equal(new[] { "Subscene already loaded: Cutscene Scene" }, loggedErrors);

			int unloadedEvents = 0;
			loader.OnSceneUnloadedPersist += () => unloadedEvents++;
			loader.UnloadAllSubscenes();
			Assert.True(EngineLoop.RunUntil(() => !loader.isUnloading, 60));
			Assert.False(loader.IsCurrentSubscene("Cutscene Scene") || loader.IsCurrentSubscene("Banter Scene"));
			// The persistent unload event fires once for each subscene dropped.
			Assert.Equal(2, unloadedEvents);
			Assert.True(sceneObject);
		}

		[Fact]
		public void AFullLoadDropsTheSubscenesItReplacesSoTheyLoadAgainLater()
		{
			SceneLoader loader = StartAndRoute();

			loader.LoadCutscene(false);
			Assert.True(EngineLoop.RunUntil(() => !loader.isLoading, 600));
			loader.GoToStartMenu();
			Assert.True(EngineLoop.RunUntil(() => !loader.isLoading && !loader.messageShown, 600));
			Assert.False(loader.IsCurrentSubscene("Cutscene Scene"));

			// After the full load the subscene is no longer tracked, so loading it again logs no
			// "already loaded" error.
			loader.LoadCutscene(false);
			Assert.True(EngineLoop.RunUntil(() => !loader.isLoading, 600));
			Assert.True(loader.IsCurrentSubscene("Cutscene Scene"));
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void TheLoadWaitsForTheScenesAwaiterAndTheInitiatorForTheSceneToShow()
		{
			SceneLoader loader = StartAndRoute();
			DelayAwaiter awaiter = null;
			SceneLoadInitiator initiator = null;
			int loadCompleted = 0, initialized = 0;
			// The handler builds the objects that the Training Scene would hold, as soon as the
			// scene has loaded.
			loader.OnSceneLoaded += () =>
			{
				// The objects the Training Scene holds.
				awaiter = Build<DelayAwaiter>();
				awaiter.SceneLoadCompleted += () => loadCompleted++;
				initiator = Build<SceneLoadInitiator>();
				initiator.Subscribe(() => initialized++);
			};

			loader.GoToTraining();
			Assert.True(EngineLoop.RunUntil(() => awaiter != null, 600));
			// Time at which the scene's objects exist. The loader must then wait out the awaiter's
			// delay before it stops loading.
			float sceneLoadedAt = Time.time;
			Assert.True(EngineLoop.RunUntil(() => !loader.isLoading, 600));

			Assert.True(Time.time - sceneLoadedAt >= awaiter.durationTime);
			Assert.Equal(1, loadCompleted);
			// Subscribers of the initiator are not called while the scene is still hidden.
			Assert.Equal(0, initialized);
			Assert.True(EngineLoop.RunUntil(() => loader.sceneVisible, 600));
			EngineLoop.Step();
			Assert.Equal(1, initialized);
			// A subscriber added after the scene shows is called at once.
			initiator.Subscribe(() => initialized++);
			Assert.Equal(2, initialized);
		}

		[Fact]
		public void EveryMatchSceneNameIsOneTheLoaderKeepsTheMessageFor()
		{
			// A bare loader is enough, since only its scene-name check is used. Every
			// environment's scene name except NONE's counts as a match.
			SceneLoader loader = Build<SceneLoader>();
			foreach (MatchEnvironmentType environment in Enum.GetValues(typeof(MatchEnvironmentType)))
			{
				loader.currentScene = StringsManager.GetMatchSceneName(environment);
				Assert.Equal(environment != MatchEnvironmentType.NONE, loader.IsCurrentSceneMatch());
			}
		}
	}
}
