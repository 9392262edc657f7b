/*
 * Ends the match early through OnTimeOver when the player side has more than 3 goals and leads;
 * this is checked each time play is activated. It needs a MatchManager on the same GameObject.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class MatchFirstPlayWinCondition : MonoBehaviour
    {
        private MatchManager matchManager;

        private void Start()
        {
            matchManager = GetComponent<MatchManager>();
            matchManager.MatchPlayActivated += OnMatchPlayActivated;
        }

        private void Update()
        {

        }

        private void OnMatchPlayActivated()
        {
            int playerScore = matchManager.GetGoalScore(MatchSideType.PLAYER);
            int opponentScore = matchManager.GetGoalScore(MatchSideType.OPPOSITION);
            // Example: 4 to 2 ends the match, while 3 to 0 and 4 to 4 do not.
            if (playerScore > 3 && playerScore > opponentScore)
            {
                matchManager.OnTimeOver();
            }
        }
    }
}
