/*
 * At time-up, a match without a winning side goes to sudden death; otherwise the match ends once
 * the transition flag fires.
 */
using UnityEngine;

namespace Midavel.Match
{
	public class MatchTimeOverState : MatchState
	{
		public override void Startup ()
		{
			base.Startup ();

			MatchData matchData = matchManager.matchData;

			if(!matchData.HasWinningSide)
			{
				matchManager.OnSuddenDeath();
			}
			else
			{
				MatchTransitionFlag transitionFlag = MatchTransitionFlag.Instance;
				transitionFlag.TransitionedOneTime += delegate {
					matchManager.OnMatchEnd();
				};
				transitionFlag.SetTransitionState();
			}
		}
	}
}
