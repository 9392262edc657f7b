/*
 * Runs live play. Startup releases behaviour locks, picks an active player or a ball-following
 * camera, restarts replay recording, animates spectator flags in and sets isPlayActive. Update
 * advances the match clock, shows the remaining time and calls OnTimeOver once the clock reaches
 * matchTime. Shutdown clears isPlayActive and animates the flags out.
 */
using System.Collections.Generic;
using UnityEngine;
using Mode;
using Midavel.Match.Replay;

namespace Midavel.Match
{
	public class MatchPlayActiveState : MatchState, IPauseable
	{
		public override void Startup ()
		{
			base.Startup ();

			matchManager.pauseManager.RegisterObject(this);

			List<MatchCharacter> matchCharacters = matchManager.characters;
			for(int i = 0; i < matchCharacters.Count; i++)
			{
				MatchCharacter character = matchCharacters[i];
				character.SetBehaviourLockReleased();
				character.SetDefaultBehaviour();
			}

			List<MatchCharacter> teamPlayers = matchManager.GetTeamCharacters(MatchSideType.PLAYER);
			// The player-side character nearest the ball spot is chosen only when test mode has
			// HAS_ACTIVE_PLAYER and the team is not empty.
			if((matchManager.contentTestMode & MatchContentTestMode.HAS_ACTIVE_PLAYER) != 0 && teamPlayers.Count > 0)
			{
				PlayerFieldCharacter activePlayer = MatchCharacterUtil.GetClosestCharacterToPosition<MatchCharacter>(MatchEnvironment.CurrentEnvironment.ballStartPosition, teamPlayers, null) as PlayerFieldCharacter;
				matchManager.SetActivePlayerCharacter(activePlayer);
			}
			else
			{
				matchManager.SetFollowBallCameraBehaviour();
			}

			Player playerCharacter = matchManager.currentPlayer;
			playerCharacter.SetBehaviourActive();

			if(matchManager.replayEnabled)
			{
				ReplayManager replayManager = ReplayManager.Instance;
				// Recording restarts from empty each time play resumes, so a goal replay only
				// covers play since this restart.
				replayManager.ClearReplayData();
				replayManager.isRecording = true;
			}

			MatchSpectatorForegroundFlagContainer container = MatchSpectatorForegroundFlagContainer.Instance;
			if(container != null)
			{
				IMotion animateInMotion = container.GetAnimateInMotion();
				matchManager.motionManager.Add(animateInMotion, true, true);
			}

			matchManager.PlayAudio("Match Start Play");

			matchManager.isPlayActive = true;
		}

		public void Pause ()
		{
			enabled = false;
		}

		public void Resume ()
		{
			enabled = true;
		}

		void Update()
		{
			MatchData matchData = matchManager.matchData;
			matchData.passedTime += Time.deltaTime;

			// Clamping makes the equality check below exact. With matchTime 180, 179.99 plus a
			// 0.02 frame becomes 180 and triggers OnTimeOver.
			if(matchData.passedTime > matchData.matchTime)
			{
				matchData.passedTime = matchData.matchTime;
			}

			GameHud hud = matchManager.currentHud;

			int minute;
			int second;
			MatchUtil.GetTime(matchData.RemainTime, out minute, out second);
			hud.SetTime(minute, second, true);

			if(matchData.passedTime == matchData.matchTime)
			{
				matchManager.OnTimeOver();
			}
		}

		public override void Shutdown ()
		{
			if(MatchManager.IsAvailable)
			{
				matchManager.isPlayActive = false;
				matchManager.pauseManager.UnregisterObject(this);
			}

			MatchSpectatorForegroundFlagContainer container = MatchSpectatorForegroundFlagContainer.Instance;
			if(container != null)
			{
				IMotion animateOutMotion = container.GetAnimateOutMotion();
				matchManager.motionManager.Add(animateOutMotion, true, true);
			}
		}
	}
}
