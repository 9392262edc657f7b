/*
 * Builds a row of character select buttons from story data and turns each press into either a
 * selection event or an error event carrying a reason code. Each press listener reads its button's
 * flags at the moment of the press, so later calls to SetAvailable or to the buttons' own setters
 * change what a press does. SetAvailable enables or disables every button together, tints the menu
 * icon and slides the menu to one of two heights through the parent MotionManager. The other
 * methods find buttons by character type to select them, query them or shake them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using Mode;
using Midavel.Match;

namespace Midavel.MatchSetup
{
    public class UICharacterSelectMenu : MonoBehaviour
    {
        public GameObject CharacterSelectOptionPrefab;

        public List<UICharacterSelectButton> menuItems = new List<UICharacterSelectButton>();

        public CharacterSelectEvent OnCharacterSelected;
        public CharacterSelectErrorEvent OnCharacterSelectError;

        public MatchCharacterPreferredRoleType roleType;

        public RectTransform containerTransform;
        public UICharacterSelectMenuIcon icon;

        private UICharacterSelectButton selectedOption;
        private Transform currentTransform;

        private void Awake()
        {
            // Cached in Awake, so SetAvailable relies on this component having already awoken.
            this.currentTransform = transform;
        }

        public void SetData(PlayerStoryCharacterData[] characters)
        {
            for (var i = 0; i < characters.Length; i++)
            {
                var characterData = characters[i];

                // Passing false places the clone using its prefab's local values relative to
                // containerTransform, not its world position.
                var buttonItem = Instantiate(CharacterSelectOptionPrefab, containerTransform, false);
                var characterButton = buttonItem.GetComponent<UICharacterSelectButton>();

                // The checks run in order and the first match wins: an unlocked button disabled by
                // SetSwapAvailable(false) reports SWAPABLE, while one disabled by
                // SetSelectable(false) keeps isSwapable true and reports AVAILABLE.
                characterButton.OnPressed.AddListener(() => {
                    if (!characterButton.isLocked && characterButton.isSelectable){
                        this.OnCharacterSelected.Invoke(characterButton.characterType);
                    } else if (characterButton.isAvailableLocked) {
                        this.OnCharacterSelectError.Invoke(PlayerSelectErrorCode.AVAILABLE_LOCKED, characterButton.characterType);
                    } else if (!characterButton.isSwapable) {
                        this.OnCharacterSelectError.Invoke(PlayerSelectErrorCode.SWAPABLE, characterButton.characterType);
                    } else if (characterButton.isGradeLocked) {
                        this.OnCharacterSelectError.Invoke(PlayerSelectErrorCode.GRADE_LOCKED, characterButton.characterType);
                    } else if (!characterButton.isSelectable) {
                        this.OnCharacterSelectError.Invoke(PlayerSelectErrorCode.AVAILABLE, characterButton.characterType);
                    }
                });
                // The lambda captures this iteration's characterButton, so each listener reads the
                // flags of its own button.
                this.menuItems.Add(characterButton);

                // SetData sets the button's characterType and lock flags, which the listener only
                // reads later, when the button is pressed.
                characterButton.SetData(characterData);
            }
        }

        public void SetAvailable(bool value)
        {
            for (var i = 0; i < this.menuItems.Count; i++)
            {
                var characterButton = this.menuItems[i];
                characterButton.SetSelectable(value);
            }

            icon.SetAvailable(value);

            // Only the local y changes, to 0 when available and 50 when not; x and z keep their
            // current values.
            var anchoredPosition = currentTransform.localPosition;
            if (value) {
                anchoredPosition.y = 0;
            } else {
                anchoredPosition.y = 50;
            }

            var positionMotion = new PositionMotion();
            positionMotion.SetParameters(anchoredPosition, gameObject, isLocal: true);
            positionMotion.duration = 0.3f;

            var motionManager = GetComponentInParent<MotionManager>();
            motionManager.Add(positionMotion, removeOverlaps: true);
        }

        public void UnSelect()
        {
            // Clears only the first selected button found, and a locked button ignores
            // SetSelected.
            var selected = this.menuItems.FirstOrDefault(x => x.isSelected);
            if (selected != null) {
                selected.SetSelected(false);
            }
        }

        public void SetSelected(MatchCharacterType characterType, bool value)
        {
            // FirstOrDefault gives null for a type the menu lacks, so callers must pass a type
            // that ContainsCharacter confirms; otherwise the call below is made on null.
            var characterButton = this.menuItems.FirstOrDefault(x => x.characterType == characterType);
            characterButton.SetSelected(value);
        }

        public bool ContainsCharacter(MatchCharacterType characterType)
        {
            return this.menuItems.Any(x => x.characterType == characterType);
        }

        public UICharacterSelectButton GetCharacter(MatchCharacterType characterType)
        {
            return this.menuItems.FirstOrDefault(x => x.characterType == characterType);
        }

        public void ShakeIcon(int repeatCount = 2)
        {
            icon.Shake(repeatCount);
        }

        public void ShakeContents(int repeatCount = 2)
        {
            for (var i = 0; i < menuItems.Count; i++)
            {
                var character = menuItems[i];
                character.Shake(repeatCount);
            }
        }

        /// <summary>
        /// These are Serializable UnityEvent subclasses, so the events can be wired up in the
        /// Inspector.
        /// </summary>
        [Serializable]
        public class CharacterSelectEvent : UnityEvent<MatchCharacterType> { }

        [Serializable]
        public class CharacterSelectErrorEvent : UnityEvent<PlayerSelectErrorCode, MatchCharacterType> { }
    }
}
