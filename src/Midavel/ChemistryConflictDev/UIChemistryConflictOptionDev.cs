using UnityEngine;
using TMPro;
using Midavel.ChemistryConflict;

namespace Midavel.ChemistryConflictDev
{
	public class UIChemistryConflictOptionDev : MonoBehaviour
	{
		public TextMeshProUGUI optionText;

		private ChemistryConflictNodeAnswerData nodeAnswer;

		/// <summary>
		///     Gets or sets the option text.
		/// </summary>
		public string OptionText
		{
			get => optionText.text;
			set => optionText.SetText(value);
		}

		/// <summary>
		///     Gets or sets the node answer.
		/// </summary>
		public ChemistryConflictNodeAnswerData NodeAnswer
		{
			get => this.nodeAnswer;
			set => this.nodeAnswer = value;
		}

		[SerializeField]
		private Transform backgroundTransform;

		public float ScaleX
		{
			set
			{
				var currentScale = backgroundTransform.localScale;
				currentScale.x = value;
				backgroundTransform.localScale = currentScale;
			}
		}
		
		/// <summary>
		///     Called when the option is pressed.
		/// </summary>
		public void OnOptionPress()
		{
			// Answers without a connection ignore the press, so the conflict keeps waiting for
			// another option.
			if (nodeAnswer.HasConnection)
			{
				ChemistryConflictControllerDev.Instance.InvokeOptionPress(nodeAnswer);
			}
		}
	}
}
