/*
 * A character entry in the select menu that fills its portrait and grade label from story data and
 * tints its background and portrait to match its state. SetData decides once whether the button is
 * locked, either because the character is unavailable or because its grade does not pass. After
 * that, SetSelectable, SetSwapAvailable and SetSelected all return early on a locked button, so it
 * keeps the colours SetData gave it. The flags are public so the owning menu can read them when
 * the button is pressed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Midavel.Match;

namespace Midavel.MatchSetup
{
    public class UICharacterSelectButton : UIDefaultButton
    {
        public MatchCharacterType characterType;

        public UICharacterGradeLabel gradeLabel;
        public Image characterImage;
        public Image backgroundImage;
        public Image highlightImage;

        public GameObject selectedObject;

        public Color backgroundSelectedColor;
        public Color backgroundDefaultColor;
        public Color backroundFGradeColor;
        public Color backgroundLockedColor;

        public Color portraitLockedColor;
        public Color portraitDisabledColor;
        public Color backgroundDisabledColor;

        /// <summary>
        /// isLocked is set whenever either of the two lock reasons is set, and none of the three is
        /// cleared anywhere in this class.
        /// </summary>
        public bool isAvailableLocked;
        public bool isGradeLocked;
        public bool isLocked;
        public bool isSelectable;
        public bool isSelected;
        /// <summary>
        /// Starts true, so a button counts as swappable until SetSwapAvailable(false) is called.
        /// </summary>
        public bool isSwapable = true;

        public void SetData(PlayerStoryCharacterData characterData)
        {
            characterType = (MatchCharacterType)characterData.characterType;

            var prefabManager = MatchSetupPrefabManager.Instance;
            var characterSprite = prefabManager.GetPlayerCharacterSpritePrefab(characterData.characterType);
            characterImage.sprite = characterSprite;
            gradeLabel.SetValue(characterData.GradeType, characterData.gradeValue, characterData.HasPassGrade);

            // Availability is checked first, so an unavailable character with a failing grade is
            // recorded only as availability-locked, and its grade label is hidden.
            if (!characterData.isAvailable)
            {
                characterImage.color = portraitLockedColor;
                backgroundImage.color = backgroundLockedColor;
                gradeLabel.SetVisible(false);

                isAvailableLocked = true;
                isLocked = true;
            }
            else if (!characterData.HasPassGrade)
            {
                backgroundImage.color = backroundFGradeColor;

                isGradeLocked = true;
                isLocked = true;
            }
        }

        public void SetSelectable(bool value)
        {
            if (isLocked) {
                return;
            }

            isSelectable = value;

            // Disabled colours take priority over selection; when enabled, the background follows
            // isSelected, so value true with isSelected false gives backgroundDefaultColor.
            backgroundImage.color = !value ? backgroundDisabledColor : !isSelected ? backgroundDefaultColor : backgroundSelectedColor;
            characterImage.color = !value ? portraitDisabledColor : Color.white;
        }

        public void SetSwapAvailable(bool value)
        {
            if (isLocked) {
                return;
            }

            // Unlike SetSelectable, this also sets isSwapable, which the menu reads to report a
            // swap error rather than a plain availability error.
            isSwapable = value;
            isSelectable = value;

            backgroundImage.color = !value ? backgroundDisabledColor : !isSelected ? backgroundDefaultColor : backgroundSelectedColor;
            characterImage.color = !value ? portraitDisabledColor : Color.white;
        }

        public void SetSelected(bool value)
        {
            // An unchanged value returns early; otherwise the background is set to the default or
            // selected colour, replacing a disabled colour if one is shown.
            if (this.isLocked || isSelected == value) {
                return;
            }

            isSelected = value;

            selectedObject.SetActive(value);

            backgroundImage.color = !value ? backgroundDefaultColor : backgroundSelectedColor;
        }

        public void Shake(int repeatCount = 2)
        {
            // Each call adds a new shake component to this object, and loopCount is set after
            // AddComponent returns.
            var shakeMotion = gameObject.AddComponent<UIIconShakeMotion>();
            shakeMotion.loopCount = repeatCount;
        }
    }
}
