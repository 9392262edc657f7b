/*
 * Implements an on-screen virtual stick. Pointer or drag events move a knob, and its offset from
 * the control's centre becomes a world-plane direction and a 0-to-1 push amount. When released,
 * Update springs the knob back to its starting local position. Other components read isMoving,
 * currentDirection and moveAmount.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Midavel.Match
{
    public class UIHudMovementControl : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        public float movementDistanceMin;
        public float movementDistanceMax;
        public float moveAmount;
        public bool isMoving;
        /// <summary>
        /// Knob offsets shorter than this are treated as no direction.
        /// </summary>
        public float magnitudeThreshold;

        public GameObject controlObject;
        public Image backgroundImage;
        public Image controlImage;

        /// <summary>
        /// Screen up and down map onto world x and screen left and right onto world z. See the end
        /// of SetControlPosition.
        /// </summary>
        public Vector3 currentDirection = Vector3.zero;

        private Transform controlTransform;

        private Vector3 originPosition;

        /// <summary>
        /// Each return frame adds spring times the remaining gap to the velocity, then multiplies
        /// the velocity by friction.
        /// </summary>
        public float spring = 0.8f;
        public float friction = 0.5f;

        private Vector2 deltaPosition = Vector2.zero;
        private Vector2 currentPosition = Vector2.zero;
        private Vector2 velocityPosition = Vector2.zero;

        private void Start()
        {
            controlTransform = controlObject.transform;
            originPosition = controlTransform.localPosition;
        }

        private void Update()
        {
            // Clears the velocity while the pointer holds the knob, so the return after release
            // starts from rest.
            if (isMoving) {
                velocityPosition = Vector2.zero;
                return;
            }

            float tolerance = 0.01f;
            float distance = Vector2.Distance(controlTransform.localPosition, originPosition);

            if (distance > 0f) {
                // Snaps to origin within 0.01 so the oscillation ends instead of creeping forever.
                if (distance < tolerance) {
                    controlTransform.localPosition = originPosition;
                } else {
                    deltaPosition = originPosition - controlTransform.localPosition;
                    // For example, knob 10 right of origin with spring 0.8 and friction 0.5:
                    // velocity becomes -4, knob moves to 6. Next frame the velocity is -4.4, and
                    // the knob reaches 1.6.
                    velocityPosition.x += deltaPosition.x * spring;
                    velocityPosition.x *= friction;

                    velocityPosition.y += deltaPosition.y * spring;
                    velocityPosition.y *= friction;

                    // currentPosition is read from the knob's position each frame, so a return
                    // starts from wherever the knob actually is.
                    currentPosition = controlTransform.localPosition;
                    currentPosition += velocityPosition;
                    controlTransform.localPosition = currentPosition;
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isMoving = true;
            // A plain tap also moves the knob; dragging is not needed.
            SetControlPosition(eventData.position);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isMoving = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isMoving = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            SetControlPosition(eventData.position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isMoving = false;
        }

        private void SetControlPosition(Vector3 position)
        {
            // Ignores positions that arrive after release.
            if (!isMoving) {
                return;
            }

            // Puts the knob under the pointer, then reads its offset in the parent's local space.
            controlTransform.position = position;
            Vector3 localPosition = controlTransform.localPosition;
            float magitude = localPosition.magnitude;
            // Inside the dead zone the direction is zeroed, and moveAmount keeps its previous
            // value.
            if (magitude < magnitudeThreshold) {
                currentDirection = Vector2.zero;
                return;
            }

            Vector3 normal = localPosition.normalized;

            // stay on region
            float distance = Mathf.Sqrt(localPosition.x * localPosition.x + localPosition.y * localPosition.y);

            if (distance > movementDistanceMax) {
                // Clamps the knob to the rim at movementDistanceMax along the same heading. The
                // distance used below is the unclamped one.
                controlTransform.localPosition = normal * movementDistanceMax;
            }

            // For example, with min 10 and max 50, an offset of 30 gives (30 - 10) / 40 = 0.5, and
            // offsets up to 10 give 0.
            moveAmount = Mathf.Max(0, distance - movementDistanceMin) / (movementDistanceMax - movementDistanceMin);

            // Dragging right, normal (1, 0), gives direction (0, 0, 1); dragging up, normal (0,
            // 1), gives (-1, 0, 0).
            currentDirection.x = -normal.y;
            currentDirection.z = normal.x;
        }
    }
}
