/*
 * Animates a dialogue character's container between an off pose and an in pose. The in-motion
 * snaps the container to the off pose and tweens it in over 0.3s, then sets
 * hasAnimatedInCharacter. The out-motion clears the flag as it starts, tweens back out and
 * destroys this formation point. Both return null and log an error when no character is assigned,
 * so callers must set character first and null-check the result.
 */
using System;
using Mode;
using UnityEngine;

namespace Midavel.Cutscene
{
	public class UICutsceneDialogueCharacterFormationPoint : MonoBehaviour
	{
		[NonSerialized]
		public DialogueCharacter character;

		[NonSerialized]
		public bool hasAnimatedInCharacter;
		public RectTransform container;

		/// <summary>
		/// These poses are the container's local position and Euler angles. By default the off pose
		/// is 400 units down and tilted 40 degrees.
		/// </summary>
		public Vector3 outPosition = new Vector3(0, -400f, 0);
		public Vector3 inPosition = new Vector3(0, 0, 0);
		public Vector3 outRotation = new Vector3(0, 0, 40f);
		public Vector3 inRotation = new Vector3(0, 0, 0f);

		public IMotion GetAnimateInMotion(float startDelay = 0f, Action onComplete = null)
		{
			if (!HasCharacter)
			{
				Debug.LogError("No character to animate in.");
				return null;
			}

			// The off pose is applied as soon as the motion is built, so the character sits off
			// screen during any startDelay.
			container.localPosition = outPosition;
			container.localEulerAngles = outRotation;

			GroupMotion group = new GroupMotion();
			group.startDelay = startDelay;
			PositionMotion positionMotion = new PositionMotion();
			positionMotion.SetParameters(inPosition, container.gameObject, true);
			positionMotion.SetEaseEquation(Quadratic.easeOut);
			positionMotion.duration = 0.3f;

			RotationMotion rotationMotion = new RotationMotion();
			rotationMotion.SetParameters(inRotation, container.gameObject, true);
			rotationMotion.SetEaseEquation(Quadratic.easeOut);
			rotationMotion.duration = 0.3f;

			group.Add(positionMotion, rotationMotion);
			group.onComplete += () => {
				hasAnimatedInCharacter = true;
				onComplete.SafeInvoke();
			};

			return group;
		}

		public IMotion GetAnimateOutMotion(Action onComplete = null)
		{
			if (!HasCharacter)
			{
				Debug.LogError("No character to animate out.");
				return null;
			}
			GroupMotion group = new GroupMotion();
			// The flag is cleared when the slide starts, not when it ends, so the character counts
			// as out while it is still leaving.
			group.onStart += () => {
				hasAnimatedInCharacter = false;
			};
			PositionMotion positionMotion = new PositionMotion();
			positionMotion.SetParameters(outPosition, container.gameObject, true);
			positionMotion.SetEaseEquation(Quadratic.easeIn);
			positionMotion.duration = 0.3f;

			RotationMotion rotationMotion = new RotationMotion();
			rotationMotion.SetParameters(outRotation, container.gameObject, true);
			rotationMotion.SetEaseEquation(Quadratic.easeIn);
			rotationMotion.duration = 0.3f;

			group.Add(positionMotion, rotationMotion);
			group.onComplete += () => {
				onComplete.SafeInvoke();
				// The callback runs before Destroy, and Unity defers destruction to the end of the
				// frame, so the callback can still use this object.
				Destroy(gameObject);
			};

			return group;
		}

		public bool HasCharacter { get { return character != null; } }
	}
}
