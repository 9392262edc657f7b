// Stand-in for Unity's Canvas, CanvasGroup, ICanvasRaycastFilter and RectTransformUtility: keeps the settings; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        // No CanvasScaler runs here: canvas units are screen pixels.
        public float scaleFactor => 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        /// <summary>Without a camera (an overlay canvas) world and screen positions coincide.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        /// <summary>Casts the screen point onto the rectangle's plane and gives it in the rectangle's local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 origin = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Vector3 direction = cam == null ? Vector3.forward : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f)) - origin;
            Vector3 normal = rect.forward;
            float facing = Vector3.Dot(normal, direction);
            if (Mathf.Abs(facing) < 1e-6f) return false;
            float distance = Vector3.Dot(normal, rect.position - origin) / facing;
            localPoint = rect.InverseTransformPoint(origin + direction * distance);
            return true;
        }
    }
}
