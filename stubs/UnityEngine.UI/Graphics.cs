// Stand-in for the Unity engine (not the engine): UI Graphic, Image, GraphicRaycaster, LayoutRebuilder, LayoutUtility.
using TMPro;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get => _color;
            set => _color = value;
        }

        public virtual bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }

    public static class LayoutRebuilder
    {
        // No layout groups or content size fitters exist here: sizes come straight from the RectTransforms.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect)
        {
            TMP_Text text = rect.GetComponent<TMP_Text>();
            return text != null ? text.preferredWidth : rect.rect.width;
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            TMP_Text text = rect.GetComponent<TMP_Text>();
            return text != null ? text.preferredHeight : rect.rect.height;
        }
    }
}
