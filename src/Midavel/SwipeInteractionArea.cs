/*
 * Tracks a press on a UI area and reports how far the pointer moves each frame while the press
 * lasts. Pointer down records the starting position and raises OnSwipeStart. Each Update takes the
 * difference from the previous frame's position and raises OnSwipeChanged only when that
 * difference is non-zero. Pointer up stops tracking and raises OnSwipeEnd.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Midavel
{
    public class SwipeInteractionArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent OnSwipeStart;
        public UnityEvent OnSwipeEnd;
        public SwipeVelocityEvent OnSwipeChanged;

        public bool isPressDown;

        public Vector3 velocity = Vector3.zero;

        private Vector3 lastInputPosition = Vector3.zero;

        public Vector3 InteractionPosition
        {
            get
            {
                var result = Vector3.zero;
                // On touch devices only the first touch is read, and with no touches the result is
                // zero.
                if (Input.touchSupported)
                {
                    if (Input.touchCount > 0)
                    {
                        var touch = Input.touches[0];
                        result = touch.position;
                    }
                }
                else
                {
                    result = Input.mousePosition;
                }
                return result;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressDown = true;
            lastInputPosition = InteractionPosition;
            OnSwipeStart?.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressDown = false;
            OnSwipeEnd?.Invoke();
        }

        private void Update()
        {
            if (isPressDown)
            {
                var currentInputPosition = InteractionPosition;
                // This is pixels moved per frame, not per second: a move from (100,200) to
                // (110,195) gives (10,-5,0).
                velocity = currentInputPosition - lastInputPosition;
                lastInputPosition = currentInputPosition;

                if (velocity != Vector3.zero)
                {
                    OnSwipeChanged?.Invoke(velocity);
                }
            }
        }

        [System.Serializable]
        public class SwipeVelocityEvent : UnityEvent<Vector3>
        {
        }
    }
}
