/*
 * Shows how many levels remain, set once on Start as the story's max level id minus the player's
 * current level id. For example, a max of 12 and a current level of 9 shows 3.
 */
using UnityEngine;
using TMPro;

namespace Midavel
{
    public sealed class DigestionOrderBackgroundPoster : BackgroundPoster
    {
        [SerializeField]
        private TextMeshPro weeksToGoText;

        private void Start()
        {
            var gameData = GameData.Instance;

            var player = gameData.currentPlayer;
            var maxLevelId = gameData.story.MaxLevelId;
            var currentLevelId = player.storyGame.levelId;

            WeeksToGoText = (maxLevelId - currentLevelId).ToString();
        }

        public string WeeksToGoText
        {
            set
            {
                weeksToGoText.SetText(value);
            }
        }
    }
}
