/*
 * Each frame, moves this object to the world point converted from a UI RectTransform's screen
 * position and sizes its 2D collider to match, so mouse presses on the collider invoke OnPress.
 */
using UnityEngine;
using UnityEngine.Events;

public class ButtonHitArea : MonoBehaviour
{
  public BoxCollider2D boxCollider2D;
  public RectTransform buttonTransform;
  public UnityEvent OnPress;

  private void Update()
  {
    boxCollider2D = GetComponent<BoxCollider2D>();

    var cam = Camera.main;
    var buttonPos = cam.ScreenToWorldPoint(buttonTransform.position);
    buttonPos.z = 0;
    transform.position = buttonPos;
    boxCollider2D.size = buttonTransform.sizeDelta;
  }

  private void OnMouseDown()
  {
    Debug.Log("OnMouseDown");
    OnPress?.Invoke();
  }
}
