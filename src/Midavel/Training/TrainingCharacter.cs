using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Midavel.Training
{
	/// <summary>
	/// The 3D character behind the training podium. Once an answer is chosen, TrainingManager calls
	/// SetButtonPressState: the character presses the podium button and raises ButtonPressed when
	/// the press lands, then reacts with SetRightState or SetWrongState.
	/// </summary>
	public class TrainingCharacter : MonoBehaviour
	{
		/// <summary>
		/// Seconds from the start of the press until the hand reaches the button.
		/// </summary>
		public float buttonPressDuration = 0.5f;

		public event Action ButtonPressed;

		private Animator currentAnimator;

		private void Awake()
		{
			currentAnimator = GetComponentInChildren<Animator>();
		}

		public void SetButtonPressState()
		{
			currentAnimator.SetTrigger(TrainingCharacterAnimatorTriggerNames.BUTTON_PRESS);
			this.DelayedAction(buttonPressDuration, () => ButtonPressed.SafeInvoke());
		}

		public void SetRightState()
		{
			var rightType = Random.Range(0, Enum.GetValues(typeof(TrainingCharacterAnimatorRightTypes)).Length);
			currentAnimator.SetInteger(TrainingCharacterAnimatorValueNames.RIGHT_TYPE, rightType);
			currentAnimator.SetTrigger(TrainingCharacterAnimatorTriggerNames.RIGHT);
		}

		public void SetWrongState()
		{
			var wrongType = Random.Range(0, Enum.GetValues(typeof(TrainingCharacterAnimatorWrongTypes)).Length);
			currentAnimator.SetInteger(TrainingCharacterAnimatorValueNames.WRONG_TYPE, wrongType);
			currentAnimator.SetTrigger(TrainingCharacterAnimatorTriggerNames.WRONG);
		}

		/// <summary>
		/// Sets the outline shader's width on the materials of the character's renderers.
		/// </summary>
		public void SetOutlineWidth(float width)
		{
			foreach (var characterRenderer in GetComponentsInChildren<Renderer>(true))
			{
				foreach (var material in characterRenderer.materials)
				{
					material.SetFloat(MaterialValueConstants.OUTLINE_WIDTH, width);
				}
			}
		}
	}
}
