/*
 * Shows a character's grade as formatted text over one of three background sprites, picked from
 * whether the grade passes and whether it is grade A; SetVisible shows or hides the whole label
 * object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.MatchSetup
{
    public class UICharacterGradeLabel : MonoBehaviour
    {
        [Space]
        public Sprite backgroundASprite;
        public Sprite backgroundFSprite;
        public Sprite backgroundSprite;
        [Space]
        public TextMeshProUGUI valueText;
        public Image backgroundImage;

        public void SetValue(PlayerCharacterGradeType gradeType, float gradeValue, bool isPass)
        {
            valueText.text = StringFormatUtil.GetGradeText(gradeType, gradeValue);

            // A failing grade always gets the F sprite, even when gradeType is A; among passing
            // grades only A gets its own sprite, so a passing B uses backgroundSprite.
            if (isPass)
            {
                if (gradeType == PlayerCharacterGradeType.A)
                {
                    backgroundImage.sprite = backgroundASprite;
                }
                else
                {
                    backgroundImage.sprite = backgroundSprite;
                }
            }
            else
            {
                backgroundImage.sprite = backgroundFSprite;
            }
        }
        public void SetVisible(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
