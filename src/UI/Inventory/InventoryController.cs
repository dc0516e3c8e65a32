/*
 * Shows and hides the inventory panel, mirrors its open state into
 * GameState.Current.isInventoryOpen, and raises OnOpenChanged so listeners such as the HUD can
 * follow it. Start restores the saved state. Open and Close return early when the state already
 * matches, so the flag is written and the event is raised only on a real change.
 */
using System;
using UnityEngine;
using NORDERIA.Bootstrap;

namespace NORDERIA.UI.Inventory
{
    public sealed class InventoryController : MonoBehaviour
    {
        [Header("Referencias")]
        [Tooltip("Raíz del panel (el que se activa/desactiva).")]
        [SerializeField] private GameObject panelRoot;

        public bool IsOpen { get; private set; }

        public event Action<bool> OnOpenChanged;       // ha cambiado open/close?

        private void Start()
        {
            // Without AppRoot or GameState, IsOpen stays false and panelRoot keeps the active
            // state it has in the scene.
            if (AppRoot.Exists && AppRoot.Instance.GameState != null)
            {
                IsOpen = AppRoot.Instance.GameState.Current.isInventoryOpen;
                if (panelRoot != null)
                {
                    panelRoot.SetActive(IsOpen);
                }
                // The event is raised even when the restored value is false, so listeners
                // subscribed before Start are brought in line.
                OnOpenChanged?.Invoke(IsOpen);
            }
        }

        public void Open()
        {
            if (IsOpen)
            {
                return;
            }

            IsOpen = true;

            if (panelRoot != null)
            {
                panelRoot.SetActive(true);
            }

            // Persistir en GameState
            if (AppRoot.Exists && AppRoot.Instance.GameState != null)
            {
                AppRoot.Instance.GameState.Current.isInventoryOpen = true;
            }

            OnOpenChanged?.Invoke(true);
        }

        public void Close()
        {
            if (!IsOpen)
            {
                return;
            }

            IsOpen = false;

            if (panelRoot != null)
            {
                panelRoot.SetActive(false);
            }

            // Persistir en GameState
            if (AppRoot.Exists && AppRoot.Instance.GameState != null)
            {
                AppRoot.Instance.GameState.Current.isInventoryOpen = false;
            }

            OnOpenChanged?.Invoke(false);
        }

        /// <summary>
        /// The persisted flag and the event follow from Open or Close. Toggle only chooses between
        /// them.
        /// </summary>
        public void Toggle()
        {
            if (IsOpen)
            {
                Close();
            }
            else
            {
                Open();
            }
        }
    }
}
