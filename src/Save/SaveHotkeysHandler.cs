/*
 * Each frame, while the menu flow reports the in-game context, F5 captures the game state and
 * writes it to the active friend's active save slot through the save service. F9 reads that slot
 * back and applies it to the game state only when the load succeeds. Both keys are checked
 * independently, so pressing both in one frame saves first and then loads what was just written.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using NORDERIA.Bootstrap;
using NORDERIA.Menu;

namespace NORDERIA.Save
{
    /// <summary>
    /// Atajos de teclado en partida: F5 guarda y F9 carga el slot activo del amigo activo.
    /// </summary>
    public sealed class SaveHotkeysHandler : MonoBehaviour
    {
        private void Update()
        {
            // AppRoot.Exists is tested first so that Instance is never read when no app root
            // exists, and outside the in-game context the hotkeys do nothing.
            if (!AppRoot.Exists || AppRoot.Instance.MenuFlow.CurrentContext != MenuContext.InGame)
            {
                return;
            }

            var keyboard = Keyboard.current;
            // Keyboard.current is null when no keyboard device is present, and then neither key is
            // read.
            if (keyboard == null)
            {
                return;
            }

            if (keyboard.f5Key.wasPressedThisFrame)
            {
                SaveActiveSlot();
            }

            if (keyboard.f9Key.wasPressedThisFrame)
            {
                LoadActiveSlot();
            }
        }

        private void SaveActiveSlot()
        {
            var app = AppRoot.Instance;
            string friendId = app.Friends.ActiveFriendId;
            if (string.IsNullOrEmpty(friendId))
            {
                Debug.LogWarning("[SaveHotkeysHandler] No hay amigo activo: no se guarda.");
                return;
            }

            int slot = app.Friends.ActiveSaveSlot;
            SaveResult result = app.Save.SaveSlot(friendId, slot, app.GameState.CaptureState());
            Debug.Log($"[SaveHotkeysHandler] Guardar slot {slot}: {result}");
        }

        private void LoadActiveSlot()
        {
            var app = AppRoot.Instance;
            string friendId = app.Friends.ActiveFriendId;
            if (string.IsNullOrEmpty(friendId))
            {
                Debug.LogWarning("[SaveHotkeysHandler] No hay amigo activo: no se carga.");
                return;
            }

            int slot = app.Friends.ActiveSaveSlot;
            SaveResult result = app.Save.LoadSlot(friendId, slot, out var state);
            Debug.Log($"[SaveHotkeysHandler] Cargar slot {slot}: {result}");

            // Solo se aplica el estado si la carga ha ido bien.
            if (result == SaveResult.Success)
            {
                app.GameState.LoadState(state);
            }
        }
    }
}
