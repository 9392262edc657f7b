/*
 * Horizontal spring scroller that recycles pages. Scroll requests set targetPosition.x and
 * scrollDirection, and Update pulls contentTransform toward the target each frame. While moving,
 * it adds pages on the leading edge and removes pages that left the window on the trailing edge,
 * keeping firstChildTransform and lastChildTransform aligned with sibling order. It reports the
 * current page through OnPageChanged and snaps to the target once the remaining distance falls
 * below minScrollSpeed. Page slots are spaced contentSize + contentPadding apart.
 */
using UnityEngine;
using System;

public abstract class UIHorizontalScrollListContainer : UIScrollListContainer
{
    protected virtual void Update()
    {
        if (isScrolling)
        {
            // hasScrolled guards OnScrollStart so that it fires on the first moving frame.
            if (!hasScrolled)
            {
                OnScrollStart();
                hasScrolled = true;
            }

            Vector3 currentContentPosition = contentTransform.localPosition;
            Vector3 difference = targetPosition - currentContentPosition;
            // With spring 0.2, friction 0.8, position 0 and target -600, the first frame gives
            // velocity (-120 × 0.8) = -96, and the content moves to -96.
            velocity.x += difference.x * spring;
            velocity.x *= friction;
            currentContentPosition += velocity;
            contentTransform.localPosition = currentContentPosition;

            if (HasContents)
            {
                // -1 means the target lies left of the content, which reveals space on the right,
                // so pages are appended on the right and trimmed from the left.
                if (scrollDirection == -1)
                {
                    // The visible window in content space is [-x, -x + contentSize]; with x = -600
                    // and size 500, its right edge is 1100.
                    float currentPositionRight = -contentTransform.localPosition.x + contentSize;
                    float currentPositionOut = lastChildTransform.localPosition.x + contentSize;

                    while (currentPositionOut < currentPositionRight)
                    {
                        AddNextPage();
                        lastChildTransform = GetChildTransform(contentTransform.childCount - 1);
                        currentPositionOut = lastChildTransform.localPosition.x + contentSize;
                    }
                    firstChildTransform = GetChildTransform(0);

                    // RemovePage destroys immediately, so re-reading child 0 after each removal
                    // steps to the next page until one is inside the window.
                    while (RemoveOutsideBounds(firstChildTransform))
                    {
                        firstChildTransform = GetChildTransform(0);
                    }
                    lastChildTransform = GetChildTransform(contentTransform.childCount - 1);
                }
                else
                {
                    // Mirror case: pages are prepended while the first page starts right of the
                    // window's left edge, then trimmed from the right.
                    float currentPositionLeft = -contentTransform.localPosition.x;
                    float currentPositionIn = firstChildTransform.localPosition.x;

                    while (currentPositionIn > currentPositionLeft)
                    {
                        AddPreviousPage();
                        firstChildTransform = GetChildTransform(0);
                        currentPositionIn = firstChildTransform.localPosition.x;
                    }
                    lastChildTransform = GetChildTransform(contentTransform.childCount - 1);


                    while (RemoveOutsideBounds(lastChildTransform))
                    {
                        lastChildTransform = GetChildTransform(contentTransform.childCount - 1);
                    }
                    firstChildTransform = GetChildTransform(0);
                }
            }

            // Get the page that is the most centered to use it as current page.
            if (contentObjects.Count > 0)
            {
                DistanceComparer<GameObject> comparer = DistanceComparer<GameObject>.GetInstance(
                    -contentTransform.localPosition, x => x.transform.localPosition);

                // Sorting reorders contentObjects every frame, so its order does not follow
                // sibling order.
                contentObjects.Sort(comparer);

                GameObject closestObject = contentObjects[0];

                // contentIndices maps each page transform to the index it was given in AddPageAt.
                int newPage = contentIndices[closestObject.transform];
                if (currentPage != newPage)
                {
                    currentPage = newPage;

                    if (OnPageChanged != null)
                    {
                        OnPageChanged.Invoke(currentPage);
                    }
                }
            }

            // The stop test uses the remaining distance, not the velocity. For example, with
            // minScrollSpeed 1 and 0.5 units left, scrolling stops and the content snaps to the
            // target.
            if (Mathf.Abs(difference.x) < minScrollSpeed)
            {
                isScrolling = false;
                contentTransform.localPosition = targetPosition;

                OnScrollComplete();
            }
        }
    }

    public override void SnapToPosition()
    {
        float tempX = contentTransform.localPosition.x;
        // With size 500 and padding 20, x = -790 gives -790 / 520 ≈ -1.52, which rounds to -2, so
        // the target becomes -1040.
        int numPage = Mathf.RoundToInt(tempX / (contentSize + contentPadding));
        targetPosition.x = numPage * (contentSize + contentPadding);

        scrollDirection =
            targetPosition.x < contentTransform.localPosition.x ? -1 : 1;
        // Velocity is zeroed so the snap starts from rest.
        velocity.x = 0;
        isScrolling = targetPosition.x != contentTransform.localPosition.x;
    }

    public override void OffsetScroll(Vector3 velocity)
    {
        float tempX = contentTransform.localPosition.x;

        // Adds to the existing target rather than the current position, so repeated calls add up.
        // Only the parameter's x is used, and the velocity field is left unchanged.
        targetPosition.x += velocity.x;

        scrollDirection =
            targetPosition.x < contentTransform.localPosition.x ? -1 : 1;

        isScrolling = targetPosition.x != tempX;
    }

    public override void ScrollToPage(GameObject pageObject)
    {
        float tempX = contentTransform.localPosition.x;

        // The target is the negated page position, which brings the page to the content origin.
        targetPosition.x = -pageObject.transform.localPosition.x;

        scrollDirection =
            targetPosition.x < contentTransform.localPosition.x ? -1 : 1;

        isScrolling = targetPosition.x != tempX;
    }

    /// <summary>
    /// scrollDirection is updated here, so the add/remove direction in Update follows this
    /// scroll.
    /// </summary>
    public override void ScrollPage(int offset)
    {
        float tempX = contentTransform.localPosition.x;

        // With slot 520 and x = -520, the page number is -1; an offset of 1 gives 0, so the target
        // is 0.
        int numPage = Mathf.RoundToInt((contentTransform.localPosition.x) / (contentSize + contentPadding));
        numPage += offset;
        targetPosition.x = numPage * (contentSize + contentPadding);

        scrollDirection =
            targetPosition.x < contentTransform.localPosition.x ? -1 : 1;

        isScrolling = targetPosition.x != tempX;
    }

    /// <summary>
    /// Takes a page from DisplayPage and places it one slot left of the first page (direction -1),
    /// one slot right of the last (1), or at its own local position.
    /// </summary>
    public override GameObject AddPageAt(int pageIndex, int direction = 0)
    {
        GameObject pageObject = DisplayPage(pageIndex);
        pageObject.name = "Page " + pageIndex;
        RectTransform pageTransform = pageObject.transform as RectTransform;
        Vector3 nextPosition = pageTransform.localPosition;

        // Check for empty content. Nothing should be animating.
        if (!HasContents)
        {
            // With no pages there is no neighbour to measure from, so the page is placed without
            // an offset.
            direction = 0;
        }

        if (direction == -1)
        {
            // Get the first object. Necessary for checking update and remove tranforms.
            firstChildTransform = GetChildTransform(0);
            // One slot left of the current first page; for example, a first page at 0 with slot
            // 520 gives -520.
            nextPosition.x = firstChildTransform.localPosition.x - (contentSize + contentPadding);

            // Move the page object to the left.
            pageTransform.SetParent(contentTransform, false);
            pageTransform.SetAsFirstSibling();

            // After setting the parent, the page object becomes the first child.
            // Also, the last object is the one we just added.
            firstChildTransform = pageTransform;
            lastChildTransform = GetChildTransform(contentTransform.childCount - 1);
        }
        else if (direction == 1)
        {
            lastChildTransform = GetChildTransform(contentTransform.childCount - 1);
            nextPosition.x = lastChildTransform.localPosition.x + (contentSize + contentPadding);

            // Move the page object to the right.
            pageTransform.SetParent(contentTransform, false);
            pageTransform.SetAsLastSibling();

            // After setting the parent, the page object becomes the last child.
            // Also, the first object is whatever get first transform returns.
            firstChildTransform = GetChildTransform(0);
            lastChildTransform = pageTransform;
        }
        else
        {
            firstChildTransform = pageTransform;
            lastChildTransform = pageTransform;

            pageTransform.SetParent(contentTransform, false);
        }
        // SetParent with worldPositionStays false keeps local values, so the position set here is
        // relative to contentTransform.
        pageTransform.localPosition = nextPosition;

        contentObjects.Add(pageObject);
        contentIndices[pageObject.transform] = pageIndex;

        OnPageAdded(pageObject);

        return pageObject;
    }

    protected override bool RemoveOutsideBounds(RectTransform childTransform)
    {
        if (childTransform == null)
        {
            return false;
        }

        float currentPositionLeft = -contentTransform.localPosition.x;
        float currentPositionRight = currentPositionLeft + contentSize;

        float childObjectPosition = childTransform.localPosition.x;
        float childObjectOut = childObjectPosition + contentSize;

        // Removes a page lying entirely outside the window. With the window [600, 1100] and size
        // 500, a page at 80 ends at 580 ≤ 600 and is removed, and a page at 1100 is removed too.
        if (childObjectOut <= currentPositionLeft || childObjectPosition >= currentPositionRight)
        {
            RemovePage(childTransform);
            return true;
        }

        return false;
    }

    public override int ScrollDirection
    {
        get
        {
            // Computed from live positions on each read, rather than returning the stored
            // scrollDirection.
            return targetPosition.x < contentTransform.localPosition.x ? -1 : 1;
        }
    }
}
