/*
 * Switches a dialogue portrait between an active look and a slightly shrunk, darkened inactive
 * look. Awake caches the starting position, scale and image colours and derives the inactive
 * versions from them. SetActive and SetInactive apply either set instantly, while the Get...Motion
 * methods build motions that tween to them for the caller to run. The expression motions fade the
 * CanvasGroup in or out, and the out motion destroys the whole GameObject when it ends. The bounce
 * motion scales only the first child container.
 */
using Mode;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel
{
    [RequireComponent(typeof(RectTransform))]
    public class DialogueCharacter : MonoBehaviour
    {
        /// <summary>
        /// Filled by Reset in the editor; Awake reads it, so it must be assigned before the
        /// component wakes.
        /// </summary>
        public RectTransform currentTransform;

        public GameObject container;
        public CanvasGroup canvasGroup;
        public Image[] characterImages;

        // configurable inactive values
        private Vector3 inactivePositonOffset = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// For a local scale of (1,1,1), the inactive scale is (0.97,0.97,0.97).
        /// </summary>
        private float inactiveScaleFactor = 0.97f;
        private float inactiveDarkenFactor = 0.2f;

        // cached initial/inactive values
        private Vector3 initialPosition;
        private Vector3 inactivePosition;
        private Vector3 initialScale;
        private Vector3 inactiveScale;

        /// <summary>
        /// Indexed in step with characterImages, and both sized in Awake from its length at that
        /// moment. SetActive, SetInactive and the motions rely on the lengths still matching.
        /// </summary>
        private Color[] initialColors;
        private Color[] inactiveColors;

        private void Reset()
        {
            currentTransform = transform as RectTransform;
            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            characterImages = GetComponentsInChildren<Image>();
            // GetChild(0) throws when the object has no child; that first child becomes the
            // container the bounce motion scales.
            container = currentTransform.GetChild(0).gameObject;
        }

        private void Awake()
        {
            initialPosition = currentTransform.localPosition;
            inactivePosition = initialPosition + inactivePositonOffset;
            initialScale = currentTransform.localScale;
            inactiveScale = initialScale * inactiveScaleFactor;

            // Colours are captured only once here, so later changes to an image's base colour are
            // not picked up by either set.
            var count = characterImages.Length;
            initialColors = new Color[count];
            inactiveColors = new Color[count];
            for (int i = 0; i < count; i++)
            {
                var color = characterImages[i].color;
                initialColors[i] = color;
                inactiveColors[i] = color.Darken(inactiveDarkenFactor);
            }
        }

        public void SetActive()
        {
            currentTransform.localPosition = initialPosition;
            currentTransform.localScale = initialScale;

            for (int i = 0; i < characterImages.Length; i++)
            {
                characterImages[i].color = initialColors[i];
            }
        }

        public void SetInactive()
        {
            currentTransform.localPosition = inactivePosition;
            currentTransform.localScale = inactiveScale;

            for (int i = 0; i < characterImages.Length; i++)
            {
                characterImages[i].color = inactiveColors[i];
            }
        }

        public IMotion GetDeactivateMotion()
        {
            const float duration = 0.3f;

            var positionMotion = new PositionMotion();
            positionMotion.SetParameters(inactivePosition, currentTransform.gameObject, true);
            positionMotion.SetEaseEquation(Quadratic.easeOut);
            positionMotion.duration = duration;

            var scaleMotion = new ScaleMotion();
            scaleMotion.SetParameters(inactiveScale, currentTransform.gameObject);
            scaleMotion.SetEaseEquation(Quadratic.easeOut);
            scaleMotion.duration = duration;

            // Every part shares the 0.3s duration and ease, so position, scale and colour arrive
            // together. A portrait with three images gives a group of five motions.
            var groupMotion = new GroupMotion();
            groupMotion.Add(positionMotion, scaleMotion);

            for (int i = 0; i < characterImages.Length; i++)
            {
                var colorMotion = new ColorImageMotion();
                colorMotion.SetParameters(inactiveColors[i], characterImages[i]);
                colorMotion.SetEaseEquation(Quadratic.easeOut);
                colorMotion.duration = duration;
                groupMotion.Add(colorMotion);
            }

            return groupMotion;
        }

        /// <summary>
        /// Mirrors GetDeactivateMotion, tweening back to the cached initial position, scale and
        /// colours.
        /// </summary>
        public IMotion GetActivateMotion()
        {
            const float duration = 0.3f;

            var positionMotion = new PositionMotion();
            positionMotion.SetParameters(initialPosition, currentTransform.gameObject, true);
            positionMotion.SetEaseEquation(Quadratic.easeOut);
            positionMotion.duration = duration;

            var scaleMotion = new ScaleMotion();
            scaleMotion.SetParameters(initialScale, currentTransform.gameObject);
            scaleMotion.SetEaseEquation(Quadratic.easeOut);
            scaleMotion.duration = duration;

            var groupMotion = new GroupMotion();
            groupMotion.Add(positionMotion, scaleMotion);

            for (int i = 0; i < characterImages.Length; i++)
            {
                var colorMotion = new ColorImageMotion();
                colorMotion.SetParameters(initialColors[i], characterImages[i]);
                colorMotion.SetEaseEquation(Quadratic.easeOut);
                colorMotion.duration = duration;
                groupMotion.Add(colorMotion);
            }

            return groupMotion;
        }

        public IMotion GetExpressionInMotion()
        {
            var motion = new AlphaCanvasGroupMotion();
            motion.SetParameters(1f, canvasGroup);
            motion.SetEaseEquation(Linear.easeNone);
            motion.duration = 0.15f;
            return motion;
        }

        public IMotion GetExpressionOutMotion()
        {
            var motion = new AlphaCanvasGroupMotion();
            motion.SetParameters(0f, canvasGroup);
            motion.SetEaseEquation(Linear.easeNone);
            // With a 0.15s delay and a 0.15s fade, the portrait is gone 0.3s after the motion
            // starts. The completion handler then destroys the portrait, so it cannot be shown
            // again.
            motion.startDelay = 0.15f;
            motion.duration = 0.15f;
            motion.onComplete += () => Destroy(this.gameObject);
            return motion;
        }

        public IMotion GetBounceMotion(float startDelay = 0f)
        {
            // Resetting the scale to 1 first stops repeated bounces from starting on a scale left
            // by an earlier one.
            container.transform.localScale = new Vector3(1f, 1f, 1f);
            var motion = MotionUtil.GetScaleFromMotion(container, new Vector3(1.03f, 1.03f, 1f), 0.8f);
            motion.SetEaseEquation(Elastic.easeOut);
            motion.startDelay = startDelay;
            return motion;
        }
    }
}
