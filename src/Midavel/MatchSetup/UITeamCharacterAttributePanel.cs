/*
 * Fills a character summary card. It shows the name in capitals, the character's team chemistry
 * value from the story save data and the stat bars through statsPanel, and it hides the alert icon
 * for characters that pass their grade and have no conflicts. AnimateIn pops the card into view,
 * and the details button opens a full details screen under the player select menu.
 */
using UnityEngine;
using TMPro;

namespace Midavel.MatchSetup {
    public class UITeamCharacterAttributePanel : MonoBehaviour {
        public TextMeshProUGUI nameText;
        public TextMeshProUGUI effectValueText;
        public Match.MatchPositionType positionType;
        public UITeamCharacterAttributeContentType contentType;
        public UITeamCharacterStatsAttributePanel statsPanel;
        public GameObject alertIconObject;

        /// <summary>
        /// Kept from SetData so that OnShowDetailsPress can fetch the same character's story
        /// record.
        /// </summary>
        private GameCharacterData characterData;

        public void Awake() {
            statsPanel.SetVisible(true);
        }

        public void SetData(GameCharacterData characterData, bool isAnimated = false) {
            this.characterData = characterData;

            nameText.text = characterData.name.ToUpper();

            var playerData = GameData.CurrentPlayer;
            var storyGame = playerData.storyGame;
            // Casts the definition's type to PlayerCharacterType to fetch the matching story save
            // record, which holds the chemistry and grade data.
            var characterData2 = storyGame.GetCharacter((PlayerCharacterType)characterData.type);
            effectValueText.text = StringFormatUtil.GetCharacterChemistryValue(characterData2.TeamChemistryValue);

            statsPanel.SetData(
                characterData.speed,
                characterData.stamina,
                characterData.tackle,
                characterData.tricks,
                characterData.accuracy,
                characterData.abilityType, isAnimated);

            // This only ever turns the icon off; in every other case it is left in its current
            // state.
            if (characterData2.HasPassGrade && !characterData2.HasConflicts){
                alertIconObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the card, sets it 10% oversized and tilted -5 degrees, then after startDelay
        /// reactivates it. A bouncing scale back to 1 and an eased rotation back to zero then play
        /// together as one group.
        /// </summary>
        public void AnimateIn(float startDelay = 0f) {
            var rectTransform = transform;
            var motionManager = GetComponentInParent<Mode.MotionManager>();

            var groupMotion = new Mode.GroupMotion();
            groupMotion.startDelay = startDelay;
            groupMotion.targetObject = this;
            groupMotion.onStart = () => { gameObject.SetActive(true); };

            var scaleMotion = new Mode.ScaleMotion();
            scaleMotion.SetParameters(Vector3.one, gameObject);
            scaleMotion.SetEaseEquation(Mode.Bounce.easeOut);
            scaleMotion.duration = 0.4f;

            var rotationMotion = new Mode.RotationMotion();
            rotationMotion.SetParameters(Vector3.zero, gameObject, true);
            rotationMotion.SetEaseEquation(Mode.Back.easeOut);

            groupMotion.Add(scaleMotion);
            groupMotion.Add(rotationMotion);

            gameObject.SetActive(false);
            rectTransform.localScale = Vector3.one * 1.1f;
            rectTransform.localRotation = Quaternion.Euler(0f, 0f, -5f);

            motionManager.Add(groupMotion, true);
        }

        #region Events

        public void OnShowDetailsPress() {
            var playerData = GameData.CurrentPlayer;
            var storyGame = playerData.storyGame;
            // Looks up the character again from the type saved by SetData, so the details reflect
            // the current story data.
            var characterData = storyGame.GetCharacter((PlayerCharacterType)this.characterData.type);

            // Needs a UIStoryPlayerSelectMenu in the scene; it supplies the details prefab and
            // acts as its parent.
            var setupMenu = FindObjectOfType<UIStoryPlayerSelectMenu>();
            var characterDetailsPrefab = setupMenu.PlayerDetailsScreenPrefab;
            var characterDetailsInstance = Instantiate(characterDetailsPrefab, setupMenu.transform);
            var characterDetailsScreen = characterDetailsInstance.GetComponent<UISetupTeamCharacterDetailsScreen>();
            characterDetailsScreen.SetData(characterData);
            characterDetailsScreen.AnimateIn();

            // The page view is reported only when the SDK manager says it is available.
            if (ApplicationSdkManager.IsAvailable) {
                ApplicationSdkManager.SendPageTracking("Match Setup Details");
            }
        }
        #endregion
    }
}
