/*
 * Holds one pending action for a Confirm/Cancel popup. Show stores the action and activates
 * panelRoot. Confirm runs the action and then hides the popup. Cancel only hides it. Hide also
 * clears the stored action, so a later Confirm with nothing pending just closes the popup. IsOpen
 * reports whether panelRoot itself is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NORDERIA.Menu
{
    /// <summary>
    /// Popup genérico de confirmación (Confirmar / Cancelar).
    /// Guarda la acción recibida en Show y la ejecuta solo al confirmar.
    /// </summary>
    public sealed class ConfirmationPopupController : MonoBehaviour
    {
        [Header("Raíz")]
        [Tooltip("Raíz del popup (se activa al mostrar y se desactiva al ocultar).")]
        [SerializeField] private GameObject panelRoot;

        [Header("Botones")]
        [Tooltip("Ejecuta la acción pendiente y cierra el popup.")]
        [SerializeField] private Button confirmButton;
        [Tooltip("Cierra el popup sin ejecutar nada.")]
        [SerializeField] private Button cancelButton;

        /// <summary>
        /// Only the latest Show's action is kept; calling Show twice before confirming replaces the
        /// first action.
        /// </summary>
        private Action _onConfirm;

        /// <summary>
        /// Reads activeSelf, not activeInHierarchy, so it can stay true while a parent of panelRoot
        /// is hidden.
        /// </summary>
        public bool IsOpen => panelRoot != null && panelRoot.activeSelf;

        private void Awake()
        {
            // Si este controller está en panelRoot, Awake solo se ejecuta al mostrarse por primera vez.
            if (confirmButton != null)
            {
                confirmButton.onClick.AddListener(OnClickConfirm);
            }

            if (cancelButton != null)
            {
                cancelButton.onClick.AddListener(OnClickCancel);
            }
        }

        /// <summary>
        /// Removes the same method-group listeners that Awake added, so a destroyed popup leaves no
        /// handlers on buttons that outlive it.
        /// </summary>
        private void OnDestroy()
        {
            if (confirmButton != null)
            {
                confirmButton.onClick.RemoveListener(OnClickConfirm);
            }

            if (cancelButton != null)
            {
                cancelButton.onClick.RemoveListener(OnClickCancel);
            }
        }

        public void Show(Action onConfirm)
        {
            _onConfirm = onConfirm;

            if (panelRoot != null)
            {
                panelRoot.SetActive(true);
            }
        }

        public void Hide()
        {
            if (panelRoot != null)
            {
                panelRoot.SetActive(false);
            }

            // Clearing the action here means a cancel or an outside Hide drops it, so it cannot
            // run on a later confirm.
            _onConfirm = null;
        }

        private void OnClickConfirm()
        {
            // The null-conditional call lets a Confirm with nothing pending simply close the
            // popup. The action runs while the panel is still open; Hide follows it.
            _onConfirm?.Invoke();
            Hide();
        }

        private void OnClickCancel()
        {
            Hide();
        }
    }
}
