/*
 * Backs a save/load tab. Each slot button makes its slot the active save slot of the active friend
 * through FriendsService, and each delete button opens a confirmation popup whose confirm callback
 * deletes that slot. Slot labels show whether a slot holds data and which slot is active. They are
 * rebuilt on enable, after a delete, and whenever the service raises its active-slot or
 * active-friend event while the panel is enabled. Error text returned by the service goes to the
 * feedback label and is cleared on success. Every service access goes through GetFriendsService,
 * which yields null without an AppRoot; then clicks do nothing and every label shows an empty,
 * inactive slot.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NORDERIA.Bootstrap;
using NORDERIA.Friends;
using NORDERIA.Menu;

namespace NORDERIA.Save.UI
{
    /// <summary>
    /// Pestaña Guardar/Cargar del panel "Otros": elige el slot activo del amigo activo
    /// y borra slots (con confirmación).
    /// </summary>
    public sealed class SaveLoadPanelController : MonoBehaviour
    {
        [Header("Slots (3, en orden)")]
        [SerializeField] private Button[] slotButtons = new Button[SavePaths.SlotCount];
        [SerializeField] private TMP_Text[] slotLabels = new TMP_Text[SavePaths.SlotCount];
        [SerializeField] private Button[] deleteButtons = new Button[SavePaths.SlotCount];

        [Header("Popup de borrado")]
        [SerializeField] private ConfirmationPopupController deleteConfirmationPopup;

        [Header("Feedback")]
        [SerializeField] private TMP_Text feedbackText;

        private void Awake()
        {
            for (int i = 0; i < slotButtons.Length; i++)
            {
                // The slot number is copied into a local on each iteration so that each lambda
                // captures its own value (index 0 gives slot 1) rather than the shared loop
                // variable.
                int slot = i + 1;
                if (slotButtons[i] != null)
                {
                    slotButtons[i].onClick.AddListener(() => OnClickSlot(slot));
                }
            }

            for (int i = 0; i < deleteButtons.Length; i++)
            {
                int slot = i + 1;
                if (deleteButtons[i] != null)
                {
                    deleteButtons[i].onClick.AddListener(() => OnClickDelete(slot));
                }
            }
        }

        private void OnDestroy()
        {
            foreach (var button in slotButtons)
            {
                if (button != null)
                {
                    button.onClick.RemoveAllListeners();
                }
            }

            foreach (var button in deleteButtons)
            {
                if (button != null)
                {
                    button.onClick.RemoveAllListeners();
                }
            }
        }

        private void OnEnable()
        {
            var friends = GetFriendsService();
            if (friends != null)
            {
                // These handlers are subscribed here and removed in OnDisable with the same method
                // group, so a disabled panel gets no refresh calls.
                friends.OnActiveSaveSlotChanged += Refresh;
                friends.OnActiveFriendChanged += Refresh;
            }

            Refresh();
        }

        private void OnDisable()
        {
            var friends = GetFriendsService();
            if (friends != null)
            {
                friends.OnActiveSaveSlotChanged -= Refresh;
                friends.OnActiveFriendChanged -= Refresh;
            }
        }

        /// <summary> Cierra el popup de borrado si está abierto. </summary>
        public bool TryHandleEscape()
        {
            // This returns true only when the popup was open and has just been hidden by this
            // call.
            if (deleteConfirmationPopup != null && deleteConfirmationPopup.IsOpen)
            {
                deleteConfirmationPopup.Hide();
                return true;
            }

            return false;
        }

        private void OnClickSlot(int slot)
        {
            var friends = GetFriendsService();
            if (friends == null)
            {
                return;
            }

            bool ok = friends.TrySetActiveSaveSlot(slot, out string error);
            // An empty string clears any earlier error after a successful change.
            SetFeedback(ok ? "" : error);
        }

        private void OnClickDelete(int slot)
        {
            if (deleteConfirmationPopup == null)
            {
                return;
            }

            deleteConfirmationPopup.Show(() => OnConfirmDelete(slot));
        }

        private void OnConfirmDelete(int slot)
        {
            var friends = GetFriendsService();
            if (friends == null)
            {
                return;
            }

            bool ok = friends.TryDeleteSlot(slot, out string error);
            SetFeedback(ok ? "" : error);
            // The refresh is called explicitly here because a delete is not one of the two events
            // the panel listens to.
            Refresh();
        }

        private void Refresh()
        {
            var friends = GetFriendsService();
            // Slot 0 matches no slot, so without a service no label is marked active.
            int activeSlot = friends != null ? friends.ActiveSaveSlot : 0;

            for (int i = 0; i < slotLabels.Length; i++)
            {
                if (slotLabels[i] == null)
                {
                    continue;
                }

                int slot = i + 1;
                bool hasData = friends != null && friends.HasSlotData(slot);
                string text = $"Slot {slot} · {(hasData ? "con datos" : "vacío")}";
                if (slot == activeSlot)
                {
                    text += " · activo";
                }

                slotLabels[i].text = text;
            }
        }

        private void SetFeedback(string message)
        {
            if (feedbackText != null)
            {
                feedbackText.text = message;
            }
        }

        private FriendsService GetFriendsService()
        {
            if (!AppRoot.Exists)
            {
                return null;
            }

            return AppRoot.Instance.Friends;
        }
    }
}
