/*
 * Scrolls a credits panel upward every frame and invokes onComplete once, when the panel's
 * vertical position passes scrollTarget.
 */
using System;
using UnityEngine;

namespace Midavel.GameComplete
{
    public class GameCompleteCreditsRoller : MonoBehaviour
    {
        public RectTransform contentTransform;
        public float scrollSpeed = 0.5f;
        public float scrollPosition;
        public float scrollTarget = 2000.0f;

        public bool isComplete;
        public Action onComplete;

        /// <summary>
        /// Captured in Awake so scrollPosition is an offset from the authored position.
        /// </summary>
        private Vector3 startPosition;

        private void Awake()
        {
            // Store off the original position
            startPosition = contentTransform.anchoredPosition;
        }

        public void SetVisible(bool value)
        {
            gameObject.SetActive(value);
        }

        private void Update()
        {
            // Added per frame, not scaled by time: at 0.5 a frame, 2000 units take 4000 frames.
            scrollPosition += scrollSpeed;

            var position = contentTransform.anchoredPosition;
            position.y = startPosition.y + scrollPosition;
            contentTransform.anchoredPosition = position;

            // Tests absolute y, so a start y of 500 finishes after 1500 units; scrolling continues
            // afterward.
            if (!isComplete && position.y > scrollTarget)
            {
                isComplete = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
    }
}
