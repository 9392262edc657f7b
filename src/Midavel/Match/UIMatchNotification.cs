/*
 * Base for short match pop-ups. GetAnimateInMotion builds, but does not queue, a sequence: a
 * slide-from motion starting 300 below the current position, a slide back there after
 * animateOutDelay, then self-destruction. animatedIn and animateOutDelay are protected so
 * subclasses can time work against the visible period.
 */
using System;
using Mode;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Midavel.Match
{
	public class UIMatchNotification : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI text;
		protected bool animatedIn;
		protected float animateOutDelay = 1.5f;

		public virtual IMotion GetAnimateInMotion(Action onComplete = null)
		{
			SequenceMotion motion = new SequenceMotion();
			
			Vector3 newPosition = transform.localPosition;
			newPosition.y -= 300;
			
			PositionMotion slideIn = MotionUtil.GetSlideFromMotion(gameObject, newPosition, 0.2f);
			PositionMotion slideOut = MotionUtil.GetSlideToMotion(gameObject, newPosition, 0.2f);
			
			// This flag is set only after the slide-in ends; subclasses check it before acting.
			slideIn.onComplete += () => animatedIn = true;
			slideOut.startDelay = animateOutDelay;
			// The object destroys itself at the end of the slide-out, so callers must not reuse it
			// afterwards.
			slideOut.onComplete += () => Destroy(gameObject);
			
			motion.Add(slideIn, slideOut);

			if (onComplete != null)
			{
				motion.onComplete += onComplete;
			}

			return motion;
		}

		public string Text
		{
			set { text.SetText(value); }
		}
	}
}
