/*
 * Scrolls a list of evenly spaced items downward in an endless loop, wrapping any item that leaves
 * the span to the other end. Speed ramps up to scrollSpeed. StopScrollingOn names an item and a
 * number of passes. After that item crosses a precomputed stop line that many times at full speed,
 * scrolling brakes, slows further near alignment, then eases the item onto the center line.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Midavel
{
    public class UIVerticalAutoScroller : MonoBehaviour
    {
        public List<RectTransform> contentObjects;
        public float scrollSpeed;
        public float acceleration;
        public float deceleration;
        public float normalizationRate;
        /// <summary>
        /// Moves the stop line down by this amount, shifting where braking begins.
        /// </summary>
        public float stopOffset;
        public bool isScrolling = true;

        private float maxContentY;
        private float minContentY;
        private float avgContentY;
        private float contentHeight;
        private float differenceY;
        private float singleContentHeight;
        private float scrollVelocity;
        private float stoppingDistance;
        private float stopContentY;

        private RectTransform stopContent;
        private int scrollCount;
        private int stopCounter;
        private bool stopSwitch;

        private RectTransform normalizedContent;
        private bool isNormalizing;

        /// <summary>
        /// Needs at least two evenly spaced items. Example: items at y 0, 100, 200, 300, 400 give
        /// spacing 100, center 200 and loop height 500. With scrollSpeed 1000 and deceleration
        /// 2000, the braking distance is 1000/2000 × 500 = 250. The stop line starts at 450, wraps
        /// to -50, then is clamped to 5.
        /// </summary>
        void Start()
        {
            maxContentY = contentObjects.Max(x => x.anchoredPosition.y);
            minContentY = contentObjects.Min(x => x.anchoredPosition.y);

            differenceY = Mathf.Abs(maxContentY - minContentY);
            singleContentHeight = differenceY / (contentObjects.Count - 1);
            avgContentY = minContentY + differenceY * 0.5f;
            contentHeight = differenceY + singleContentHeight;
            // Distance covered braking from scrollSpeed to 0 at constant deceleration, v² / (2d).
            stoppingDistance = (scrollSpeed / deceleration) * (scrollSpeed * 0.5f);
            stopContentY = avgContentY + stoppingDistance - stopOffset;
            // Items repeat every contentHeight, so shifting the line by that amount keeps it in
            // range without changing which positions it marks.
            while (stopContentY > maxContentY)
            {
                stopContentY -= contentHeight;
            }
            stopContentY = Mathf.Clamp(stopContentY, minContentY + 5f, maxContentY - 5f);
        }

        void Update()
        {
            // Movement continues while braking, until the velocity reaches 0.
            if (isScrolling || scrollVelocity > 0f)
            {
                float acc = isScrolling ? acceleration : -deceleration;
                scrollVelocity = Mathf.Clamp(scrollVelocity + acc * Time.deltaTime, 0f, scrollSpeed);
                float moveAmount = -scrollVelocity * Time.deltaTime;
                // Below half speed while braking, each step is scaled by a factor that the
                // Normalize extension computes from the nearest item's distance to the center.
                if (!isScrolling && scrollVelocity < scrollSpeed * 0.5f)
                {
                    float minDistanceY = contentObjects.Min(x => Mathf.Abs(x.localPosition.y - avgContentY));
                    moveAmount *= minDistanceY.Normalize(0f, singleContentHeight * 0.4f, 0.1f, 1f, true);
                }
                MoveContentBy(moveAmount);
            }

            // Passes are counted only at full speed. stopSwitch arms when the item is above the
            // line, and a pass is counted when it next drops below. A scrollCount of 0 stops on
            // the first full-speed frame.
            if (stopContent != null)
            {
                if (scrollVelocity >= scrollSpeed)
                {
                    if (!stopSwitch)
                    {
                        Vector3 localPos = stopContent.localPosition;
                        if (localPos.y > stopContentY)
                        {
                            stopSwitch = true;
                        }
                    }
                    else
                    {
                        Vector3 localPos = stopContent.localPosition;
                        if (localPos.y < stopContentY)
                        {
                            stopSwitch = false;
                            ++stopCounter;
                        }
                    }

                    if (stopCounter >= scrollCount)
                    {
                        // Clearing isScrolling starts the braking, and the item is handed to the
                        // normalizing step.
                        isScrolling = false;
                        normalizedContent = stopContent;
                        stopContent = null;
                        stopCounter = 0;
                        isNormalizing = true;
                    }
                }
            }

            if (isNormalizing)
            {
                // Normalizing waits until braking has ended. It then moves each frame by a
                // normalizationRate share of the remaining gap and snaps into place once within
                // 0.5 units.
                if (scrollVelocity <= 0f)
                {
                    if (normalizedContent != null)
                    {
                        float distance = avgContentY - normalizedContent.localPosition.y;
                        float moveAmount = distance * normalizationRate * Time.deltaTime;
                        MoveContentBy(moveAmount);

                        if (Mathf.Abs(distance) < 0.5f)
                        {
                            normalizedContent = null;
                            isNormalizing = false;
                            MoveContentBy(distance);
                        }
                        else
                        {
                            MoveContentBy(moveAmount);
                        }
                    }
                    else
                    {
                        isNormalizing = false;
                    }
                }
            }
        }

        /// <summary>
        /// Moves every item by amount and wraps any item that leaves the min..max span by one loop
        /// height, keeping order and spacing. Each item wraps at most once per call, so the step
        /// must be smaller than the loop height.
        /// </summary>
        void MoveContentBy(float amount)
        {
            for (int i = 0; i < contentObjects.Count; ++i)
            {
                var content = contentObjects[i];
                Vector3 localPos = content.localPosition;
                localPos.y += amount;
                if (localPos.y < minContentY)
                {
                    localPos.y += contentHeight;
                }
                if (localPos.y > maxContentY)
                {
                    localPos.y -= contentHeight;
                }
                content.localPosition = localPos;
            }
        }

        /// <summary>
        /// Ignored for items not in the list. Otherwise it restarts scrolling and resets the pass
        /// count, replacing any earlier stop request.
        /// </summary>
        public void StopScrollingOn(RectTransform stopContent, int scrollCount)
        {
            if (!contentObjects.Contains(stopContent))
            {
                return;
            }

            stopCounter = 0;
            stopSwitch = false;
            isScrolling = true;
            this.stopContent = stopContent;
            this.scrollCount = scrollCount;
        }
    }
}
