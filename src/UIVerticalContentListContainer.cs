/*
 * Lays pages out vertically in a content container and scrolls it toward a target position using a
 * spring. AddPage places a new page one contentSize plus contentPadding beyond the current first
 * or last child, or at the origin when it is the only page, and keeps the end-child references
 * updated. ScrollToPage sets the target to the negated page position. Update then springs the
 * content there each frame and removes end pages that have left the viewport, choosing the end by
 * scroll direction. Scrolling stops once the remaining distance is under minScrollSpeed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

// This script creates a vertically scrolling content list
public abstract class UIVerticalContentListContainer : UIContentListContainer
{
	// Update is physics and motion from drag
	protected virtual void Update()
	{
		// Get current values
		Vector3 contentPosition = contentTransform.localPosition;

		if(isScrolling) {
			Vector3 deltaPosition = targetPosition - contentPosition;

			// Apply motion
			velocity.y += deltaPosition.y * spring;
			velocity.y *= friction;

			contentPosition += velocity;
			contentTransform.localPosition = contentPosition;

			if(HasContents) {
				// Remove outside bounds
				if(scrollDirection == -1) {
					// Scrolling in direction −1 trims from the first child, any other direction
					// from the last. RemoveOutsideBounds returns false for null, so the loop ends
					// once no children remain.
					while(RemoveOutsideBounds(firstChildTransform))
						firstChildTransform = GetChildTransform(0);

					lastChildTransform = GetChildTransform(contentTransform.childCount - 1);
				}
				else {
					while(RemoveOutsideBounds(lastChildTransform))
						lastChildTransform = GetChildTransform(contentTransform.childCount - 1);

					firstChildTransform = GetChildTransform(0);
				}
			}

			// Check for any change in distance
			bool isScrollComplete = Mathf.Abs(deltaPosition.y) < minScrollSpeed;
			if(isScrollComplete)
			{
				isScrolling = false;
				contentTransform.localPosition = targetPosition;
			}
		}
	}

	// Create a new gameobject containing the page content
	public override GameObject AddPage(GameObject pageObject, int direction = 0) {
		RectTransform rectTransform = pageObject.transform as RectTransform;
		Vector3 position = Vector3.zero;

		// With no pages loaded, any requested direction adds the page as the only one.
		if(!HasContents)
		{
			direction = 0;
		}

		// Add to the top
		if(direction == -1)
		{
			firstChildTransform = GetChildTransform(0);

			Vector3 firstPosition = firstChildTransform.localPosition;
			// Pages are spaced by contentSize + contentPadding; with the defaults 100 and 2, a
			// page added before one at y 0 is placed at y −102.
			position.y = firstPosition.y - (contentSize + contentPadding);

			rectTransform.SetParent(contentTransform, false);
			rectTransform.SetAsFirstSibling();

			firstChildTransform = rectTransform;
			lastChildTransform = GetChildTransform(contentTransform.childCount - 1);
		}
		// Add to the bottom
		else if(direction == 1)
		{
			lastChildTransform = GetChildTransform(contentTransform.childCount - 1);
			position.y = lastChildTransform.localPosition.y + (contentSize + contentPadding);

			rectTransform.SetParent(contentTransform, false);
			rectTransform.SetAsLastSibling();

			firstChildTransform = GetChildTransform(0);
			lastChildTransform = rectTransform;
		}
		// Add as the only page
		else
		{
			firstChildTransform = rectTransform;
			lastChildTransform = rectTransform;

			rectTransform.SetParent(contentTransform, false);
		}

		rectTransform.localPosition = position;

		// Add to references
		contentObjects.Add(pageObject);

		return pageObject;
	}

	// Moves target position
	public override void ScrollToPage(GameObject pageObject) {
		Vector3 contentPosition = contentTransform.localPosition;
		// The content moves opposite to the page's offset, which brings the page's position to the
		// container origin.
		targetPosition.y = -pageObject.transform.localPosition.y;

		scrollDirection = targetPosition.y < contentPosition.y ? -1 : 1;
		isScrolling = true;
	}

	// Removes gameobject when outside of bounds
	protected override bool RemoveOutsideBounds(RectTransform childTransform) {
		if(childTransform == null)
			return false;

		float topBound;
		float bottomBound;
		Vector3 contentPosition = contentTransform.localPosition;
		// The viewport is one contentSize tall, starting at the negated content offset. For
		// example, content at y −204 gives bounds 204 to 304, so a page at y 102 (spanning 102 to
		// 202) is removed.
		topBound = -contentPosition.y;
		bottomBound = topBound + contentSize;

		Vector3 position = childTransform.localPosition;
		float pageTopY = position.y;
		float pageBottomY = pageTopY + contentSize;

		bool isOutsideBounds = (pageBottomY <= topBound || pageTopY >= bottomBound);
		if(isOutsideBounds)
		{
			RemovePage(childTransform);
		}
		return isOutsideBounds;
	}
}
