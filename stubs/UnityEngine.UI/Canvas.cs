// Stand-in for the Unity engine (not the engine): Canvas, CanvasGroup, RenderMode and RectTransformUtility (namespace UnityEngine).

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder { get; set; }

        // Layout is computed on demand from the RectTransforms: nothing is pending.
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        // The screen point relative to the rect's pivot, in the rect's local units.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Rect screen = rect.GetScreenRect();
            Vector2 pivot = rect.pivot;
            var pivotPosition = new Vector2(screen.x + screen.width * pivot.x, screen.y + screen.height * pivot.y);
            localPoint = screenPoint - pivotPosition;
            return true;
        }
    }
}
