using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Match
{
    /// <summary>
    /// Same easing as UIHudSkillChargeBar; y and z scale stay at one, so only the x axis
    /// shows the charge.
    /// </summary>
    public class UIHudSkillChargeBarBar : MonoBehaviour
    {
        public RectTransform barTransform;

        public float currentValue;
        public float targetValue;

        private Vector3 currentScale;

        private void Start()
        {
            currentScale = new Vector3(0, 1, 1);
            barTransform.localScale = currentScale;
        }

        private void Update()
        {
            currentValue += (targetValue - currentValue) * 0.2f;

            currentScale.x = currentValue;
            barTransform.localScale = currentScale;
        }
    }
}
