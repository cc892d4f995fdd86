// Stand-in for UnityEngine's Canvas, CanvasGroup and RectTransformUtility (plain: values held; the utility does
// plain math on the RectTransform's world rect, screen = world for an overlay canvas, with a camera through it).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        // Read by Selectable.IsInteractable for every Selectable below it.
        public bool interactable { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }

        /// <summary>
        /// Maps the rect's local origin and unit axes to the screen (through cam if not null) and inverts that
        /// mapping; rotation is not modelled. Returns false for a rect scaled to nothing.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector2 origin = ToScreen(rect.TransformPoint(Vector3.zero), cam);
            Vector2 unitX = ToScreen(rect.TransformPoint(new Vector3(1f, 0f, 0f)), cam) - origin;
            Vector2 unitY = ToScreen(rect.TransformPoint(new Vector3(0f, 1f, 0f)), cam) - origin;
            localPoint = Vector2.zero;
            if (unitX.x == 0f || unitY.y == 0f)
            {
                return false;
            }
            localPoint = new Vector2((screenPoint.x - origin.x) / unitX.x, (screenPoint.y - origin.y) / unitY.y);
            return true;
        }

        private static Vector2 ToScreen(Vector3 world, Camera cam)
        {
            return cam == null ? new Vector2(world.x, world.y) : (Vector2)cam.WorldToScreenPoint(world);
        }
    }
}
