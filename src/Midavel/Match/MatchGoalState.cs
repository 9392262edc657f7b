/*
 * Handles the moments after a goal. Startup scores the goal for targetGoal and credits goal and
 * assist stats. It then stages a celebration: scoring field players fall into a formation behind
 * the scorer, the conceding side plays its lose behaviour, and the scoring goalie goes inactive. A
 * player's first goal shows a one-time tutorial, hidden when it completes or after 2 seconds.
 * Update counts to durationTime, then uses the transition flag to go to a goal-reaction scene or
 * straight to the replay.
 */
using System.Collections.Generic;
using UnityEngine;
using Midavel.Match.Tutorial;

namespace Midavel.Match
{
	public class MatchGoalState : MatchState, IPauseable
	{
		public Goal targetGoal;
		public Ball shootBall;

		public float passedTime = 0;
		public float durationTime = 4.0f;

		private bool isTransitioning;

		public override void Startup ()
		{
			base.Startup ();

			matchManager.PlayAudio("Goal Effect");
			matchManager.pauseManager.RegisterObject(this);

			matchManager.currentHud.SetStatsVisible(false);
			matchManager.AddGoalScore(targetGoal);
			matchManager.ClearActivePlayerCharacter();

			shootBall.SetBehaviourGoal();

			Transform goalPostTransform = targetGoal.currentTransform;
			// The goal's sideType is the conceding side, so sideType here is the scoring side.
			MatchSideType sideType = matchManager.GetOpponentSideType(targetGoal.sideType);
			List<FieldCharacter> teamCharacters = matchManager.GetTeamFieldCharacters(sideType);

			MatchCharacter goalCharacter = matchManager.lastShootCharacter;
			// With no recorded shooter, the scoring-side field character closest to the goal
			// becomes the focus but is credited no goal.
			if(goalCharacter == null)
			{
				goalCharacter = MatchCharacterUtil.GetClosestCharacterToPosition<FieldCharacter>(goalPostTransform.position, teamCharacters, null);
			}
			else
			{
				goalCharacter.StatsData.goals++;
			}

			MatchCharacter assistCharacter = matchManager.lastAssistCharacter;
			// An assist counts only on the scorer's side, and it is cleared either way so it
			// cannot carry over to a later goal.
			if(assistCharacter != null && assistCharacter.sideType == goalCharacter.sideType)
			{
				assistCharacter.StatsData.assists++;
			}
			matchManager.lastAssistCharacter = null;

			if(teamCharacters.Count > 0)
			{
				Transform goalCharacterTransform = goalCharacter.currentTransform;

				// Teammates take offsets of 1, 2 and 3 units along negative z relative to the
				// scorer's transform.
				List<Vector3> offsets = new List<Vector3> {
					new Vector3(0, 0, -1),
					new Vector3(0, 0, -2),
					new Vector3(0, 0, -3)
				};

				matchManager.SetFollowCharacterCameraBehaviour(goalCharacter);

				SteeringFormation formation = new SteeringFormation(goalCharacterTransform, offsets, null);
				for(int i = 0; i < matchManager.characters.Count; i++)
				{
					MatchCharacter character = matchManager.characters[i];

					if(!character.IsPositionGoalie)
					{
						FieldCharacter fieldCharacter = character as FieldCharacter;

						if(fieldCharacter.sideType == targetGoal.sideType)
						{
							fieldCharacter.SetBehaviourGoalLose();
						}
						else
						{
							fieldCharacter.SetBehaviourGoalWin(formation, goalCharacter);
						}
					}
					else
					{
						GoalieCharacter goalieCharacter = character as GoalieCharacter;

						if(goalieCharacter.sideType == targetGoal.sideType)
						{
							goalieCharacter.SetBehaviourGoalLose();
						}
						else
						{
							goalieCharacter.SetBehaviourInactive();
						}
					}
				}
			}

			matchManager.currentHud.ShowGoalMessage();

			Player playerCharacter = matchManager.currentPlayer;
			playerCharacter.SetBehaviourInactive();

			if(sideType == MatchSideType.PLAYER)
			{
				PlayerData player = GameData.CurrentPlayer;
				if(!TutorialController.Instance.isPlaying)
				{
					if(!player.ContainsTutorial(GameTutorialId.GOAL_FIRST_TIME))
					{
						TutorialCharacterController tutorialCharacter = matchManager.currentHud.InstantiateTutorialController();
						tutorialCharacter.ShowMessages(GameTutorialId.GOAL_FIRST_TIME, true);
						tutorialCharacter.Completed += delegate {
							tutorialCharacter.Hide(delegate {
								Destroy(tutorialCharacter.gameObject);
							});
						};
						player.AddTutorial(GameTutorialId.GOAL_FIRST_TIME);

						// This is a backup hide after 2 seconds; the null check skips it once
						// Completed has destroyed the dialog object.
						this.DelayedAction(2f, delegate {
							if(tutorialCharacter != null)
							{
								tutorialCharacter.Hide(delegate {
									Destroy(tutorialCharacter.gameObject);
								});
							}
						});
					}
				}
			}
		}

		public void Pause ()
		{
			enabled = false;
		}

		public void Resume ()
		{
			enabled = true;
		}

		void Update ()
		{
			passedTime += Time.deltaTime;
			// isTransitioning makes the handler subscribe only once. With the default 4 s it fires
			// on the first frame past 4 s, and pausing disables Update so counting stops.
			if(passedTime > durationTime && !isTransitioning)
			{
				isTransitioning = true;

				MatchTransitionFlag transitionFlag = MatchTransitionFlag.Instance;
				transitionFlag.TransitionedOneTime += delegate {
					// The reaction scene plays only when its content-mode bit is set and the
					// player's side scored last; both paths end at OnGoalReplay.
					if((matchManager.cutsceneContentMode & MatchCutsceneContentMode.GOAL_REACTION) != 0 && matchManager.LastGoalSide(MatchSideType.PLAYER))
					{
						matchManager.OnPlayMatchGoalReactionScene(matchManager.OnGoalReplay);
					}
					else
					{
						matchManager.OnGoalReplay();
					}
				};
				transitionFlag.SetTransitionState();
			}
		}

		public override void Shutdown ()
		{
			if(MatchManager.IsAvailable && matchManager.pauseManager != null)
			{
				matchManager.pauseManager.UnregisterObject(this);
			}
		}
	}
}
