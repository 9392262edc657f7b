/*
 * Shows a pop-up message that stretches open vertically and, by default, squashes shut and
 * destroys itself. The motions are queued on a MotionManager found in a parent, so one must exist
 * above this object.
 */
using Mode;
using System;
using UnityEngine;

namespace Midavel.Warmup
{
    public class UIWarmupMessage : MonoBehaviour
    {
        public RectTransform contents;
        public bool autoAnimateOut = true;

        float screenWidth;
        Transform currentTransform;

        [System.NonSerialized]
        public MotionManager motionManager;

        void Start()
        {
            motionManager = GetComponentInParent<MotionManager>();


            screenWidth = Screen.width;

            currentTransform = transform;

            // With autoAnimateOut, the in and out motions run one after the other and the object
            // is destroyed at the end. Otherwise the message stays open until someone else plays
            // GetAnimateOutMotion.
            var animateIn = GetAnimateInMotion();
            if (autoAnimateOut)
            {
                SequenceMotion sequenceMotion = new SequenceMotion();
                var animateOut = GetAnimateOutMotion();
                sequenceMotion.Add(animateIn, animateOut);
                motionManager.Add(sequenceMotion);
            }
            else
            {
                motionManager.Add(animateIn);
            }
        }

        public IMotion GetAnimateInMotion()
        {
            // Animates contents if it is set, otherwise the whole object. The fallback uses
            // currentTransform, which is only set in Start.
            var motionTransform = contents != null ? contents : currentTransform;
            // Collapses the y scale immediately when the motion is built, so the message is hidden
            // until the 0.7s elastic grow plays.
            motionTransform.localScale = new Vector3(1f, 0f, 1f);

            ScaleMotion animateMotion = new ScaleMotion();
            animateMotion.SetParameters(new Vector3(1f, 1f, 1f), motionTransform.gameObject);
            animateMotion.SetEaseEquation(Elastic.easeOut);
            animateMotion.duration = 0.7f;
            return animateMotion;
        }

        public IMotion GetAnimateOutMotion()
        {
            var motionTransform = contents != null ? contents : currentTransform;
            ScaleMotion sequenceMotion = new ScaleMotion();
            sequenceMotion.SetParameters(new Vector3(1f, 0f, 1f), motionTransform.gameObject);
            sequenceMotion.SetEaseEquation(Quadratic.easeIn);
            sequenceMotion.duration = 0.15f;
            // Holds open for 1s, then squashes the y scale to 0 in 0.15s. Completion destroys the
            // whole GameObject, not just contents.
            sequenceMotion.startDelay = 1f;
            sequenceMotion.onComplete += () => Destroy(gameObject);
            return sequenceMotion;
        }
    }
}
