/*
 * Serializable banter lines for a match, chosen by matchId, with separate sets for the start, a
 * win and a loss.
 */
using UnityEngine;

namespace Midavel
{
	using Match;

	[System.Serializable]
	public class GameMatchBanterData 
	{
		public int banterId;
		public int matchId;
		public GameBanterDialogueData[] matchStart;
		public GameBanterDialogueData[] matchEndWin;
		public GameBanterDialogueData[] matchEndLose;
	}

	[System.Serializable]
	public class GameBanterDialogueData
	{
		public MatchSideType sideType;
		public string message;
	}
}
