using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NORDERIA.Interactions
{
    /// <summary>
    /// Burbuja de pensamiento de los personajes.
    /// <para>
    /// Renderiza un texto sobre el hotspot para que el jugador identifique
    /// visualmente <b>quién</b> está pensando.
    /// El componente es ciego a la fuente del texto: recibe la cadena ya localizada
    /// vía <see cref="Show"/>. Se oculta sola cuando termina la duración indicada,
    /// o antes si se invoca <see cref="Hide"/>.
    /// </para>
    /// <para>
    /// La burbuja se posiciona en cada <see cref="LateUpdate"/> mientras está abierta.
    /// Si el jugador se desplaza lateralmente, la burbuja acompaña al hotspot. Si el
    /// personaje se mueve verticalmente, la burbuja sigue su posición vertical.
    /// </para>
    /// <para>
    /// Dos anclas controlan el comportamiento de volteo vertical:
    /// la normal (burbuja por encima) y la volteada (burbuja por debajo). Cuando
    /// el llamador proporciona un ancla volteada <b>y</b> la normal no cabe en pantalla
    /// en ese frame, la burbuja se re-pivota y usa la ancla volteada como origen.
    /// La decisión se re-evalúa cada frame.
    /// </para>
    /// <para>
    /// Los límites de canvas garantizan que la burbuja no salga del área
    /// visible en ningún caso.
    /// </para>
    /// </summary>
    public sealed class MindBubble : MonoBehaviour
    {
        [Header("Referencias")]
        [SerializeField] private GameObject bubblePanel;
        [SerializeField] private RectTransform bubblePanelRect;
        [SerializeField] private TMP_Text bubbleText;
        [SerializeField] private RectTransform canvasRect;

        [Header("Límites de pantalla")]
        [Tooltip("Margen mínimo desde los bordes del Canvas (unidades locales del Canvas).")]
        [SerializeField] private float edgeMargin = 20f;

        [Header("Debug")]
        [SerializeField] private bool debugLogs = false;

        // Estado

        private Coroutine _hideRoutine;
        private Camera _mainCamera;

        // Anclas activas — se limpian en Hide() y en el final de HideAfter.
        private Transform _anchorNormal;
        private Transform _anchorFlip;

        // Pivots canónicos.
        private static readonly Vector2 PivotNormal  = new Vector2(0.5f, 0.0f); // cola abajo, burbuja arriba del hotspot
        private static readonly Vector2 PivotFlip    = new Vector2(0.5f, 1.0f); // cola arriba, burbuja debajo del hotspot
        private static readonly Vector2 CanvasCenter = new Vector2(0.5f, 0.5f); // pivot del Canvas, origen de sus coordenadas locales

        // Propiedades públicas

        public bool IsOpen => bubblePanel != null && bubblePanel.activeSelf;

        // Unity

        private void Awake()
        {
            if (bubblePanel == null)
                Debug.LogError("[MindBubble] Falta bubblePanel.", this);

            if (bubblePanelRect == null)
                Debug.LogError("[MindBubble] Falta bubblePanelRect.", this);

            if (bubbleText == null)
                Debug.LogError("[MindBubble] Falta bubbleText.", this);

            if (canvasRect == null)
                Debug.LogError("[MindBubble] Falta canvasRect.", this);

            ApplyPivot(PivotNormal);

            if (bubblePanel != null)
                bubblePanel.SetActive(false);
        }

        /// <summary>
        /// Recalcula la posición de pantalla en cada frame mientras la burbuja
        /// está abierta. Esto permite que la burbuja siga al hotspot si
        /// el jugador se desplaza por la escena durante la ventana de visualización.
        /// </summary>
        private void LateUpdate()
        {
            if (!IsOpen) return;
            if (!ResolveCamera()) return;
            if (_anchorNormal == null) return;

            // Forzar rebuild de layout para medir tamaño correcto tras asignar texto.
            LayoutRebuilder.ForceRebuildLayoutImmediate(bubblePanelRect);
            Vector2 size = bubblePanelRect.rect.size;

            if (size.y <= 0f) return; // burbuja con texto aún no incorporado al layout

            // --- Evaluación de volteo (sólo si el llamador proporcionó ancla volteada) ---
            // Si el ancla normal no cabe en pantalla, voltear: la ancla volteada pasa a
            // ser el origen del cálculo y el pivot se actualiza para que la cola siga
            // apuntando al hotspot.
            bool flipped = false;
            Transform activeAnchor = _anchorNormal;

            if (_anchorFlip != null)
            {
                // Comprobación con la ancla normal en pivot NORMAL: si la burbuja
                // sobrepasa el borde superior, voltear.
                Vector3 normalScreenPos = _mainCamera.WorldToScreenPoint(_anchorNormal.position);
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    canvasRect,
                    normalScreenPos,
                    null,
                    out Vector2 probe);

                if (probe.y + size.y > canvasRect.rect.yMax - edgeMargin)
                {
                    flipped      = true;
                    activeAnchor = _anchorFlip;
                }
            }

            Vector2 pivot = flipped ? PivotFlip : PivotNormal;
            ApplyPivot(pivot);

            Vector3 screenPos = _mainCamera.WorldToScreenPoint(activeAnchor.position);

            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                canvasRect,
                screenPos,
                null,
                out Vector2 desiredAnchor);

            // Clampar a los límites del Canvas.
            Vector2 clampedAnchor = ClampToCanvas(desiredAnchor, size, pivot);

            bubblePanelRect.anchoredPosition = clampedAnchor;

            if (debugLogs)
                Debug.Log(
                    $"[MindBubble] flip={flipped}, anchor={(activeAnchor != null ? activeAnchor.name : "null")}, " +
                    $"raw={desiredAnchor}, clamped={clampedAnchor}, size={size}");
        }

        // Cálculo de límites

        /// <summary>
        /// Clampa la posición de ancla para que la burbuja permanezca
        /// completamente dentro del rect del Canvas.
        /// El pivot define qué fracción del tamaño del panel está por debajo
        /// del punto de ancla (pivot.y = 0 = cola abajo; pivot.y = 1 = cola arriba).
        /// </summary>
        private Vector2 ClampToCanvas(Vector2 desired, Vector2 size, Vector2 pivot)
        {
            Rect canvasArea = canvasRect.rect;

            // Límite horizontal: pivot.x no afecta el alto, sólo el ancho.
            float minX = canvasArea.xMin + edgeMargin + size.x * pivot.x;
            float maxX = canvasArea.xMax - edgeMargin - size.x * (1f - pivot.x);

            // Límite vertical según dónde cae el pivot en Y.
            float minY, maxY;

            if (pivot.y < 0.5f)
            {
                // Pivot en cola (0) o centro-bajo → la burbuja se extiende hacia arriba.
                // Su borde inferior (ancla) no puede bajar de canvasArea.yMin + margin.
                // Su borde superior (ancla + size.y) no puede superar canvasArea.yMax - margin.
                minY = canvasArea.yMin + edgeMargin;
                maxY = canvasArea.yMax - edgeMargin - size.y;
            }
            else
            {
                // Pivot en cola-arriba (1) → la burbuja se extiende hacia abajo.
                // Su borde inferior (ancla - size.y) no puede bajar de canvasArea.yMin + margin.
                // Su borde superior (ancla) no puede superar canvasArea.yMax - margin.
                minY = canvasArea.yMin + edgeMargin + size.y;
                maxY = canvasArea.yMax - edgeMargin;
            }

            float clampedX = minX <= maxX
                ? Mathf.Clamp(desired.x, minX, maxX)
                : canvasArea.center.x;

            float clampedY = minY <= maxY
                ? Mathf.Clamp(desired.y, minY, maxY)
                : canvasArea.center.y;

            return new Vector2(clampedX, clampedY);
        }

        /// <summary>
        /// Aplica el pivot al rect del panel. El anchor queda en el centro del Canvas,
        /// el origen de las posiciones locales del Canvas, para que anchoredPosition
        /// sea esa misma posición local.
        /// </summary>
        private void ApplyPivot(Vector2 pivot)
        {
            if (bubblePanelRect == null) return;
            bubblePanelRect.anchorMin = CanvasCenter;
            bubblePanelRect.anchorMax = CanvasCenter;
            bubblePanelRect.pivot = pivot;
        }

        // Resolución de cámara

        private bool ResolveCamera()
        {
            if (_mainCamera != null)
                return true;

            _mainCamera = Camera.main;

            if (_mainCamera == null)
            {
                Camera[] cameras = Camera.allCameras;
                if (cameras != null && cameras.Length > 0)
                    _mainCamera = cameras[0];
            }

            return _mainCamera != null;
        }

        // API pública

        /// <summary>
        /// Muestra <paramref name="message"/> sobre el hotspot indicado
        /// durante <paramref name="duration"/> segundos; al terminar ese
        /// tiempo la burbuja se oculta sola.
        ///
        /// <para>
        /// <paramref name="anchorNormal"/> es el transform del hotspot al que la burbuja
        /// se ancla (cola abajo). Si es null, se registra un aviso y no se muestra nada.
        /// </para>
        ///
        /// <para>
        /// <paramref name="anchorFlip"/> es el transform alternativo al que la burbuja
        /// se reancla cuando la posición normal no cabe en pantalla. pivot = (0.5, 1).
        /// Si es null, no hay volteo.
        /// </para>
        ///
        /// <para>
        /// Llamar mientras otra burbuja está abierta reemplaza el
        /// mensaje y reinicia el contador.
        /// </para>
        /// </summary>
        public void Show(string message, float duration, Transform anchorNormal, Transform anchorFlip = null)
        {
            if (bubblePanel == null || bubbleText == null) return;
            if (string.IsNullOrEmpty(message))             return;
            if (duration <= 0f)                            return;

            if (anchorNormal == null)
            {
                Debug.LogWarning("[MindBubble] Show llamado con anchorNormal null. Ignorando.", this);
                return;
            }

            // Registrar anclas antes de abrir el panel.
            _anchorNormal = anchorNormal;
            _anchorFlip   = anchorFlip;   // puede ser null

            bubbleText.text = message;
            bubblePanel.SetActive(true);

            // Forzar recálculo de layout para que anchoredPosition refleje
            // el tamaño real del texto en el próximo LateUpdate.
            LayoutRebuilder.ForceRebuildLayoutImmediate(bubblePanelRect);
            Canvas.ForceUpdateCanvases();

            if (_hideRoutine != null)
                StopCoroutine(_hideRoutine);

            _hideRoutine = StartCoroutine(HideAfter(duration));
        }

        public void Hide()
        {
            if (bubblePanel == null) return;

            if (_hideRoutine != null)
            {
                StopCoroutine(_hideRoutine);
                _hideRoutine = null;
            }

            // Limpiar anclas para que el próximo LateUpdate no intente
            // recalcular posición con una referencia obsoleta.
            _anchorNormal = null;
            _anchorFlip   = null;

            bubblePanel.SetActive(false);
        }

        // Corrutina interna

        private IEnumerator HideAfter(float duration)
        {
            yield return new WaitForSeconds(duration);
            Hide();
        }
    }
}
