/*
 * Makes a UI button whose clickable area is a circle of hitAreaRadius around the rect's centre.
 * Clicks in the rect's corners fall through. Press and release set isPressed and fire the matching
 * UnityEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Midavel.Match
{
    public class UIHudRoundButton : MonoBehaviour, ICanvasRaycastFilter, IPointerDownHandler, IPointerUpHandler
    {
        public float hitAreaRadius;

        private RectTransform currentTransform;
        public UnityEvent pressDownEvent;
        public UnityEvent pressReleaseEvent;

        public bool isPressed;

        // Use this for initialization
        private void Start()
        {
            currentTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Unity asks this filter whether a point counts as a hit on this graphic; returning false
        /// lets the event pass to objects behind.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 screenPosition, Camera raycastEventCamera)
        {
            Vector2 localPosition;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(currentTransform, screenPosition, raycastEventCamera, out localPosition);

            // Shifts the local point from the pivot to the rect's centre. For example, pivot (0,
            // 0) on a 100x100 rect adds (-50, -50), so the centre point (50, 50) becomes (0, 0).
            Vector2 offset = currentTransform.pivot - new Vector2(0.5f, 0.5f);
            Vector2 halfSize = Vector2.Scale(currentTransform.rect.size, offset);

            return (localPosition + halfSize).magnitude < hitAreaRadius;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
            pressDownEvent.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
            pressReleaseEvent.Invoke();
        }
    }
}
