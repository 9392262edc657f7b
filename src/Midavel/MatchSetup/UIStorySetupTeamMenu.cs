/*
 * Runs the story-mode team setup screen, where the player spends enhancement points on the team's
 * characters. Startup must be called first: it reads the player, match and story data from
 * GameData, spawns the character scene over the position label and queues character loads. OnReady
 * runs once those loads finish, or at once if nothing needed loading. Browsing moves through
 * storyGame.characterRoles and wraps at both ends. Each assign handler spends one point on one
 * attribute of the shown character, and OnNextPress asks for confirmation when points are left
 * unspent.
 */
using UnityEngine;

namespace Midavel.MatchSetup {
    public class UIStorySetupTeamMenu : MonoBehaviour {
        /// <summary>
        /// Passed to ShowError to choose the title and body of the error message.
        /// </summary>
        public enum TeamSetupErrorCode {
            ATTRIBUTE_ENHANCEMENT_COMPLETE, ENHANCEMENT_POINTS_EMPTY
        }

        public GameObject CharacterScenePrefab;
        public GameObject ConfirmAssignPointsMessagePrefab;
        public UISetupTeamCharacterSceneContainer characterScene;
        public UITitle title;
        public UIDefaultButton nextCharacterButton;
        public UIDefaultButton previousCharacterButton;
        public UIDefaultButton resetEnhancementsButton;
        public UISetupTeamCharacterAttributePanel characterAttributePanel;
        public UISetupTeamEnhancementPointsLabel enhancementPointsLabel;
        public UISetupTeamPositionLabel characterPositionLabel;
        public TutorialCharacterController tutorialCharacterController;
        public UIErrorMessage errorMessage;
        /// <summary>
        /// Stays NONE until Startup copies the team type from the match's player settings.
        /// </summary>
        public Match.MatchTeamType teamType = Match.MatchTeamType.NONE;
        public Match.MatchCharacterType characterType;
        /// <summary>
        /// Not assigned in this class; whatever value is set on the component is used in every
        /// character definition lookup.
        /// </summary>
        public int teamGrade;

        /// <summary>
        /// Browsing finds the shown character with Array.IndexOf on this array, so
        /// currentTeamCharacter must be one of its elements.
        /// </summary>
        private PlayerTeamCharacterData[] teamCharacters;
        private PlayerData currentPlayer;
        private PlayerMatchData currentMatch;
        /// <summary>
        /// The character on screen; the assign handlers change its enhancements object in place.
        /// </summary>
        private PlayerTeamCharacterData currentTeamCharacter;
        private PlayerStoryGameData storyGame;
        private GameData gameData;

        public void Startup() {
            gameData = GameData.Instance;
            currentPlayer = gameData.currentPlayer;
            currentMatch = gameData.currentMatch;
            storyGame = currentPlayer.storyGame;
            // This is only a first value; OnReady replaces it with the type of the first character
            // role.
            characterType = storyGame.selectedCharacter;
            teamType = currentMatch.playerSettings.teamType;
            teamCharacters = storyGame.characterRoles;

            // The scene is a separate root object rather than a child of this menu, so OnDestroy
            // has to destroy it.
            var characterSceneObject = Instantiate(CharacterScenePrefab);
            characterScene = characterSceneObject.GetComponent<UISetupTeamCharacterSceneContainer>();

            tutorialCharacterController = MatchSetupManager.Instance.tutorialCharacterController;

            // Converts the position label's screen rect into a world position relative to the
            // scene, then lifts the scene 0.25 units on y so the character stands above the label.
            var characterPosition = TransformUtil.WorldPositionFromRectTransform(characterPositionLabel.transform as RectTransform, characterScene.transform, 17);
            var characterPositionOffset = new Vector3(0f, 0.25f, 0f);
            characterScene.transform.position = characterPosition + characterPositionOffset;

            var matchSetupManager = MatchSetupManager.Instance;
            matchSetupManager.SetEnvironment(MatchSetupEnvironmentType.DEFAULT);

            // OnReady is called either synchronously or once the loader's progress counter drains
            // to zero.
            LoadRequiredResources(OnReady);
        }

        /// <summary>
        /// Returns true when loading was started in coroutines and false when onComplete has
        /// already run synchronously.
        /// </summary>
        private bool LoadRequiredResources(System.Action onComplete) {
            var matchResourceManager = MatchSetupResourceManager.Instance;
            var characterTypes = new Match.MatchCharacterType[]{
                Match.MatchCharacterType.PLAYER_1,
                Match.MatchCharacterType.PLAYER_2,
                Match.MatchCharacterType.PLAYER_3,
                Match.MatchCharacterType.PLAYER_4,
                Match.MatchCharacterType.PLAYER_5,
                Match.MatchCharacterType.PLAYER_6,
                Match.MatchCharacterType.PLAYER_7,
                Match.MatchCharacterType.PLAYER_8
            };
            // Queues all eight player character slots for the current team type.
            matchResourceManager.AddCharacterLoadRequest(teamType, characterTypes);
            var resourceLoadCount = matchResourceManager.CharactersLoadCount;
            if(resourceLoadCount > 0) {
                var sceneLoader = SceneLoader.Instance;
                // Shares SceneLoader.loadProgress as a countdown. For example, 8 pending loads
                // raise it from 0 to 8, each load callback lowers it by one, and the waiting
                // coroutine continues at 0. Any progress already counted by other loads is waited
                // for as well.
                sceneLoader.loadProgress += resourceLoadCount;
                StartCoroutine(matchResourceManager.LoadCharacterRequests(OnResourceLoadProgress));
                StartCoroutine(OnResourceLoading(onComplete));
                return true;
            }
            // Nothing to load, so the menu is set up in the same frame.
            onComplete();
            return false;
        }

        private void OnResourceLoadProgress() {
            var sceneLoader = SceneLoader.Instance;
            sceneLoader.loadProgress--;
        }

        /// <summary>
        /// Polls once per frame until the shared progress counter reaches zero or below, then runs
        /// the completion callback.
        /// </summary>
        private System.Collections.IEnumerator OnResourceLoading(System.Action onComplete) {
            var sceneLoader = SceneLoader.Instance;
            while(sceneLoader.loadProgress > 0) {
                yield return 0;
            }
            onComplete();
        }

        private void UnloadRequiredResources() {
            var resourceManager = Match.MatchResourceManager.Instance;
            resourceManager.UnloadAllResources();
        }

        private void OnReady() {
            // The screen always opens on the first character role.
            currentTeamCharacter = storyGame.characterRoles[0];
            characterType = currentTeamCharacter.characterType;
            var characterGameData = gameData.GetCharacterDefinition(teamType, teamGrade, characterType);
            var appliedEnhancementPoints = storyGame.AppliedEnhancementPoints;
            var teamChemistryValue = storyGame.TeamChemistryValue;

            // If more points are applied than the team's chemistry now allows, every enhancement
            // is wiped. For example, 5 applied against a chemistry of 3 leaves 3 points to spend.
            if(appliedEnhancementPoints > teamChemistryValue) {
                storyGame.ClearTeamEnhancements();
                appliedEnhancementPoints = 0;
            }

            int enhancementPoints = teamChemistryValue - appliedEnhancementPoints;

            // Resetting only makes sense when the team has any chemistry points to hand out.
            resetEnhancementsButton.IsInteractive = teamChemistryValue > 0;
            characterAttributePanel.SetAttributes(characterGameData);
            characterAttributePanel.SetEnhancements(characterGameData, currentTeamCharacter.enhancements);
            characterPositionLabel.SetValue(currentTeamCharacter.positionType);
            enhancementPointsLabel.SetValue(enhancementPoints);
            characterScene.SetCharacter(teamType, characterType);

            enhancementPointsLabel.SetEmptyMessageVisible(enhancementPoints == 0);
            
            // The tutorial is shown only the first time; it is recorded and saved right away, so a
            // later visit skips it.
            if (!currentPlayer.ContainsTutorial(GameTutorialId.ASSIGN_ENHANCEMENT_POINTS)){
                tutorialCharacterController.ShowMessages(GameTutorialId.ASSIGN_ENHANCEMENT_POINTS, true);
                currentPlayer.AddTutorial(GameTutorialId.ASSIGN_ENHANCEMENT_POINTS);
                GameDataUtil.SavePlayer();

                // Hides the tutorial character when its messages finish; the handler is added only
                // on the run that shows the tutorial.
                tutorialCharacterController.Completed += () => { tutorialCharacterController.Hide(null); };
            }

            AnimateIn();
        }

        /// <summary>
        /// Pops in the title and panels with staggered delays, then slides the two browse buttons
        /// in from 200 units outside their layout positions.
        /// </summary>
        private void AnimateIn() {
            title.AnimateIn(0.2f);
            characterAttributePanel.AnimateIn(0.3f);
            characterPositionLabel.AnimateIn(0.3f);

            var motionManager = GetComponentInParent<Mode.MotionManager>();

            var previousRectTransform = nextCharacterButton.transform as RectTransform;
            nextCharacterButton.gameObject.SetActive(false);
            var previousMotion = new Mode.AnchoredPositionMotion();
            // The target is captured before the offset is applied below, so the motion returns the
            // button to its layout position.
            previousMotion.SetParameters(previousRectTransform.anchoredPosition, previousRectTransform);
            previousMotion.duration = 0.3f;
            // The button stays inactive until its slide begins, so it never shows at the offset
            // spot.
            previousMotion.onStart = () => { nextCharacterButton.gameObject.SetActive(true); };
            previousRectTransform.anchoredPosition += Vector2.right * 200f;

            var nextRectTransform = previousCharacterButton.transform as RectTransform;
            previousCharacterButton.gameObject.SetActive(false);
            var nextMotion = new Mode.AnchoredPositionMotion();
            nextMotion.SetParameters(nextRectTransform.anchoredPosition, nextRectTransform);
            nextMotion.duration = 0.3f;
            nextMotion.onStart = () => { previousCharacterButton.gameObject.SetActive(true); };
            nextRectTransform.anchoredPosition += Vector2.left * 200f;

            motionManager.Add(previousMotion, true);
            motionManager.Add(nextMotion, true);
        }

        private void ShowNextCharacter() {
            // Wraps forward: with 8 characters, index 7 becomes 8 and then 0.
            int characterIndex = System.Array.IndexOf(teamCharacters, currentTeamCharacter);
            characterIndex++;
            if(characterIndex == teamCharacters.Length) {
                characterIndex = 0;
            }
            SetCharacterIndex(characterIndex, 1);
        }

        private void ShowPreviousCharacter() {
            // Wraps backward: index 0 becomes -1 and then Length - 1.
            int characterIndex = System.Array.IndexOf(teamCharacters, currentTeamCharacter);
            characterIndex--;
            if(characterIndex < 0) {
                characterIndex = teamCharacters.Length - 1;
            }
            SetCharacterIndex(characterIndex, -1);
        }

        /// <summary>
        /// moveDirection is +1 for next and -1 for previous. It is passed to each panel together
        /// with the animated flag so that the transition plays in the browsing direction.
        /// </summary>
        private void SetCharacterIndex(int characterIndex, int moveDirection) {
            currentTeamCharacter = teamCharacters[characterIndex];
            // Keeps characterType matched to the shown character, because the assign handlers look
            // up definitions by this field.
            characterType = currentTeamCharacter.characterType;
            var characterGameData = gameData.GetCharacterDefinition(teamType, teamGrade, characterType);

            characterAttributePanel.SetAttributes(characterGameData, moveDirection, true);
            characterAttributePanel.SetEnhancements(characterGameData, currentTeamCharacter.enhancements, moveDirection, true);
            characterPositionLabel.SetValue(currentTeamCharacter.positionType, moveDirection, true);
            characterScene.SetCharacter(teamType, characterType, moveDirection, true);
        }

        /// <summary>
        /// Changes no data: the caller has already raised an enhancement, and this only redisplays
        /// the remaining count read from RemainEnhancementPoints. It plays the empty message when
        /// the count reaches 0.
        /// </summary>
        private void RemoveEnhancementPoint() {
            int enhancementPoints = RemainEnhancementPoints;
            enhancementPointsLabel.SetValue(enhancementPoints, true);

            if(enhancementPoints == 0) {
                enhancementPointsLabel.AnimateInEmptyMessage();
            }
        }

        public void ShowError(TeamSetupErrorCode errorCode) {
            // Unknown codes leave the message text as it was and still animate it in.
            switch(errorCode) {
                default: break;
                
                case TeamSetupErrorCode.ATTRIBUTE_ENHANCEMENT_COMPLETE:
                    errorMessage.SetText("Fully Enhanced",
                        "Add Enhancement points to another team character attribute.");
                    break;
                
                case TeamSetupErrorCode.ENHANCEMENT_POINTS_EMPTY:
                    errorMessage.SetText("Points Empty",
                        "All Enhancement points have been assigned.");
                    break;
            }

            // Shows the message with no delay.
            errorMessage.AnimateIn(0f);
        }

        /// <summary>
        /// Each of the five assign handlers works the same way. They refuse when no points remain,
        /// and they cap the base value plus the enhancement at 4. For example, a base speed of 2
        /// with an enhancement of 1 gives 3, which is below 4, so the enhancement becomes 2 and the
        /// panel shows 4. The next press sees 4 and reports Fully Enhanced.
        /// </summary>
        public void OnAssignSpeedPress() {
            if(RemainEnhancementPoints == 0) {
                ShowError(TeamSetupErrorCode.ENHANCEMENT_POINTS_EMPTY);
                return;
            }

            var characterGameData = gameData.GetCharacterDefinition(teamType, teamGrade, characterType);
            var enhancements = currentTeamCharacter.enhancements;

            int enhancedSpeed = characterGameData.speed + enhancements.speed;
            if(enhancedSpeed < 4) {
                enhancedSpeed++;
                // Changes the shown character's enhancement data directly; nothing is saved here.
                enhancements.speed++;
                RemoveEnhancementPoint();
                characterAttributePanel.SetEnhancementValue(Match.MatchCharacterAttributeType.SPEED, enhancedSpeed, true);
            } else {
                ShowError(TeamSetupErrorCode.ATTRIBUTE_ENHANCEMENT_COMPLETE);
            }
        }

        /// <summary>
        /// Same flow as the speed handler, applied to stamina.
        /// </summary>
        public void OnAssignStaminaPress() {
            if(RemainEnhancementPoints == 0) {
                ShowError(TeamSetupErrorCode.ENHANCEMENT_POINTS_EMPTY);
                return;
            }

            var characterGameData = gameData.GetCharacterDefinition(teamType, teamGrade, characterType);
            var enhancements = currentTeamCharacter.enhancements;

            int enhancedStamina = characterGameData.stamina + enhancements.stamina;
            if(enhancedStamina < 4) {
                enhancedStamina++;
                enhancements.stamina++;
                RemoveEnhancementPoint();
                characterAttributePanel.SetEnhancementValue(Match.MatchCharacterAttributeType.STAMINA, enhancedStamina, true);
            } else {
                ShowError(TeamSetupErrorCode.ATTRIBUTE_ENHANCEMENT_COMPLETE);
            }
        }

        /// <summary>
        /// Same flow as the speed handler, applied to tackle.
        /// </summary>
        public void OnAssignTacklePress() {
            if(RemainEnhancementPoints == 0) {
                ShowError(TeamSetupErrorCode.ENHANCEMENT_POINTS_EMPTY);
                return;
            }

            var characterGameData = gameData.GetCharacterDefinition(teamType, teamGrade, characterType);
            var enhancements = currentTeamCharacter.enhancements;

            int enhancedTackle = characterGameData.tackle + enhancements.tackle;
            if(enhancedTackle < 4) {
                enhancedTackle++;
                enhancements.tackle++;
                RemoveEnhancementPoint();
                characterAttributePanel.SetEnhancementValue(Match.MatchCharacterAttributeType.TACKLE, enhancedTackle, true);
            } else {
                ShowError(TeamSetupErrorCode.ATTRIBUTE_ENHANCEMENT_COMPLETE);
            }
        }

        /// <summary>
        /// Same flow as the speed handler, applied to tricks.
        /// </summary>
        public void OnAssignTrickPress() {
            if(RemainEnhancementPoints == 0) {
                ShowError(TeamSetupErrorCode.ENHANCEMENT_POINTS_EMPTY);
                return;
            }

            var characterGameData = gameData.GetCharacterDefinition(teamType, teamGrade, characterType);
            var enhancements = currentTeamCharacter.enhancements;

            int enhancedTricks = characterGameData.tricks + enhancements.tricks;
            if(enhancedTricks < 4) {
                enhancedTricks++;
                enhancements.tricks++;
                RemoveEnhancementPoint();
                characterAttributePanel.SetEnhancementValue(Match.MatchCharacterAttributeType.TRICKS, enhancedTricks, true);
            } else {
                ShowError(TeamSetupErrorCode.ATTRIBUTE_ENHANCEMENT_COMPLETE);
            }
        }

        /// <summary>
        /// Same flow as the speed handler, applied to accuracy.
        /// </summary>
        public void OnAssignAccuracyPress() {
            if(RemainEnhancementPoints == 0) {
                ShowError(TeamSetupErrorCode.ENHANCEMENT_POINTS_EMPTY);
                return;
            }

            var characterGameData = gameData.GetCharacterDefinition(teamType, teamGrade, characterType);
            var enhancements = currentTeamCharacter.enhancements;

            int enhancedAccuracy = characterGameData.accuracy + enhancements.accuracy;
            if(enhancedAccuracy < 4) {
                enhancedAccuracy++;
                enhancements.accuracy++;
                RemoveEnhancementPoint();
                characterAttributePanel.SetEnhancementValue(Match.MatchCharacterAttributeType.ACCURACY, enhancedAccuracy, true);
            } else {
                ShowError(TeamSetupErrorCode.ATTRIBUTE_ENHANCEMENT_COMPLETE);
            }
        }

        #region Events

        /// <summary>
        /// A negative direction browses back; zero or positive browses forward.
        /// </summary>
        public void OnCharacterSwipe(int direction) {
            if(direction < 0) {
                ShowPreviousCharacter();
            } else {
                ShowNextCharacter();
            }
        }

        public void OnPreviousCharacterPress() {
            ShowPreviousCharacter();
        }

        public void OnNextCharacterPress() {
            ShowNextCharacter();
        }

        public void OnBackPress() {
            var matchSetupManager = MatchSetupManager.Instance;
            matchSetupManager.ShowStoryPlayerSelect();
        }

        /// <summary>
        /// Leaving with unspent points first needs confirmation. The tournament tower opens only
        /// from the confirm callback, so dismissing the prompt keeps the player here.
        /// </summary>
        public void OnNextPress() {
            int remainEnhancementPoints = RemainEnhancementPoints;
            if(remainEnhancementPoints > 0) {
                // The confirmation prefab is instantiated without a parent.
                var messageObject = Instantiate(ConfirmAssignPointsMessagePrefab);
                var confirmMessage = messageObject.GetComponent<UIConfirmMessage>();
                confirmMessage.onConfirm += () => {
                    var matchSetupManager = MatchSetupManager.Instance;
                    matchSetupManager.ShowStoryTournamentTower();
                };
            } else {
                var matchSetupManager = MatchSetupManager.Instance;
                matchSetupManager.ShowStoryTournamentTower();
            }
        }

        /// <summary>
        /// Clears the enhancements of the whole team, so the full chemistry value becomes available
        /// again. Only the shown character's panel is redrawn; the others are drawn from their data
        /// when browsed to.
        /// </summary>
        public void OnResetPointsSelectionPress() {
            storyGame.ClearTeamEnhancements();

            var teamChemistryValue = storyGame.TeamChemistryValue;
            // Applied points are zero after the clear, so the remaining count equals the chemistry
            // value.
            var enhancementPoints = teamChemistryValue - 0;
            var characterGameData = gameData.GetCharacterDefinition(teamType, teamGrade, characterType);
            characterAttributePanel.SetEnhancements(characterGameData, currentTeamCharacter.enhancements);
            enhancementPointsLabel.SetValue(enhancementPoints);

            enhancementPointsLabel.SetEmptyMessageVisible(enhancementPoints == 0);
        }
        #endregion

        /// <summary>
        /// Read fresh from GameData.CurrentPlayer on every access, so it reflects enhancements
        /// changed in place by the handlers.
        /// </summary>
        public int RemainEnhancementPoints {
            get {
                var playerData = GameData.CurrentPlayer;
                var storyGame = playerData.storyGame;
                return storyGame.TeamChemistryValue - storyGame.AppliedEnhancementPoints;
            }
        }

        /// <summary>
        /// The character scene was instantiated as a separate object in Startup and would outlive
        /// this menu without this call.
        /// </summary>
        public void OnDestroy() {
            if(characterScene != null) {
                Destroy(characterScene.gameObject);
            }
        }
    }
}
