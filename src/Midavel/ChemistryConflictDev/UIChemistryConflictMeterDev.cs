using TMPro;
using UnityEngine;

namespace Midavel.ChemistryConflictDev
{
	public class UIChemistryConflictMeterDev : MonoBehaviour
	{
		public TextMeshProUGUI chemistryText;
		public float targetValue;
		private float curValue;
		private float valueVelocity;
		public float smoothTime = 0.4f;

		/// <summary>
		///     Updates every frame.
		/// </summary>
		private void Update()
		{
			// Eases toward targetValue over about smoothTime seconds. The number shown is rounded,
			// so 1.6 displays as 2.
			this.curValue = Mathf.SmoothDamp(curValue, targetValue, ref valueVelocity, smoothTime);
			ChemistryText      = Mathf.RoundToInt(this.curValue).ToString();
			// Below -2 shows red, from -2 up to 2 shows white, and 2 or more shows green.
			if (curValue < -2.0f)
			{
				ChemistryTextColor = Color.red;
			}
			else if (curValue < 2.0f)
			{
				ChemistryTextColor = Color.white;
			}
			else
			{
				ChemistryTextColor = Color.green;
			}
		}

		/// <summary>
		///     Sets the target value for the meter to animate.
		/// </summary>
		/// <param name="targetValue">Target value.</param>
		/// <param name="smooth">If the meter value should animate to the target.</param>
		public void SetTargetValue(float targetValue, bool smooth = true)
		{
			this.targetValue = targetValue;
			if (!smooth)
			{
				curValue = targetValue;
			}
		}

		public Color ChemistryTextColor
		{
			get => chemistryText.color;
			set => chemistryText.color = value;
		}

		/// <summary>
		///     Gets or sets the chemistry text.
		/// </summary>
		public string ChemistryText
		{
			get => chemistryText.text;
			set => chemistryText.SetText(value);
		}
	}
}
