/*
 * Connects the gameplay context controller from the application root to the cursor and hotspot
 * input. On enable it fills in missing references, gives both the current context once, and then
 * subscribes so later changes reach the cursor manager. It unsubscribes on disable. If the root or
 * the controller is missing, it logs a warning and does nothing.
 */
using UnityEngine;
using NORDERIA.Bootstrap;
using NORDERIA.UI.Cursor;
using NORDERIA.Interactions;
using NORDERIA.Gameplay;

namespace NORDERIA.Gameplay
{
    public sealed class GameplayContextBindings : MonoBehaviour
    {
        [Tooltip("Opcional. Si está vacío, se resuelve por AppRoot.Instance.CursorManager.")]
        [SerializeField] private CursorManager cursorManager;
        [Tooltip("Opcional. Si está vacío, se resuelve por FindFirstObjectByType.")]
        [SerializeField] private HotspotInputController hotspotInputController;

        private GameplayContextController _contextController;

        private void OnEnable()
        {
            if (!AppRoot.Exists)
            {
                Debug.LogWarning("[GameplayContextBindings] AppRoot no existe. No se suscribe.");
                return;
            }

            _contextController = AppRoot.Instance.GameplayContext;
            if (_contextController == null)
            {
                Debug.LogWarning("[GameplayContextBindings] GameplayContextController no disponible.");
                return;
            }

            if (cursorManager == null)
                cursorManager = AppRoot.Instance.CursorManager;

            if (hotspotInputController == null)
                hotspotInputController = FindFirstObjectByType<HotspotInputController>();

            // Sincronizar estado inicial antes de suscribirse.
            if (hotspotInputController != null)
                hotspotInputController.Initialize(_contextController);

            // Cursor updates are skipped while the cursor manager is not valid, both here and on
            // later changes.
            if (cursorManager != null && cursorManager.IsValid)
                cursorManager.SetGameplayContext(_contextController.Current);

            // Subscribing on each enable and unsubscribing on each disable keeps at most one
            // handler attached.
            _contextController.OnContextChanged += OnContextChanged;
        }

        private void OnDisable()
        {
            if (_contextController != null)
                _contextController.OnContextChanged -= OnContextChanged;
        }

        /// <summary>
        /// Only the cursor follows later changes; the hotspot controller receives the controller
        /// just once, at enable.
        /// </summary>
        private void OnContextChanged(GameplayContext previous, GameplayContext current)
        {
            if (cursorManager != null && cursorManager.IsValid)
                cursorManager.SetGameplayContext(current);
        }
    }
}
