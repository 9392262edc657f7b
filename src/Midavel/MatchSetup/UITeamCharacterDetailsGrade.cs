/*
 * Shows a character's grade label and the grade's chemistry effect. Unlike the friends and
 * conflicts sections, a zero effect shows the good icon and only a negative effect shows the bad
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Midavel.MatchSetup {
    public class UITeamCharacterDetailsGrade : MonoBehaviour {
        public Sprite goodSprite;
        public Sprite badSprite;

        [Space]
        public UICharacterGradeLabel gradeLabel;
        public TextMeshProUGUI effectValueText;
        public Image effectValueImage;

        public void SetData(PlayerStoryCharacterData characterData) {
            // The label gets the grade type, the raw grade value and whether the grade passes.
            gradeLabel.SetValue(characterData.GradeType, characterData.gradeValue, characterData.HasPassGrade);

            float effectValue = characterData.GetTeamChemistryValue(TeamChemistryAttributeType.GRADE);
            if(effectValue < 0f) {
                effectValueImage.sprite = badSprite;
            } else {
                effectValueImage.sprite = goodSprite;
            }

            effectValueText.text = StringFormatUtil.GetCharacterChemistryValue(effectValue);
        }
    }
}
