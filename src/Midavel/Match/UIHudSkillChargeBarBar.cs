using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Match
{
    /// <summary>
    /// Same easing as UIHudSkillChargeBar, but y and z scale stay zero, so the bar keeps a zero
    /// scale on those axes.
    /// </summary>
    public class UIHudSkillChargeBarBar : MonoBehaviour
    {
        public RectTransform barTransform;

        public float currentValue;
        public float targetValue;

        private Vector3 currentScale;

        private void Start()
        {
            currentScale = new Vector3(0, 0, 0);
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
