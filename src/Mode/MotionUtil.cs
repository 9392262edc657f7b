/*
 * Factory helpers that build and configure motion objects for a GameObject or Transform and return
 * them. "From" variants snap the transform to a start value at once and target the value captured
 * just before the snap. "To" variants only target a given value. The bounce helpers pair a grow
 * motion with a return motion: the group version times the return through startDelay, while the
 * sequence version adds them in order.
 */
using UnityEngine;

namespace Mode
{
    public static class MotionUtil
    {
        /// <summary>
        /// The return motion targets Vector3.one, not the object's earlier scale. Its start delay
        /// equals grow plus hold, so 0.2, 1 and 0.3 start the return at 1.2 seconds.
        /// </summary>
        public static GroupMotion GetBounceHoldMotion(GameObject gameObject, Vector3 bounceSize, float growDuration, float holdDuration, float shrinkDuration)
        {
            GroupMotion motion = new GroupMotion();
            
            ScaleMotion bounceMotion = new ScaleMotion();
            bounceMotion.SetParameters(bounceSize, gameObject);
            bounceMotion.SetEaseEquation(Bounce.easeOut);
            bounceMotion.duration = growDuration;

            ScaleMotion returnMotion = new ScaleMotion();
            returnMotion.startDelay = growDuration + holdDuration;
            returnMotion.SetParameters(Vector3.one, gameObject);
            returnMotion.SetEaseEquation(Bounce.easeIn);
            returnMotion.duration = shrinkDuration;

            motion.Add(new IMotion[]{bounceMotion, returnMotion});
            
            return motion;
        }

        public static ScaleMotion GetScaleFromMotion(GameObject gameObject, Vector3 fromScale, float duration)
        {
            // The original scale must be read before the overwrite below; in the other order the
            // target would equal fromScale and nothing would visibly change.
            Vector3 originalScale = gameObject.transform.localScale;
            
            gameObject.transform.localScale = fromScale;
            
            ScaleMotion scaleMotion = new ScaleMotion();
            scaleMotion.SetParameters(originalScale, gameObject);
            scaleMotion.duration = duration;
            scaleMotion.SetEaseEquation(Quadratic.easeOut);
            
            return scaleMotion;
        }
        
        public static ScaleMotion GetScaleFromMotion(Transform transform, Vector3 fromScale, float duration)
        {
            // Same as the GameObject overload, but it reads and writes the given Transform
            // directly.
            Vector3 originalScale = transform.localScale;
            
            transform.localScale = fromScale;
            
            ScaleMotion scaleMotion = new ScaleMotion();
            scaleMotion.SetParameters(originalScale, transform);
            scaleMotion.duration = duration;
            scaleMotion.SetEaseEquation(Quadratic.easeOut);
            
            return scaleMotion;
        }

        public static SequenceMotion GetBounceMotion(GameObject gameObject, Vector3 bounceSize, Vector3 originalSize, float growDuration, float shrinkDuration, System.Action onBounce)
        {
            SequenceMotion motion = new SequenceMotion();
            
			ScaleMotion bounceMotion = new ScaleMotion();
			bounceMotion.SetParameters(bounceSize, gameObject);
			bounceMotion.SetEaseEquation(Quadratic.easeOut);
			bounceMotion.duration = growDuration;
			// onBounce is attached to the grow motion's completion, so it fires at the peak scale
			// rather than at the end.
			bounceMotion.onComplete += onBounce;

			ScaleMotion returnMotion = new ScaleMotion();
			// The return target comes from the originalSize argument, not from the transform, so
			// the caller decides the resting scale.
			returnMotion.SetParameters(originalSize, gameObject);
			returnMotion.SetEaseEquation(Quadratic.easeIn);
			returnMotion.duration = shrinkDuration;
			
			motion.Add(bounceMotion, returnMotion);
            
            return motion;
        }

        public static RotationMotion GetRotateFromMotion(GameObject gameObject, Vector3 fromAngle, float duration, bool isLocal = true)
        {
            // isLocal picks local or world angles for the capture, the snap and SetParameters
            // alike, so all three work in one space.
            Vector3 originalAngle = isLocal ? gameObject.transform.localEulerAngles : gameObject.transform.eulerAngles;
            
            if(isLocal)
                gameObject.transform.localEulerAngles = fromAngle;
            else
                gameObject.transform.eulerAngles = fromAngle;
            
            RotationMotion rotationMotion = new RotationMotion();
            rotationMotion.SetParameters(originalAngle, gameObject, isLocal);
            rotationMotion.duration = duration;
            // Back.easeOut overshoots the target slightly before settling.
            rotationMotion.SetEaseEquation(Back.easeOut);

            return rotationMotion;
        }
        
        public static RotationMotion GetRotateToMotion(GameObject gameObject, Vector3 toAngle, float duration, bool isLocal = true)
        {
            RotationMotion rotationMotion = new RotationMotion();
            rotationMotion.SetParameters(toAngle, gameObject, isLocal);
            rotationMotion.duration = duration;
            rotationMotion.SetEaseEquation(Back.easeOut);

            return rotationMotion;
        }

        public static PositionMotion GetSlideFromMotion(GameObject gameObject, Vector3 fromPosition, float duration, bool isLocal = true)
        {
            // Captures the position before the snap, in local or world space according to isLocal,
            // the same space SetParameters is given.
            Vector3 originalPos = isLocal ? gameObject.transform.localPosition : gameObject.transform.position;
            
            if(isLocal)
                gameObject.transform.localPosition = fromPosition;
            else
                gameObject.transform.position = fromPosition;
            
            PositionMotion positionMotion = new PositionMotion();
            positionMotion.SetParameters(originalPos, gameObject, isLocal);
            positionMotion.duration = duration;
            positionMotion.SetEaseEquation(Back.easeOut);

            return positionMotion;
        }
        
        public static PositionMotion GetSlideToMotion(GameObject gameObject, Vector3 toPosition, float duration, bool isLocal = true)
        {
            PositionMotion positionMotion = new PositionMotion();
            positionMotion.SetParameters(toPosition, gameObject, isLocal);
            positionMotion.duration = duration;
            // Unlike the slide-from helper, this uses Back.easeIn, which pulls back slightly
            // before moving to the target.
            positionMotion.SetEaseEquation(Back.easeIn);

            return positionMotion;
        }
    }
}
