/*
 * Turns a horizontal drag into a swipe event. The start point is stored when the drag begins. On
 * release, OnDirectionSwiped receives -1 for a leftward swipe or +1 for a rightward one, but only
 * if the horizontal distance is greater than swipeDistanceMin.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Midavel.MatchSetup {
	public class UISetupTeamCharacterSwipeButton : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

		[System.Serializable]
		public class SwipeDirectionEvent : UnityEvent<int> {}

		public SwipeDirectionEvent OnDirectionSwiped;

		public float swipeDistanceMin;

		private Vector2 startPosition;

		public void OnDrag (PointerEventData data) {

		}

		public void OnBeginDrag(PointerEventData eventData) {
			startPosition = eventData.position;
		}

		public void OnEndDrag (PointerEventData eventData) {
			Vector2 endPosition = eventData.position;
			float deltaX = endPosition.x - startPosition.x;
			int direction = (int)(Mathf.Sign(deltaX));
			// Only the x axis counts, so vertical movement never affects whether the event fires.
			float swipeDistance = Mathf.Abs(eventData.position.x - startPosition.x);
			if (swipeDistance > swipeDistanceMin) {
				OnDirectionSwiped.Invoke(direction);
			}
		}

	}

}
