/*
 * Moves an object once at start toward a viewport position recorded when the component is reset in
 * the editor, with separate strength on the x and y axes.
 */
using UnityEngine;

public sealed class FixedScreenPosition : MonoBehaviour
{
    public Transform currentTransform;
    public Vector3 fixedPosition;
    public float strengthX = 1f;
    public float strengthY = 1f;

    private void Reset()
    {
        currentTransform = transform;
        var cam = Camera.main;
        fixedPosition = cam.WorldToViewportPoint(currentTransform.position);
    }

    private void Start()
    {
        var cam = Camera.main;
        var transformPosition = currentTransform.position;

        var realFixedPosition = cam.ViewportToWorldPoint(fixedPosition);
        var moveAmount = realFixedPosition - transformPosition;
        // With strengthX 0.5 the object covers half of the x gap. z is never scaled, so it always
        // moves all the way.
        moveAmount.x *= strengthX;
        moveAmount.y *= strengthY;
        currentTransform.position = transformPosition + moveAmount;
    }
}
