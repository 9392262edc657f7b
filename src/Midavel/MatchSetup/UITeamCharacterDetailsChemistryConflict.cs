/*
 * Fills the chemistry conflicts section of a character's details. It shows the conflict count and
 * the conflict chemistry effect with a good or bad icon, rebuilds the list of conflicting
 * character names, resizes the container to fit them and moves the improve button to half the new
 * height below its anchor.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Midavel.MatchSetup {
    public class UITeamCharacterDetailsChemistryConflict : MonoBehaviour {
        public GameObject CharacterNamePrefab;

        [Space]
        public Sprite badSprite;
        public Sprite goodSprite;

        [Space]
        public TextMeshProUGUI numText;
        public TextMeshProUGUI effectValueText;
        public Image effectValueImage;
        public RectTransform listTransform;
        public GameObject improveButtonObject;

        public void SetData(PlayerStoryCharacterData characterData, bool isAnimated = false) {
            var gameData = GameData.Instance;
            var playerData = gameData.currentPlayer;
            var storyGame = playerData.storyGame;
            var characterConflicts = storyGame.GetChemistryConflicts((ChemistryConflict.ChemistryConflictCharacterType)characterData.characterType);
            
            // With no conflicts the improve button is hidden; it is not switched back on here.
            if (characterConflicts.Length == 0){
                improveButtonObject.SetActive(false);
            }
            
            float effectValue = characterData.GetTeamChemistryValue(TeamChemistryAttributeType.CONFLICTS);
            
            // A zero effect counts as bad here.
            if(effectValue <= 0f) {
                effectValueImage.sprite = badSprite;
            } else {
                effectValueImage.sprite = goodSprite;
            }

            numText.text = "" + characterConflicts.Length;
            effectValueText.text = StringFormatUtil.GetCharacterChemistryValue(effectValue);

            var containerRectTransform = transform as RectTransform;

            //clean up list for reuse
            listTransform.DestroyAllChildren();

            //add new list
            for(int i = 0; i < characterConflicts.Length; i++) {
                // Each conflict entry gives the name of the character it conflicts with.
                var friend = characterConflicts[i];
                var nameLabelObject = Instantiate(CharacterNamePrefab, listTransform, false);
                var nameLabelComponent = nameLabelObject.GetComponent<UITeamCharacterChemistryConflictLabel>();
                nameLabelComponent.NameText = StringsManager.GetCharacterName(friend.againstPlayerCharacter).ToUpper();

                // Rebuilds each label right away so that its size is up to date before the
                // container is measured.
                UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(nameLabelObject.transform as RectTransform);
            }

            float paddingHeight = 120f;
            float heightPerItem = 48f;

            // The height grows 48 per entry plus 120 padding. For example, 3 conflicts give 3 * 48
            // + 120 = 264.
            float containerHeight = characterConflicts.Length * heightPerItem + paddingHeight;
            var containerSizeDelta = containerRectTransform.sizeDelta;
            containerSizeDelta.y = containerHeight;
            containerRectTransform.sizeDelta = containerSizeDelta;

            var improveButtonRectTransform = improveButtonObject.transform as RectTransform;
            var improveButtonPosition = (Vector3)improveButtonRectTransform.anchoredPosition;
            // With a height of 264, the button's y becomes -132.
            improveButtonPosition.y = -containerSizeDelta.y * 0.5f;
            improveButtonRectTransform.anchoredPosition = improveButtonPosition;

            // Lays out the resized container at once instead of waiting for the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(containerRectTransform);
        }
    }
}
