/*
 * Replays the run-up to the last goal. Startup freezes every character and the ball, shows the
 * replay HUD text, and plays from 4 seconds before the last ball possession to 2 seconds after the
 * goal. Update leaves once playback passes 0.9 of that window or the player clicks, and
 * OnReplayComplete covers playback ending first. TransitionState, run once via
 * isTransitioningState, waits for the transition flag. It then stops playback, resets ball,
 * characters and camera, and waits 1.5 seconds before active play.
 */
using System.Collections.Generic;
using Mode;
using UnityEngine;
using Midavel.Match.Replay;

namespace Midavel.Match
{
	public class MatchGoalReplayState : MatchState, IPauseable
	{
		private ReplayManager replayManager;

		private float replayStartTime;
		private float replayEndTime;

		private bool isTransitioningState;

		private IMotion hudTextFlashMotion;

		public override void Startup ()
		{
			base.Startup ();

			matchManager.pauseManager.RegisterObject(this);

			GameHud hud = matchManager.currentHud;
			hud.HideHud();
			hud.replayInfo.ShowInfo();
			hudTextFlashMotion = hud.replayInfo.GetAnimateInMotion();
			matchManager.motionManager.Add(hudTextFlashMotion, true, true);

			matchManager.SetGoalReplayCameraBehaviour();

			replayManager = ReplayManager.Instance;
			// Example: possession at 10 s and the goal at 14 s give a 6 to 16 s window.
			replayStartTime = replayManager.lastBallPossessionTime - 4;
			replayEndTime = replayManager.lastGoalTime + 2;

			replayManager.BeginReplayPlayback(replayStartTime, replayEndTime);

			replayManager.ReplayComplete += OnReplayComplete;
			
			for(int i = 0; i < matchManager.characters.Count; i++)
			{
				MatchCharacter character = matchManager.characters[i];
				character.SetIsKinematic(true);
				character.SetAnimatorEnabled(false);
				character.SetBodyColliderEnabled(false);
				character.MovementLockStarted();
				character.RotationLockStarted();
				character.SetBehaviourInactive();
			}

			Ball ball = matchManager.currentBall;
			ball.SetIsKinematic(true);
		}

		void Update ()
		{
			for(int i = 0; i < matchManager.characters.Count; i++)
			{
				MatchCharacter character = matchManager.characters[i];
				character.UpdateOutlineWidth();
			}

			if(isTransitioningState)
			{
				return;
			}
			
			float time = replayManager.PlaybackTime;
			float percentage = time.Normalize(replayStartTime, replayEndTime, true);
			if(percentage > 0.9f || Input.GetMouseButtonDown(0))
			{
				TransitionState();
			}
		}

		void OnReplayComplete ()
		{
			// Unsubscribing first keeps a later completion from calling this again.
			replayManager.ReplayComplete -= OnReplayComplete;

			if(!isTransitioningState)
			{
				TransitionState();
			}
		}

		void TransitionState ()
		{
			isTransitioningState = true;

			MatchTransitionFlag transitionFlag = MatchTransitionFlag.Instance;
			transitionFlag.TransitionedOneTime += delegate {
				if(replayManager.isInPlaybackMode)
				{
					replayManager.EndReplayPlayback();
				}
				
				matchManager.ResetBall();
				matchManager.ResetCharacters();
				matchManager.SetCameraToOriginPOV();
				matchManager.SetFollowBallCameraBehaviour();
				for(int i = 0; i < matchManager.characters.Count; i++)
				{
					MatchCharacter character = matchManager.characters[i];
					// Characters stay kinematic here; only animator, colliders, locks and
					// behaviour are restored.
					character.SetIsKinematic(true);
					character.SetAnimatorEnabled(true);
					character.SetBodyColliderEnabled(true);
					character.MovementLockReleased();
					character.RotationLockReleased();
					character.SetBehaviourLockReleased();
					character.ZeroMovement();
				}
				
				Ball ball = matchManager.currentBall;
				ball.SetIsKinematic(false);
				
				matchManager.OnWaitState(1.5f, matchManager.OnPlayActive);
			};
			transitionFlag.SetTransitionState();

			// Removing and nulling the flash motion here keeps Shutdown from removing it a second
			// time.
			if(hudTextFlashMotion != null)
			{
				matchManager.motionManager.Remove(hudTextFlashMotion);
				hudTextFlashMotion = null;
			}

			IMotion hudTextFlashOffMotion = matchManager.currentHud.replayInfo.GetFadeOutMotion();
			matchManager.motionManager.Add(hudTextFlashOffMotion, true, true);
		}

		/// <summary>
		/// Pause and Resume only change playback speed; the component stays enabled.
		/// </summary>
		public void Pause ()
		{
			replayManager.playbackRate = 0;
		}

		public void Resume ()
		{
			replayManager.playbackRate = 1;
		}

		public override void Shutdown ()
		{
			if(ReplayManager.IsAvailable)
			{
				replayManager.ReplayComplete -= OnReplayComplete;
			}

			if(MatchManager.IsAvailable)
			{
				GameHud hud = matchManager.currentHud;
				hud.ShowHud();
				hud.replayInfo.HideInfo();

				if(hudTextFlashMotion != null)
				{
					matchManager.motionManager.Remove(hudTextFlashMotion);
				}

				matchManager.pauseManager.UnregisterObject(this);
			}
		}
	}
}
