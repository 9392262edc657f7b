/*
 * Builds the tournament tower screen from the current game data. Each story level's label is set
 * to unplayed, played or current by comparing its levelId with the current match id. The label
 * container and a selection marker then slide so the chosen label comes into view. When the player
 * reaches an opponent not yet faced, the screen first lands on the previous opponent, stamps it as
 * beaten, then slides on to the new one.
 */
using UnityEngine;
using Mode;
using TMPro;
using UnityEngine.UI;

namespace Midavel.MatchSetup
{
	public class UITournamentTowerMenu: MonoBehaviour
	{
        public UITitle title;
        public UITournamentTowerLabel[] towerLabels;
        public GameObject containerObject;
        public GameObject selectionObject;
        private Vector3 slidePosition = Vector3.zero;
        private bool slideToCurrentTeam;
        private UITournamentTowerLabel lastMatchLabel;
        private UITournamentTowerLabel currentMatchLabel;

        public void Startup()
        {
            var gameData = GameData.Instance;
            var playerData = gameData.currentPlayer;
            var storyGameData = playerData.storyGame;
            var matchData = gameData.currentMatch;
            var gameStoryData = gameData.story;
            var storyLevelDatas = gameStoryData.levels;

            // Labels match levels by array index, so towerLabels needs at least as many entries as
            // the story has levels; of the played labels, the last one in array order becomes
            // lastMatchLabel.
            for (int levelIndex = 0; levelIndex < storyLevelDatas.Length; levelIndex++)
            {
                var storyLevelData = storyLevelDatas[levelIndex];
                var towerLabel = towerLabels[levelIndex];

                if (storyLevelData.levelId > matchData.matchId)
                {
                    towerLabel.SetUnPlayed();
                }
                else if (storyLevelData.levelId < matchData.matchId)
                {
                    towerLabel.SetPlayed();
                    lastMatchLabel = towerLabel;
                }
                else
                {
                    towerLabel.SetCurrent();
                    currentMatchLabel = towerLabel;
                    // If no level id equals the match id, slidePosition stays at zero.
                    slidePosition = towerLabel.transform.localPosition;
                }
            }

            if (!matchData.IsFirst && !storyGameData.HasPlayedOpponent(matchData.OpponentTeamType))
            {
                if (lastMatchLabel != null)
                {
                    lastMatchLabel.SetCurrent();
                }
                currentMatchLabel.SetUnPlayed();
            }

            // For a match that is not the first, against an opponent not yet played, the previous
            // label poses as current and the real one as unplayed. The first slide stops at the
            // previous label, and slideToCurrentTeam makes AnimateIn run a second stage.
            if (!matchData.IsFirst && !storyGameData.HasPlayedOpponent(matchData.OpponentTeamType))
            {
                lastMatchLabel.SetCurrent();
                currentMatchLabel.SetUnPlayed();

                slidePosition = lastMatchLabel.transform.localPosition;
                slideToCurrentTeam = true;
            }

            AnimateIn();
        }

        public void AnimateIn()
        {
            var targetPosition = containerObject.transform.localPosition;
            // Negating the label's y cancels its offset inside the container. Example: a label at
            // y 300 moves the container to y -300.
            targetPosition.y = -slidePosition.y;

            var motionManager = GetComponent<MotionManager>();
            var slideMotion = new GroupMotion();
            var slideContainerMotion = new PositionMotion();
            var slideSelectionMotion = new PositionMotion();

            // The second stage reuses both position motions: the previous label gets its stamp,
            // both are retargeted at the current label with shorter timings, and the group is
            // Reset to play again.
            slideMotion.onComplete = () =>
            {
                if (slideToCurrentTeam == true)
                {
                    lastMatchLabel.AnimateInBeaten();

                    slidePosition = currentMatchLabel.transform.localPosition;
                    targetPosition = containerObject.transform.localPosition;
                    targetPosition.y = -slidePosition.y;
                    slideContainerMotion.SetParameters(targetPosition, containerObject, true);
                    slideContainerMotion.SetEaseEquation(Mode.Quadratic.easeOut);
                    slideContainerMotion.startDelay = 1;
                    slideContainerMotion.duration = 0.3f;
                    slideSelectionMotion.SetParameters(slidePosition, selectionObject, true);
                    slideSelectionMotion.SetEaseEquation(Mode.Quadratic.easeOut);
                    slideSelectionMotion.startDelay = 1.2f;
                    slideSelectionMotion.duration = 0.2f;

                    slideMotion.Reset();

                    // After the second selection slide, the group is removed and the current label
                    // plays its highlight tween.
                    slideSelectionMotion.onComplete = () => 
                    {
                        motionManager.Remove(slideMotion);
                        currentMatchLabel.AnimateInCurrent();
                    };
                }
            };

            // The marker stays hidden until its slide starts, so it is not seen at its old spot
            // during the 1.2 second delay.
            selectionObject.SetActive(false);
            slideContainerMotion.SetParameters(targetPosition, containerObject, true);
            slideContainerMotion.SetEaseEquation(Mode.Back.easeOut);
            slideContainerMotion.SetEaseParams(0.3f, 0.3f);
            slideContainerMotion.startDelay = 1;
            slideContainerMotion.duration = 1.6f;
            slideSelectionMotion.SetParameters(slidePosition, selectionObject, true);
            slideSelectionMotion.SetEaseEquation(Mode.Quadratic.easeOut);
            slideSelectionMotion.onStart = () => 
            {
                selectionObject.SetActive(true);
            };
            slideSelectionMotion.startDelay = 1.2f;
            slideSelectionMotion.duration = 0.8f;

            slideMotion.Add(slideContainerMotion);
            slideMotion.Add(slideSelectionMotion);
            motionManager.Add(slideMotion, true, true);

            title.AnimateIn(0.2f);
        }

        public void OnBackPress()
        {
            MatchSetupManager.Instance.ShowStoryTeamSetup();
        }

        public void OnNextPress()
        {
            SceneLoader.Instance.GotoWarmup(true);
        }
    }
}
