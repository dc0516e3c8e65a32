/*
 * Places one TextMeshPro label near the cursor on a Canvas, sized to its current text and kept
 * inside the canvas rect. Show writes the text, activates the label, forces a layout rebuild,
 * converts the screen position into canvas-local space, adds the offset, then clamps using half
 * the text's preferred size plus a margin. Awake and Hide deactivate it.
 */
using UnityEngine;
using TMPro;

namespace NORDERIA.Interactions
{
    /// <summary>
    /// Etiqueta TMP que sigue el cursor con un offset en coordenadas locales del Canvas.
    /// Se muestra en hover de hotspot y se oculta al salir.
    /// </summary>
    public sealed class HotspotHoverLabel : MonoBehaviour
    {
        [Header("Referencias")]
        [SerializeField] private RectTransform labelRect;
        [SerializeField] private TMP_Text labelTMP;
        [SerializeField] private RectTransform canvasRect;

        [Header("Comportamiento")]
        [SerializeField] private Vector2 cursorOffset = new Vector2(10f, 10f);
        /// <summary>
        /// Gap kept between the label and the canvas edge, in canvas-local units. The default of 0
        /// lets the label touch the edge.
        /// </summary>
        [SerializeField] private float edgeMargin;

        [Header("Debug")]
        [SerializeField] private bool debugLogs = false;

        /// <summary>
        /// Starts hidden, so the label appears only after a Show call.
        /// </summary>
        private void Awake()
        {
            if (labelRect != null)
            {
                labelRect.gameObject.SetActive(false);
            }
        }

        public void Show(Vector2 screenPosition, string text)
        {
            // All three references are required. If any is missing, Show does nothing and the
            // label keeps its previous text and state.
            if (labelRect == null || labelTMP == null || canvasRect == null) return;

            labelTMP.text = text;
            labelRect.gameObject.SetActive(true);

            // Rebuild layout so preferred size is calculated from the updated text
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(labelRect);

            var textRect = labelTMP.rectTransform;
            // Sizes come from the text's RectTransform, not labelRect, so only the text's own
            // preferred size enters the clamp.
            var preferredWidth = UnityEngine.UI.LayoutUtility.GetPreferredWidth(textRect);
            var preferredHeight = UnityEngine.UI.LayoutUtility.GetPreferredHeight(textRect);

            // Convert screen → local Canvas point
            Vector2 localPoint;
            // A null camera is the form this conversion takes for a Screen Space - Overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                canvasRect, screenPosition, null, out localPoint);

            var desired = localPoint + cursorOffset;

            // Clamp to canvas rect in local coordinates
            var canvasRectInner = canvasRect.rect;
            float halfW = preferredWidth * 0.5f;
            float halfH = preferredHeight * 0.5f;

            // Example: for a canvas rect from -400 to 400, margin 10 and text 100 wide, halfW is
            // 50, so x is limited to -340..340 and a desired x of 390 becomes 340.
            float minX = canvasRectInner.xMin + edgeMargin + halfW;
            float maxX = canvasRectInner.xMax - edgeMargin - halfW;
            float minY = canvasRectInner.yMin + edgeMargin + halfH;
            float maxY = canvasRectInner.yMax - edgeMargin - halfH;

            // When the text plus margins is larger than the canvas, min exceeds max, so the label
            // is centred on that axis instead of clamped.
            float x = minX <= maxX ? Mathf.Clamp(desired.x, minX, maxX) : canvasRectInner.center.x;
            float y = minY <= maxY ? Mathf.Clamp(desired.y, minY, maxY) : canvasRectInner.center.y;

            labelRect.anchoredPosition = new Vector2(x, y);

            if (debugLogs)
            {
                Debug.Log($"[HoverLabel] cursor={localPoint}, size=({preferredWidth},{preferredHeight}), final=({x},{y})");
            }
        }

        public void Hide()
        {
            if (labelRect != null)
            {
                labelRect.gameObject.SetActive(false);
            }
        }
    }
}
