/*
 * Holds on/off flags for the HUD action buttons: shoot, sprint, trick/tackle, special and
 * pass/switch. Each flag is set by a press-down handler and cleared by its release handler.
 * Trick/tackle and special share one on-screen slot, and the Show methods swap which button object
 * is active. ConsumeInput clears all flags at once, and subclasses can override it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Match
{
    public class UIHudActionControl : MonoBehaviour
    {
        public bool isShootPressed;
        public bool isSprintPressed;
        public bool isTrickTacklePressed;
        public bool isSpecialPressed;
        public bool isPassSwitchPressed;
        public GameObject tricksTackleButtonObject;
        public GameObject specialButtonObject;

        /// <summary>
        /// Starts true, so the trick/tackle button is the one shown in the shared slot until
        /// ShowSpecialButton swaps it.
        /// </summary>
        protected bool isTrickTackleActive = true;

        public Image shootImage;
        public Image sprintImage;
        public Image tackleTrickImage;
        public Image passSwitchImage;
        public Image specialImage;

        public void ShowTrickTackleButton()
        {
            // Already showing trick/tackle, so nothing changes, and a held special flag is kept.
            if (isTrickTackleActive) {
                return;
            }

            isTrickTackleActive = true;

            specialButtonObject.SetActive(false);
            tricksTackleButtonObject.SetActive(true);

            // reset
            isSpecialPressed = false;
        }

        public void ShowSpecialButton()
        {
            if (!isTrickTackleActive) {
                return;
            }

            isTrickTackleActive = false;

            specialButtonObject.SetActive(true);
            tricksTackleButtonObject.SetActive(false);

            // reset
            isTrickTacklePressed = false;
        }

        public void OnSpecialPressDown()
        {
            isSpecialPressed = true;
        }

        public void OnSpecialPressRelease()
        {
            isSpecialPressed = false;
        }

        public void OnShootPressDown()
        {
            isShootPressed = true;
        }

        public void OnShootPressRelease()
        {
            isShootPressed = false;
        }

        public void OnSprintPressDown()
        {
            isSprintPressed = true;
        }

        public void OnSprintPressRelease()
        {
            isSprintPressed = false;
        }

        public void OnTrickTacklePressDown()
        {
            isTrickTacklePressed = true;
        }

        public void OnTrickTacklePressRelease()
        {
            isTrickTacklePressed = false;
        }

        public void OnPassSwitchPressDown()
        {
            isPassSwitchPressed = true;
        }

        public void OnPassSwitchPressRelease()
        {
            isPassSwitchPressed = false;
        }

        /// <summary>
        /// In this class consuming means clearing every flag, so a held button reads as released
        /// until it is pressed again.
        /// </summary>
        public virtual void ConsumeInput()
        {
            ReleaseAll();
        }

        public void ReleaseAll()
        {
            isPassSwitchPressed = isShootPressed = isSpecialPressed = isSprintPressed = isTrickTacklePressed = false;
        }
    }
}
