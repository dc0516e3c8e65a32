using UnityEngine;

namespace NORDERIA.Interactions
{
    /// <summary>
    /// Gestiona el feedback visual de los hotspots.
    /// Permite mostrar y ocultar un highlight cuando el cursor pasa por encima.
    /// </summary>
    public sealed class HotspotVisual : MonoBehaviour
    {
        // Renderizador que muestra el highlight cuando el cursor pasa por encima.
        [SerializeField] private SpriteRenderer highlightRenderer;

        private void Awake()
        {
            if (highlightRenderer != null)
            {
                highlightRenderer.enabled = false;
            }
        }

        public void Show()
        {
            if (highlightRenderer != null)
            {
                highlightRenderer.enabled = true;
            }
        }

        public void Hide()
        {
            if (highlightRenderer != null)
            {
                highlightRenderer.enabled = false;
            }
        }
    }
}
