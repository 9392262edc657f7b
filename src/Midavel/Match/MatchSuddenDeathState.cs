/*
 * Runs overtime after a drawn match. Startup marks play active, shows the sudden-death message,
 * sends a tracking event and listens for GoalChanged. Update keeps advancing passedTime and shows
 * OverPassedTime on the clock. A goal clears isPlayActive and sets isGoalScored.
 */
using UnityEngine;
using Midavel.Match.Tutorial;

namespace Midavel.Match
{
	public class MatchSuddenDeathState : MatchState, IPauseable
	{
		private void Update ()
		{
			MatchData matchData = matchManager.matchData;
			matchData.passedTime += Time.deltaTime;
			
			GameHud hud = matchManager.currentHud;

			int minute;
			int second;
			MatchUtil.GetTime(matchData.OverPassedTime, out minute, out second);
			hud.SetTime(minute, second, true);
		}


		public bool isGoalScored;

		public override void Startup ()
		{
			base.Startup ();

			matchManager.isPlayActive = true;
			matchManager.PlayAudio("Sudden Death");
			GameData gameData = GameData.Instance;
			PlayerMatchData matchData = gameData.currentMatch;

			matchManager.pauseManager.RegisterObject(this);
			matchManager.GoalChanged += OnGoalChanged;

			matchManager.currentHud.ShowSuddenDeathMessage();

			if(ApplicationSdkManager.IsAvailable)
			{
				ApplicationSdkManager.SendEventTracking("Match", !matchData.isStoryMatch ? "Vs" : "Story", "Sudden Death", matchData.matchId);
			}
		}

		/// <summary>
		/// Pause and Resume toggle isPlayActive along with the component, so a paused sudden death
		/// reports play as inactive.
		/// </summary>
		public void Pause ()
		{
			matchManager.isPlayActive = false;
			enabled = false;
		}

		public void Resume ()
		{
			matchManager.isPlayActive = true;
			enabled = true;
		}

		void OnGoalChanged ()
		{
			matchManager.isPlayActive = false;
			isGoalScored = true;
		}
		
		public override void Shutdown ()
		{
			matchManager.isPlayActive = false;

			if(MatchManager.IsAvailable)
			{
				matchManager.GoalChanged -= OnGoalChanged;

				if(matchManager.pauseManager != null)
				{
					matchManager.pauseManager.UnregisterObject(this);
				}
			}
		}
	}
}
