/*
 * Opens and closes a panel while keeping the gameplay context in step with it. Open switches the
 * context to Bloc and Close switches it back to World. If the controller is missing or refuses the
 * change, the panel and IsOpen stay as they were. The panel is shown or hidden and OnOpenChanged
 * raised only after a successful switch, and the close button calls Close for as long as the
 * component lives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using NORDERIA.Bootstrap;
using NORDERIA.Gameplay;

namespace NORDERIA.UI.Bloc
{
    public sealed class BlocController : MonoBehaviour
    {
        [Header("Referencias")]
        [Tooltip("Raíz del panel (el que se activa/desactiva).")]
        [SerializeField] private GameObject panelRoot;
        [Tooltip("Ventana de la libreta (para ClickOutsideCloser).")]
        [SerializeField] private RectTransform windowRoot;
        [Tooltip("Botón de cerrar (X). Opcional.")]
        [SerializeField] private Button closeButton;
        [Tooltip("ClickOutsideCloser del panel. Opcional.")]
        [SerializeField] private ClickOutsideCloser clickOutsideCloser;

        public bool IsOpen { get; private set; }
        public event Action<bool> OnOpenChanged;

        private void Awake()
        {
            if (closeButton != null)
                closeButton.onClick.AddListener(OnCloseButtonClicked);
        }

        private void OnDestroy()
        {
            if (closeButton != null)
                closeButton.onClick.RemoveListener(OnCloseButtonClicked);
        }


        public void Open()
        {
            if (IsOpen) return;

            var ctx = GetContextController();
            if (ctx == null) return;

            // This fails when the game is in Pause, because Bloc can be reached only from World.
            if (!ctx.TrySetContext(GameplayContext.Bloc))
                return;

            IsOpen = true;

            if (panelRoot != null)
                panelRoot.SetActive(true);

            OnOpenChanged?.Invoke(true);
        }

        public void Close()
        {
            if (!IsOpen) return;

            var ctx = GetContextController();
            if (ctx == null) return;

            // If the context has already moved away from Bloc, IsOpen stays true and the panel
            // stays visible.
            if (!ctx.IsBloc) return; // defensivo: solo cerrar lo que está abierto

            if (!ctx.TrySetContext(GameplayContext.World))
                return;

            IsOpen = false;

            if (panelRoot != null)
                panelRoot.SetActive(false);

            OnOpenChanged?.Invoke(false);
        }

        public void Toggle()
        {
            if (IsOpen) Close();
            else Open();
        }


        private void OnCloseButtonClicked()
        {
            Close();
        }


        private GameplayContextController GetContextController()
        {
            if (!AppRoot.Exists) return null;
            return AppRoot.Instance.GameplayContext;
        }
    }
}
