/*
 * Runs a scripted tutorial as a scene singleton. SetAllTutorialSteps fills the active list, and
 * Play resets those steps and starts the first. NextStep and SkipStep shut down the current step,
 * then start a later one after the HUD's step-complete stamp animation finishes. Finishing the
 * last step, or calling Stop, restores the main character's normal tackle and attack flags and
 * hides the tutorial HUD. It then starts a match transition whose one-time callback deactivates
 * the player and raises TutorialComplete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match.Tutorial
{
	/// <summary>
	/// Tutorial controller is used to guide player through Midavel tutorial.
	/// </summary>
	public class TutorialController : MonoBehaviour
	{
		/// <summary>
		/// Set by Play and cleared during completion. On the animated path it stays true until the
		/// panel animation ends, and while it is true, Play does nothing.
		/// </summary>
		public bool isPlaying;
		/// <summary>
		/// This is an index into activeTutorialSteps, not into tutorialSteps.
		/// </summary>
		public int currentTutorialStep;
		/// <summary>
		/// This is the serialized source list. SetAllTutorialSteps reads indices 0 through 6 from
		/// it, so it needs at least seven entries.
		/// </summary>
		public List<TutorialStep> tutorialSteps;
		public TutorialPositionMarker PositionMarkerPrefab;

		public event Action TutorialComplete;

		/// <summary>
		/// These are runtime references assigned elsewhere. mainCharacter must be set before Play,
		/// which dereferences it.
		/// </summary>
		[NonSerialized] public MatchCharacter mainCharacter;
		[NonSerialized] public MatchCharacter secondaryCharacter;
		[NonSerialized] public MatchCharacter opponentFieldCharacter;
		[NonSerialized] public GoalieCharacter opponentGoalieCharacter;

		[NonSerialized] public bool chargingTheBallStep;
		[NonSerialized] public bool trickStep;

		private static TutorialController instance;

		/// <summary>
		/// The controller is found in the scene on first access and then cached.
		/// </summary>
		public static TutorialController Instance
		{
			get
			{
				if( instance == null )
				{
					instance = FindObjectOfType<TutorialController>();
				}
				return instance;
			}
		}

		/// <summary>
		/// This reads only the cached field, so it stays false until Instance has been read once,
		/// even if a controller exists in the scene.
		/// </summary>
		public static bool IsAvailable { get { return ( instance != null ); } }

		/// <summary>
		/// These are the steps actually run. The list stays empty until SetAllTutorialSteps, and
		/// Play does nothing while it is empty.
		/// </summary>
		private List<TutorialStep> activeTutorialSteps = new List<TutorialStep>();

		public void SetAllTutorialSteps()
		{
			activeTutorialSteps.Clear();
			// The bound is inclusive, so seven steps are copied, indices 0 through 6.
			for( int i = 0; i <= 6; i++ )
			{
				activeTutorialSteps.Add( tutorialSteps[i] );
			}
		}

		public void Play()
		{
			// if already playing or no steps available, then bail
			if( isPlaying || activeTutorialSteps.Count == 0 ) { return; }

			// reset all tutorial step data
			int i;
			TutorialStep tutorialStep;
			for( i = 0; i < activeTutorialSteps.Count; i++ )
			{
				tutorialStep = activeTutorialSteps[i];
				// Null entries are skipped during the reset.
				if( tutorialStep == null ) { continue; }
				tutorialStep.ResetStep();
			}

			// Tutorial mode enables true trick tackles and makes the main character unattackable.
			// OnTutorialComplete reverses both.
			mainCharacter.isTrueTrickTackleEnabled = true;
			mainCharacter.isAttackable = false;

			currentTutorialStep = 0;

			GameHud gameHud = MatchManager.Instance.currentHud;
			gameHud.SetTutorialVisible( true, true );

			isPlaying = true;

			// start first tutorial step
			TutorialStep newTutorialStep = activeTutorialSteps[currentTutorialStep];
			newTutorialStep.Startup();
		}

		public void NextStep()
		{
			// The current step shuts down immediately, but the next one starts only in the stamp
			// animation's callback.
			TutorialStep currentStep = activeTutorialSteps[currentTutorialStep];
			// Shutdown the current step
			currentStep.Shutdown();

			currentTutorialStep++;
			if( activeTutorialSteps.Count > currentTutorialStep )
			{
				// more steps to go
				// Setup new step
				Action onStampComplete = delegate
				{
					// The closure reads currentTutorialStep when the animation finishes, not when
					// the closure is created.
					TutorialStep newTutorialStep = activeTutorialSteps[currentTutorialStep];
					newTutorialStep.Startup();
				};

				GameHud gameHud = MatchManager.Instance.currentHud;
				gameHud.tutorialInfo.AnimateOutPanel( UITutorialInfo.TutorialPanelStampType.STEP_COMPLETE, onStampComplete );
			}
			else
			{
				// all done
				OnTutorialComplete( true );
			}
		}

		public void SkipStep()
		{
			TutorialStep currentStep = activeTutorialSteps[currentTutorialStep];
			// Shutdown the current step
			currentStep.Shutdown();

			// Advancing by two skips the following step. With 7 steps, index 4 lands on 6, while
			// index 5 reaches 7, which equals Count and completes the tutorial.
			currentTutorialStep += 2;
			if( activeTutorialSteps.Count > currentTutorialStep )
			{
				// more steps to go
				// Setup new step
				Action onStampComplete = delegate
				{
					TutorialStep newTutorialStep = activeTutorialSteps[currentTutorialStep];
					newTutorialStep.Startup();
				};

				GameHud gameHud = MatchManager.Instance.currentHud;
				gameHud.tutorialInfo.AnimateOutPanel( UITutorialInfo.TutorialPanelStampType.STEP_COMPLETE, onStampComplete );
			}
			else
			{
				// all done
				OnTutorialComplete( true );
			}
		}

		public void Stop()
		{
			if( !isPlaying ) { return; }

			// Shut down current tutorial step
			TutorialStep tutorialStep = activeTutorialSteps[currentTutorialStep];
			tutorialStep.Shutdown();

			// The index is reset before completion, so GetTutorialProgressText reads "1 of N"
			// afterwards.
			currentTutorialStep = 0;

			OnTutorialComplete( false );
		}

		private void OnTutorialComplete( bool animateOut )
		{
			MatchManager matchManager = MatchManager.Instance;
			Player player = matchManager.currentPlayer;
			mainCharacter.isTrueTrickTackleEnabled = false;
			mainCharacter.isAttackable = true;
			GameHud gameHud = matchManager.currentHud;

			// animateOut is true when NextStep or SkipStep finishes the last step and false for
			// Stop. The non-animated path destroys any current panel immediately instead of
			// stamping it.
			if( animateOut )
			{
				Action onComplete = delegate
				{
					gameHud.SetTutorialVisible( false, true );
					isPlaying = false;

					// Transition animation into game mode
					MatchTransitionFlag matchTransitionFlag = MatchTransitionFlag.Instance;
					// The handler is subscribed before SetTransitionState is called, so it is in
					// place when the transition starts. The player is deactivated and listeners
					// are notified only when TransitionedOneTime fires.
					matchTransitionFlag.TransitionedOneTime += () =>
					{
						player.SetBehaviourInactive();

						// Fire tutorial completed event
						if( TutorialComplete != null )
						{
							TutorialComplete();
						}
					};

					matchTransitionFlag.SetTransitionState();
				};

				gameHud.tutorialInfo.AnimateOutPanel( UITutorialInfo.TutorialPanelStampType.TRAINING_COMPLETE, onComplete );
			}
			else
			{
				gameHud.SetTutorialVisible( false, true );
				if( gameHud.tutorialInfo.HasCurrentPanel )
				{
					Destroy( gameHud.tutorialInfo.currentPanel.gameObject );
					gameHud.tutorialInfo.currentPanel = null;
				}
				isPlaying = false;

				// Transition animation into game mode
				MatchTransitionFlag matchTransitionFlag = MatchTransitionFlag.Instance;
				matchTransitionFlag.TransitionedOneTime += () =>
				{
					player.SetBehaviourInactive();

					// Fire tutorial completed event
					if( TutorialComplete != null )
					{
						TutorialComplete();
					}
				};

				matchTransitionFlag.SetTransitionState();
			}
		}

		public TutorialPositionMarker CreateTutorialPositionMarker( Vector3 position )
		{
			TutorialPositionMarker tutorialPositionMarker;
			tutorialPositionMarker = Instantiate( PositionMarkerPrefab );
			// Instantiate keeps the prefab's own position, and this adds to it, so that position
			// acts as an offset. For example, a prefab at (0,1,0) with position (5,0,3) ends up at
			// (5,1,3).
			tutorialPositionMarker.currentTransform.position += position;
			return tutorialPositionMarker;
		}

		public TutorialPositionMarker CreateTutorialPositionMarker( Transform attachTarget )
		{
			TutorialPositionMarker tutorialPositionMarker;
			tutorialPositionMarker = Instantiate( PositionMarkerPrefab );
			// No position is set here. The marker is given the transform to attach to instead.
			tutorialPositionMarker.attachTarget = attachTarget;
			return tutorialPositionMarker;
		}

		public string GetTutorialProgressText()
		{
			// The count is one-based for display: index 2 with 7 steps gives "3 of 7".
			return string.Format( "{0} of {1}", currentTutorialStep + 1, activeTutorialSteps.Count );
		}
	}
}
