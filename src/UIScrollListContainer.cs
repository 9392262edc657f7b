using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

// This script creates a scrolling page effect like a carosel
public abstract class UIScrollListContainer : MonoBehaviour
{
	// This is a signal that tells the other listenters that the page being displayed is changing
	[Serializable] public class PageChangedEvent : UnityEvent<int>{};
	public PageChangedEvent OnPageChanged;
	public UnityEvent OnScrollStarted;
	public UnityEvent OnScrollCompleted;

	// Padding that is added before and after pages
	public float contentSize = 100.0f;
	public float contentPadding = 2.0f;
	[Space] public RectTransform contentTransform;

	// Last loaded state
	[Space] public int currentPage = 0;
	public int numPages = 0;
	protected List<GameObject> contentObjects = new List<GameObject>();
	protected Dictionary<Transform, int> contentIndices = new Dictionary<Transform, int>();

	// Motion properties
	public bool hasScrolled = false;
	public bool isScrolling = false;
	public float spring = 0.8f;
	public float friction = 0.5f;
	public Vector3 targetPosition = Vector3.zero;
	protected Vector3 velocity = Vector3.zero;
	public float minScrollSpeed = 0.1f;
	protected int scrollDirection = 0;

	protected RectTransform firstChildTransform;
	protected RectTransform lastChildTransform;

	// Start is called before the first frame update
	void Start()
	{
	}

	// Generates new gameobject for the next page (assumes linear progession of pages)
	public GameObject AddNextPage() {
		// Wraps past the last page back to page 0, so the track is circular; this depends on the
		// last child's Transform having an entry in contentIndices.
		int nextIndex = LastChildPageIndex + 1;

		// Loop the page when it goes out of the track
		if(nextIndex == numPages) {
			nextIndex = 0;
		}

		return AddPageAt(nextIndex, 1);
	}

	// Generates new gameobject for the previous page (assumes linear progession of pages)
	public GameObject AddPreviousPage() {
		// Wraps below 0 to numPages - 1, so with 5 pages the page before 0 is 4.
		int prevIndex = FirstChildPageIndex - 1;

		// Loop the page when it goes out of the track
		if(prevIndex < 0) {
			prevIndex = numPages - 1;
		}

		return AddPageAt(prevIndex, -1);
	}

	// Generates new gameobject at the given slot, removing all other pages
	protected abstract GameObject DisplayPage(int index);

	// Moves the data to the current position with out animating
	public abstract void SnapToPosition();

	// Moves target position
	public abstract void OffsetScroll(Vector3 velocity);
	public abstract void ScrollToPage(GameObject pageObject);
	public abstract void ScrollPage(int offset);

	// Removes gameobject when outside of bounds
	protected abstract bool RemoveOutsideBounds(RectTransform childTransform);

	// Removes all the pages in the list
	public void ClearPages() {
		// Destroy objects and remove them from the list
		for(int i = 0; i < contentObjects.Count; i++) {
			GameObject currentObject = contentObjects[i];
			DestroyImmediate(currentObject);
		}

		// Reset stored properties
		targetPosition = Vector3.zero;
		contentTransform.localPosition = Vector3.zero;
		velocity = Vector3.zero;
		currentPage = 0;
		isScrolling = false;
		hasScrolled = false;

		contentObjects.Clear();
		contentIndices.Clear();
	}

	// Changes the current content view to the given page content
	public void SetPage(int pageIndex, int direction = 0) {
		// Every existing page is destroyed first, so the new page is added with direction 0 as the
		// only page; the direction argument is not used here.
		ClearPages();
		AddPageAt(pageIndex, 0);
	}

	// Removes given page content and deletes the page gameobject
	public void RemovePage(Transform pageTransform) {
		// The page must be removed from both contentObjects and contentIndices, otherwise the
		// first and last child lookups would read stale entries.
		GameObject pageObject = pageTransform.gameObject;
		contentObjects.Remove(pageObject);
		contentIndices.Remove(pageTransform);
		DestroyImmediate(pageObject);
	}

	// Create a new gameobject containing the page content
	public abstract GameObject AddPageAt(int pageIndex, int direction = 0);

	// Gets the child at the given index
	protected RectTransform GetChildTransform(int index) {
		// With no children this returns null instead of throwing, but a non-zero count with an
		// out-of-range index still throws.
		if(contentTransform.childCount == 0)
			return null;

		return contentTransform.GetChild(index).transform as RectTransform;
	}

	// Gets whether or not any pages are loaded
	public bool HasContents { get { return contentObjects.Count > 0; } }

	// Gets the page index of the first child
	protected int FirstChildPageIndex {
		get {
			Transform firstChild = GetChildTransform(0);
			// This throws a KeyNotFoundException when the first child was never registered in
			// contentIndices, and it also throws when there are no children because the key is
			// null.
			return contentIndices[firstChild];
		}
	}

	// Gets the page index of the last child
	protected int LastChildPageIndex {
		get {
			Transform lastChild = GetChildTransform(contentTransform.childCount - 1);
			return contentIndices[lastChild];
		}
	}

	// Gets the scroll direction
	public abstract int ScrollDirection { get; }

	// Called when a new page has started to scroll
	protected virtual void OnScrollStart() {
		if(OnScrollStarted != null)
			OnScrollStarted.Invoke();
	}

	// Called when a new page has completed scrolling
	protected virtual void OnScrollComplete() {
		if(OnScrollCompleted != null)
			OnScrollCompleted.Invoke();
	}

	protected virtual void OnPageAdded(GameObject pageObject) {

	}
}
