/*
 * Base for scrolling page containers. It keeps the pages it owns in contentObjects, which live as
 * children of contentTransform, and declares the add, scroll and out-of-bounds hooks that derived
 * containers implement. The protected fields hold the spring-scroll state that a subclass's Update
 * loop reads and writes each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class UIContentListContainer : MonoBehaviour
{
    public Transform contentTransform;

    public float spring;
    public float friction;
    public float contentSize;
    public float contentPadding;
    public float minScrollSpeed;

    /// <summary>
    /// Zero until a scroll request sets it; the derived scroll methods only ever assign -1 or 1.
    /// </summary>
    protected int scrollDirection = 0;
    protected bool isScrolling = false;
    protected Vector3 currentPosition;
    protected Vector3 targetPosition;
    protected Vector3 velocity;
    protected RectTransform firstChildTransform;
    protected RectTransform lastChildTransform;

    protected List<GameObject> contentObjects = new List<GameObject>();

    public abstract GameObject AddPage(GameObject pageObject, int direction = 0);

    public abstract void ScrollToPage(GameObject pageObject);

    public void RemovePage(Transform pageTransform)
    {
        GameObject pageObject = pageTransform.gameObject;

        contentObjects.Remove(pageObject);

        // DestroyImmediate removes the child at once, so a GetChildTransform call right after it
        // returns the next child in the same frame.
        DestroyImmediate(pageObject);
    }

    protected RectTransform GetChildTransform(int index)
    {
        // An empty container returns null; any other index must already be in range.
        if (contentTransform.childCount == 0)
        {
            return null;
        }

        return contentTransform.GetChild(index).transform as RectTransform;
    }

    protected abstract bool RemoveOutsideBounds(RectTransform childTransform);


    public bool HasContents
    {
        get
        {
            return contentObjects.Count > 0;
        }
    }
}
