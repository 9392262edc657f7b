/*
 * Shows an on/off state as ON or OFF text and, when an icon image is assigned, as one of two
 * sprites resized to native size. Only the IsToggled setter refreshes these visuals, so writing
 * the public isToggled field directly leaves them unchanged.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Midavel.Match
{
    public class UIToggleButton : MonoBehaviour
    {
        public TextMeshProUGUI valueText;
        public Image iconImage;
        public Sprite onImage;
        public Sprite offImage;
        public bool isToggled = false;

        public bool IsToggled
        {
            get
            {
                return isToggled;
            }
            set
            {
                isToggled = value;
                valueText.text = isToggled ? "ON" : "OFF";

                if(iconImage != null)
                {
                    iconImage.sprite = this.isToggled ? onImage : offImage;
                    iconImage.SetNativeSize();
                }
            }
        }
    }
}
