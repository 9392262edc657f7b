/*
 * Fills warmup dialogue by swapping the team name token for the current opponent team's display
 * name.
 */
using Midavel.Match;

namespace Midavel.Warmup
{
    public static class WarmupUtil
    {
        public static string GetWarmupDialogue(string sourceText)
        {
            // Game data is read only when the token is present; text without it returns unchanged.
            if (sourceText.Contains(WarmupDialogueTagValues.OPPONENT_TEAM_NAME))
            {
                var gameData = GameData.Instance;
                var matchData = gameData.currentMatch;
                var matchTeamType = matchData.OpponentTeamType;
                var teamName = StringsManager.GetTeamName(matchTeamType);
                // Replace swaps every occurrence, so a line naming the team twice gets both.
                sourceText = sourceText.Replace(WarmupDialogueTagValues.OPPONENT_TEAM_NAME, teamName);
            }
            return sourceText;
        }

        public static class WarmupDialogueTagValues
        {
            public const string OPPONENT_TEAM_NAME = "{TEAM_NAME}";
        }
    }
}
