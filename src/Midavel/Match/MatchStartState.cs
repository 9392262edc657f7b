/*
 * Sets up kickoff. Startup places the camera, starts music, sends a tracking event, fills the HUD
 * scores and clock, and shows the ready message with a header slide-in. It marks the match started
 * and adds the ball at the environment's start spot. Update then waits waitTime before asking for
 * active play.
 */
using UnityEngine;
using Mode;
using Midavel.StartMenu;

namespace Midavel.Match
{
	public class MatchStartState : MatchState, IPauseable
	{
		public float passedTime = 0;
		public float waitTime = 2;

		public override void Startup ()
		{
			base.Startup ();

			matchManager.SetGameCameraBehaviourEnabled(true);

			PlayerMatchData matchData = GameData.CurrentMatch;
			MatchData masterMatchData = matchManager.matchData;
			GameHud hud = matchManager.currentHud;

			if(ApplicationSdkManager.IsAvailable)
			{
				string category = "Match";
				string action = !matchData.isStoryMatch ? "Vs" : "Story";
				string label = string.Empty;
				long value = matchData.matchId;
				ApplicationSdkManager.SendEventTracking(category, action, label, value);
			}

			matchManager.SetCameraToOriginPOV();
			matchManager.PlayMatchMusic();
			matchManager.pauseManager.RegisterObject(this);

			int minute;
			int second;
			MatchUtil.GetTime(masterMatchData.RemainTime, out minute, out second);
			hud.SetScore(MatchSideType.PLAYER, matchManager.PlayerScore);
			hud.SetScore(MatchSideType.OPPOSITION, matchManager.OpponentScore);
			hud.SetTime(minute, second, false);
			// MotionManager comes from this state's own GameObject, not from matchManager.
			MotionManager motionManager = GetComponent<MotionManager>();

			hud.ShowReadyMessage();
			PositionMotion headerAnimateInMotion = hud.GetHeaderInfoAnimateInMotion();
			GroupMotion animateInGroupMotion = new GroupMotion();
			animateInGroupMotion.Add(headerAnimateInMotion);
			// Controls become active only after the header slide-in finishes.
			animateInGroupMotion.onComplete += delegate {
				hud.controlContainerObject.SetActive(true);
			};
			motionManager.Add(animateInGroupMotion, true, true);

			matchData.hasStarted = true;
			matchManager.AddBall(MatchEnvironment.CurrentEnvironment.ballStartPosition, true);
		}

		void Update ()
		{
			passedTime += Time.deltaTime;
			// The default is 2 s; pausing disables the component, so the wait stops counting.
			if(passedTime > waitTime)
			{
				matchManager.OnPlayActive();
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

		public override void Shutdown ()
		{
			if(MatchManager.IsAvailable && matchManager.pauseManager != null)
			{
				matchManager.pauseManager.UnregisterObject(this);
			}
		}
	}
}
