using UnityEngine;
using UnityEngine.EventSystems;
using NORDERIA.UI.Cursor;

namespace NORDERIA.UI
{
    /// <summary>
    /// Se engancha a los botones de menú principal para
    /// pedirle al CursorManager que cambie el cursor a la textura "on" (glow
    /// radiativo) mientras el ratón está encima.
    ///
    /// No cambia targets ni nada de navegación — el Selectable se queda como
    /// está, solo añadimos los Pointer handlers para el cursor.
    ///
    /// Solo responde si el CursorManager está en estado OutGame o en pausa;
    /// en cualquier otro caso, SetHoverState no se llama.
    /// </summary>
    public sealed class OutGameHoverNotifier : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public void OnPointerEnter(PointerEventData eventData)
        {
            CursorManager cursorManager = GetCursorManager();
            Debug.Log($"[OutGameHover] Enter. cm={cursorManager != null}, valid={cursorManager != null && cursorManager.IsValid}, context={(cursorManager != null ? cursorManager.CurrentContext.ToString() : "null")}, paused={cursorManager != null && cursorManager.IsPaused}");

            if (cursorManager == null || !cursorManager.IsValid)
            {
                return;
            }

            // Solo respondemos en OutGame o en Pausa (preparado en caso de añadir hover en botones en algún otro punto del juego)
            if (cursorManager.CurrentContext != CursorContext.OutGame && !cursorManager.IsPaused)
            {
                return;
            }

            cursorManager.SetHoverState(CursorHoverState.Available);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            CursorManager cursorManager = GetCursorManager();
            if (cursorManager == null || !cursorManager.IsValid)
            {
                return;
            }

            // Solo respondemos en OutGame o en Pausa
            if (cursorManager.CurrentContext != CursorContext.OutGame && !cursorManager.IsPaused)
            {
                return;
            }

            cursorManager.SetHoverState(CursorHoverState.None);
        }

        private static CursorManager GetCursorManager()
        {
            if (!Bootstrap.AppRoot.Exists)
            {
                return null;
            }

            return Bootstrap.AppRoot.Instance.CursorManager;
        }
    }
}
