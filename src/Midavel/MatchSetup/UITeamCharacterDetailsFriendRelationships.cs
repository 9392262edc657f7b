/*
 * Fills the friend relationships section of a character's details. It shows the friend count and
 * the friends chemistry effect with a good or bad icon, rebuilds the list of friend names and
 * resizes the container to fit them.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Midavel.MatchSetup {
    public class UITeamCharacterDetailsFriendRelationships : MonoBehaviour {
        public GameObject CharacterNamePrefab;

        [Space]
        public Sprite goodSprite;
        public Sprite badSprite;

        [Space]
        public TextMeshProUGUI numText;
        public TextMeshProUGUI effectValueText;
        public Image effectValueImage;
        public RectTransform listTransform;

        public void SetData(PlayerStoryCharacterData characterData, bool isAnimated = false) {
            var gameData = GameData.Instance;
            var playerData = gameData.currentPlayer;
            var storyGame = playerData.storyGame;
            // Relationships come from the story save data for this character's type.
            var relationships = storyGame.GetFriendRelationships(characterData.characterType);

            numText.text = "" + relationships.Length;

            float effectValue = characterData.GetTeamChemistryValue(TeamChemistryAttributeType.FRIENDS);
            // A zero effect counts as bad, the same as in the conflicts section.
            if(effectValue <= 0f) {
                effectValueImage.sprite = badSprite;
            } else {
                effectValueImage.sprite = goodSprite;
            }

            effectValueText.text = StringFormatUtil.GetCharacterChemistryValue(effectValue);

            var containerRectTransform = transform as RectTransform;

            //clean up list for reuse
            listTransform.DestroyAllChildren();

            //add new list
            for(int i = 0; i < relationships.Length; i++) {
                var friend = relationships[i];
                var nameLabelObject = Instantiate(CharacterNamePrefab, listTransform, false);
                var nameLabelComponent = nameLabelObject.GetComponent<UITeamCharacterFriendRelationshipLabel>();
                // Each relationship supplies the other character's type through withType, which is
                // shown by name in capitals.
                nameLabelComponent.NameText = StringsManager.GetCharacterName(friend.withType).ToUpper();
            }

            float paddingHeight = 120f;
            float heightPerItem = 48f;

            // For example, 2 friends give 2 * 48 + 120 = 216.
            float containerHeight = relationships.Length * heightPerItem + paddingHeight;
            var containerSizeDelta = containerRectTransform.sizeDelta;
            containerSizeDelta.y = containerHeight;
            containerRectTransform.sizeDelta = containerSizeDelta;

            // Lays out the resized container at once instead of waiting for the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(containerRectTransform);
        }
    }
}
