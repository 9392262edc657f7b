/*
 * Builds the tween motions for the intro digestor image. The in-motion snaps the image to an
 * enlarged, tilted pose and then rotates it back in 0.1s while scaling it to 1 with a bounce over
 * 0.2s. The out-motion drops it 1800 units while tilting it, then destroys the object. Callers run
 * the returned group themselves.
 */
using Mode;
using UnityEngine;

namespace Midavel.Cutscene
{
	public class IntroDigestorImage : MonoBehaviour
	{
		public IMotion GetAnimateInMotion()
		{
			Transform transform = gameObject.transform;
			// The starting pose of 1.3 scale and -15 degrees is applied when the motion is built,
			// not when it starts, so build it just before playing it.
			transform.localScale = Vector3.one * 1.3f;
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -15));

			GroupMotion group = new GroupMotion();
			group.targetObject = this;

			RotationMotion rotationMotion = new RotationMotion();
			rotationMotion.SetParameters(Vector3.zero, gameObject, true);
			rotationMotion.SetEaseEquation(Quadratic.easeOut);
			rotationMotion.duration = 0.1f;

			ScaleMotion scaleMotion = new ScaleMotion();
			scaleMotion.SetParameters(Vector3.one, gameObject);
			scaleMotion.SetEaseEquation(Bounce.easeOut);
			scaleMotion.SetEaseParams(0.8f, 0.5f);
			scaleMotion.duration = 0.2f;

			group.Add(rotationMotion);
			group.Add(scaleMotion);

			return group;
		}

		public IMotion GetAnimateOutMotion()
		{
			Transform transform = gameObject.transform;
			Vector3 position = transform.localPosition;

			GroupMotion group = new GroupMotion();
			group.targetObject = this;

			PositionMotion positionMotion = new PositionMotion();
			// The target is 1800 units below the local position read when this method is called.
			// Destroying on completion means the image cannot be animated again afterwards.
			positionMotion.SetParameters(position + Vector3.down * 1800f, gameObject, true);
			positionMotion.SetEaseEquation(Back.easeOut);
			positionMotion.duration = 0.4f;

			RotationMotion rotationMotion = new RotationMotion();
			rotationMotion.SetParameters(new Vector3(0, 0, 10), gameObject, true);
			rotationMotion.SetEaseEquation(Quadratic.easeIn);
			rotationMotion.duration = 0.3f;

			group.Add(rotationMotion);
			group.Add(positionMotion);
			group.onComplete += () => {
				Destroy(gameObject);
			};

			return group;
		}
	}
}
