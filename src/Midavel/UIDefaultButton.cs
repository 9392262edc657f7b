/*
 * Button behaviour for UI pointer events. Pressing shrinks the object by rollOverScale through the
 * parent MotionManager, releasing scales it back, and a click plays an optional sound and invokes
 * OnPressed. IsInteractive and IsDisabled walk every child Graphic except those in
 * ignoredGraphics; the first switches raycast targets and the second switches alpha. The press
 * scaling is skipped while the button is not interactive, but the click handler does not check
 * that flag.
 */
using UnityEngine;
using Mode;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

namespace Midavel
{
    public class UIDefaultButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent OnPressed;
        public float rollOverScale = 0.9f;
        public float enableAlpha = 1;
        public float disableAlpha = 0.6f;
        public SfxName sfxName = SfxName.NONE;
        public List<Graphic> ignoredGraphics;
        /// <summary>
        /// Scale captured in Awake; every press is computed from this rest size and returns to it.
        /// </summary>
        Vector3 defaultScale;
        MotionManager motionManager;

        bool isInteractive = true;

        void Awake()
        {
            // Looked up in the parents once; both press and release queue their motions on it.
            this.motionManager = GetComponentInParent<MotionManager>();
            this.defaultScale = transform.localScale;
        }

        //IPointerClickHandler
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (sfxName != SfxName.NONE)
            {
                SfxManager sfxManager = SfxManager.Instance;
                sfxManager.PlayAudio(sfxName, 0.2f, 1f);
            }
            if (OnPressed != null)
            {
                OnPressed.Invoke();
            }
        }
        //IPointerDownHandler
        public void OnPointerDown(PointerEventData eventData)
        {
            OnPressDown();
        }

        //IPointerUpHandler
        public void OnPointerUp(PointerEventData eventData)
        {
            OnPressUp();
        }

        public bool IsInteractive
        {
            get
            {
                return isInteractive;
            }
            set
            {
                isInteractive = value;
                // Passing true includes inactive children, so graphics that are currently hidden
                // are updated too.
                var components = GetComponentsInChildren<Graphic>(true);
                foreach (Graphic component in components)
                {
                    if (ignoredGraphics.Contains(component))
                    {
                        // Dont change raycastTarget
                        continue;
                    }
                    component.raycastTarget = value;
                }
            }
        }

        public bool IsDisabled
        {
            set
            {
                var components = GetComponentsInChildren<Graphic>(true);
                foreach (Graphic component in components)
                {
                    if (ignoredGraphics.Contains(component))
                    {
                        continue;
                    }
                    var initialColor = component.color;
                    // Only alpha changes and each graphic keeps its own RGB. With the defaults,
                    // disabled alpha is 0.6 and enabled alpha is 1.
                    initialColor.a = value ? this.disableAlpha : this.enableAlpha;
                    component.color = initialColor;
                }
            }
        }

        protected void OnPressDown()
        {
            if (!isInteractive)
            {
                return;
            }

            // With rollOverScale 0.9 and a rest scale of (2, 2, 1), the target is (1.8, 1.8, 0.9).
            var targetScale = new Vector3(rollOverScale * defaultScale.x, rollOverScale * defaultScale.y, rollOverScale);
            var motion = new ScaleMotion();
            motion.SetParameters(targetScale, gameObject);
            motion.duration = 0.15f;
            motionManager.Add(motion, true, true);
        }

        protected void OnPressUp()
        {
            if (!isInteractive)
            {
                return;
            }
            var motion = new ScaleMotion();
            motion.SetParameters(defaultScale, gameObject);
            // The 0.15 s start delay matches the press-down duration, so the return begins once
            // the shrink would have finished.
            motion.startDelay = 0.15f;
            motion.duration = 0.1f;
            motionManager.Add(motion, false, true);
        }

        /// <summary>
        /// Only finds buttons under active objects, because GetComponentsInChildren is called
        /// without includeInactive.
        /// </summary>
        public static void SetAllInteractive(GameObject gameObject, bool interactive)
        {
            UIDefaultButton[] defaultButtons = gameObject.GetComponentsInChildren<UIDefaultButton>();
            foreach (UIDefaultButton button in defaultButtons)
            {
                button.IsInteractive = interactive;
            }
        }
    }
}
