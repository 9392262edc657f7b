/*
 * Makes a UI element react only to clicks within a circle of radius around the rect's centre.
 */
using UnityEngine;

public class TestButton : MonoBehaviour, ICanvasRaycastFilter {
  RectTransform rectTransform;
  public float radius;

  public TestButton () { }

  public void Start () {
    // IsRaycastLocationValid uses this reference, so it relies on Start having run.
    rectTransform = GetComponent<RectTransform>();
  }

  public void OnHandlePress () {
    Debug.Log("OnHandlePress");
  }

  public void OnMouseDown () {
    Debug.Log("OnMouseDown");
  }

  public bool IsRaycastLocationValid (Vector2 screenPosition, Camera raycastEventCamera) {
    Vector2 localPoint;
    RectTransformUtility.ScreenPointToLocalPointInRectangle(
      rectTransform, screenPosition, raycastEventCamera, out localPoint
    );
    // The local point is measured from the pivot. This offset shifts it to the rect's centre: in a
    // 100×100 rect with pivot (0,0), the offset is (-50,-50).
    Vector2 selectionOffset = rectTransform.pivot - new Vector2(0.5f, 0.5f);
    Vector2 viewSizeOffset = Vector2.Scale(rectTransform.rect.size, selectionOffset);
    // The point (50,50) in that rect becomes (0,0), so it is inside for any positive radius.
    return (localPoint + viewSizeOffset).magnitude < radius;
  }
}
