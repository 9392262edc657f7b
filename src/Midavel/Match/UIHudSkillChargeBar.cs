/*
 * Eases a horizontal charge bar toward targetValue every frame by scaling its RectTransform on x.
 * It can also show or hide an optional disabled-state image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Match
{
    public class UIHudSkillChargeBar : MonoBehaviour
    {
        public RectTransform barTransform;
        public Image barImage;
        public Image disabledImage;

        public float currentValue;
        public float targetValue;

        private Vector3 currentScale;

        public bool DisabledImageVisibility {
            set {
                // The disabled image is optional; with none assigned, setting this does nothing.
                if (disabledImage != null) {
                    disabledImage.gameObject.SetActive(value);
                }
            }
        }

        private void Start()
        {
            currentScale = new Vector3(0, 1, 1);
            barTransform.localScale = currentScale;
        }

        private void Update()
        {
            // Closes 20 percent of the gap each frame; for example, from 0 toward 1 it reads 0.2,
            // 0.36 and then 0.488. The speed depends on the frame rate.
            currentValue += (targetValue - currentValue) * 0.2f;

            currentScale.x = currentValue;
            barTransform.localScale = currentScale;
        }
    }
}
