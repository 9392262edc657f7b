/*
 * Two-state switch whose knob is reparented to an on or off anchor and slid into place. Clicking
 * flips IsOn; a real change animates the knob over 0.25 s and raises Toggled. SilentSet instead
 * snaps the knob with no animation or event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Mode;

namespace Midavel
{
    public class UIToggleSwitch : MonoBehaviour, IPointerClickHandler
    {
        public RectTransform knob;
        public RectTransform onAnchor;
        public RectTransform offAnchor;

        [SerializeField]
        bool isOn = false;
        MotionManager motionManager;

        public UnityEvent Toggled = new UnityEvent();

        public bool IsOn
        {
            get
            {
                return isOn;
            }
            set
            {
                // Only an actual change reaches the animation and the event, so setting the same
                // value twice fires Toggled once.
                if (isOn != value)
                {
                    isOn = value;
                    OnToggleSwitchChangedImpl();
                }
            }
        }

        public bool IsValid
        {
            get
            {
                return knob && onAnchor && offAnchor;
            }
        }


        public void ToggleSwitch()
        {
            IsOn = !IsOn;
        }

        public void SilentSet(bool isOn)
        {
            this.isOn = isOn;

            var anchor = isOn ? onAnchor : offAnchor;

            // Unlike the animated path, this does not check IsValid, so all three transforms must
            // be assigned.
            knob.SetParent(anchor, true);
            knob.anchoredPosition = Vector3.zero;
        }

        //IPointerClickHandler
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            ToggleSwitch();
        }

        void OnToggleSwitchChangedImpl()
        {
            if (!IsValid)
            {
                // isOn has already changed here, but without all three transforms neither the
                // motion nor Toggled happens.
                return;
            }

            var anchor = IsOn ? onAnchor : offAnchor;

            // Keeping world position leaves the knob where it was on screen. The motion then moves
            // its anchoredPosition to zero, which is the new anchor's spot.
            knob.SetParent(anchor, true);
            if (motionManager == null)
            {
                // The MotionManager is found or added on the first animated toggle and then
                // cached.
                motionManager = GetComponent<MotionManager>();
                if (motionManager == null)
                {
                    motionManager = gameObject.AddComponent<MotionManager>();
                }
            }

            var m = new Mode.AnchoredPositionMotion();
            var toPosition = Vector3.zero;
            m.SetParameters(toPosition, knob);
            m.SetEaseEquation(Mode.Quadratic.easeOut);
            m.duration = 0.25f;
            motionManager.Add(m, true, true);

            //Trigger event
            if (Toggled != null)
            {
                Toggled.Invoke();
            }
        }
    }


}
