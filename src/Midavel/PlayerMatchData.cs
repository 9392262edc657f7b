/*
 * Serializable state of one match: which match it is, both teams' settings, the environment, and
 * the time limit. It also records progress and result flags: start, completion, scores, win, and
 * restarts. Both constructors with arguments set gameTime to 300 unless given otherwise; the empty
 * constructor leaves it at 0.
 */
using Midavel.Match;
using UnityEngine;

namespace Midavel
{

	[System.Serializable]
	public class PlayerMatchData
	{
		public int matchId;
		public bool specialsEnabled;
		public MatchTeamSettingData playerSettings;
		public MatchTeamSettingData opponentSettings;
		public MatchEnvironmentType environmentType;
		public int gameTime;
		public bool hasStarted;
		public bool isComplete;
		public int playerScore;
		public int opponentScore;
		public bool isWin;
		public bool isStoryMatch;
		public bool hasRestartedMatch;
		public bool hasRestartedTutorial;

		public PlayerMatchData(int matchId, MatchEnvironmentType environmentType, MatchTeamSettingData playerSettings, MatchTeamSettingData opponentSettings, int gameTime = 300, bool isStoryMatch = false)
		{
			this.matchId = matchId;
			this.environmentType = environmentType;
			this.playerSettings = playerSettings;
			this.opponentSettings = opponentSettings;
			this.gameTime = gameTime;
			this.isStoryMatch = isStoryMatch;
		}

		/// <summary>
		/// Leaves both team settings null, so PlayerTeamType and OpponentTeamType need them
		/// assigned before use.
		/// </summary>
		public PlayerMatchData(int matchId, MatchEnvironmentType environmentType)
		{
			this.matchId = matchId;
			this.environmentType = environmentType;
			this.gameTime = 300;
		}

		public PlayerMatchData()
		{
		}

		public MatchTeamType PlayerTeamType
		{
			get { return playerSettings.teamType; }
		}

		public MatchTeamType OpponentTeamType
		{
			get { return opponentSettings.teamType; }
		}

		/// <summary>
		/// True only for match id 1.
		/// </summary>
		public bool IsFirst
		{
			get { return matchId == 1; }
		}
	}

}
