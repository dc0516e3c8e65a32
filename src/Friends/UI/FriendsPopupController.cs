/*
 * Runs the friends popup, where each FriendColumnController shows the friend at the same index in
 * FriendsService.Friends. Refresh redraws every column from the service on Show and whenever
 * OnFriendsChanged fires. Column events route a submit to create (Empty) or rename (Edit). A
 * delete request goes through a confirmation popup, with the target id held in
 * _pendingDeleteFriendId until confirmation. Columns are never updated directly after a change and
 * rely on the service event to redraw, while errors go to feedbackMessage.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NORDERIA.Bootstrap;
using NORDERIA.Menu;
using NORDERIA.Messages;
using NORDERIA.Save;

namespace NORDERIA.Friends.UI
{
    public sealed class FriendsPopupController : MonoBehaviour
    {
        [Header("Raíz y UI")]
        [SerializeField] private GameObject panelRoot;
        [SerializeField] private TMP_Text feedbackMessage;
        [SerializeField] private Button buttonAplicar;

        [Header("Columnas (4, en orden)")]
        [SerializeField] private FriendColumnController[] columns = new FriendColumnController[FriendsService.MaxFriends];

        [Header("Popup de borrado")]
        [SerializeField] private ConfirmationPopupController deleteConfirmationPopup;

        [Header("Mensajes")]
        [SerializeField] private MessagesData messages;

        /// <summary>
        /// Set when the confirmation opens, and cleared on confirm or on Hide.
        /// </summary>
        private string _pendingDeleteFriendId;

        /// <summary>
        /// Checks only the panel's own active flag, not its ancestors.
        /// </summary>
        public bool IsOpen => panelRoot != null && panelRoot.activeSelf;

        private void Awake()
        {
            if (buttonAplicar != null) buttonAplicar.onClick.AddListener(OnClickAplicar);
            foreach (var col in columns)
            {
                if (col == null) continue;
                col.OnSubmitName += OnColumnSubmitName;
                col.OnEditRequested += OnColumnEditRequested;
                col.OnDeleteRequested += OnColumnDeleteRequested;
            }
        }

        /// <summary>
        /// If AppRoot does not exist yet, nothing subscribes here, and Start covers that case.
        /// </summary>
        private void OnEnable()
        {
            if (AppRoot.Exists && AppRoot.Instance.Friends != null)
                AppRoot.Instance.Friends.OnFriendsChanged += OnFriendsChanged;
        }

        private void OnDisable()
        {
            if (AppRoot.Exists && AppRoot.Instance.Friends != null)
                AppRoot.Instance.Friends.OnFriendsChanged -= OnFriendsChanged;
        }

        private void Start()
        {
            // Activo al cargar la escena, OnEnable puede correr antes de que exista AppRoot
            // (BootstrapLoader lo crea después); se suscribe aquí, una sola vez.
            if (AppRoot.Exists && AppRoot.Instance.Friends != null)
            {
                // Removing before adding prevents a second subscription when OnEnable has already
                // subscribed.
                AppRoot.Instance.Friends.OnFriendsChanged -= OnFriendsChanged;
                AppRoot.Instance.Friends.OnFriendsChanged += OnFriendsChanged;
            }
        }

        private void OnDestroy()
        {
            if (buttonAplicar != null) buttonAplicar.onClick.RemoveListener(OnClickAplicar);
            foreach (var col in columns)
            {
                if (col == null) continue;
                col.OnSubmitName -= OnColumnSubmitName;
                col.OnEditRequested -= OnColumnEditRequested;
                col.OnDeleteRequested -= OnColumnDeleteRequested;
            }
        }

        // -------------------- Show / Hide --------------------

        public void Show()
        {
            // The panel is shown before Refresh so the columns become visible with current data.
            if (panelRoot != null) panelRoot.SetActive(true);
            Refresh();
        }

        public void Hide()
        {
            // Closing drops the pending id so a later confirmation cannot delete a friend.
            if (deleteConfirmationPopup != null) deleteConfirmationPopup.Hide();
            _pendingDeleteFriendId = null;
            if (panelRoot != null) panelRoot.SetActive(false);
        }

        // -------------------- Refresh --------------------

        private void OnFriendsChanged()
        {
            Refresh();
        }

        /// <summary>
        /// With 2 friends and 4 columns, columns 0 and 1 go to View, columns 2 and 3 go to Empty,
        /// and the present-friends message is shown. Any column in Edit is reset to View, which
        /// discards unsubmitted text.
        /// </summary>
        private void Refresh()
        {
            FriendsService service = GetFriendsService();
            if (service == null)
            {
                SetFeedbackServiceDown();
                return;
            }

            var friends = service.Friends;
            for (int i = 0; i < columns.Length; i++)
            {
                var col = columns[i];
                if (col == null) continue;
                if (i < friends.Count) col.SetFriend(friends[i]);
                else col.SetEmpty();
            }

            UpdateStatusFeedback(friends.Count);
        }

        private void UpdateStatusFeedback(int friendCount)
        {
            // Status messages need both the text target and the message data, and are skipped
            // without either.
            if (feedbackMessage == null || messages == null) return;

            if (friendCount == 0)
            {
                feedbackMessage.text = messages.friendsNoneFeedback;
                feedbackMessage.color = Color.red;
            }
            else
            {
                feedbackMessage.text = messages.friendsPresentFeedback;
                feedbackMessage.color = Color.black;
            }
        }

        private void SetFeedbackServiceDown()
        {
            if (feedbackMessage == null || messages == null) return;
            feedbackMessage.text = messages.friendServiceUnavailable;
            feedbackMessage.color = Color.red;
        }

        private void SetError(string message)
        {
            // Unlike the status messages, this shows the service's error text directly and needs
            // only the text target.
            if (feedbackMessage == null) return;
            feedbackMessage.text = message;
            feedbackMessage.color = Color.red;
        }

        // -------------------- Handlers de columnas --------------------

        private void OnColumnSubmitName(string rawName, FriendColumnController column)
        {
            var service = GetFriendsService();
            if (service == null)
            {
                SetFeedbackServiceDown();
                return;
            }

            // A submit from an Empty column means creating a new friend.
            if (column.CurrentState == FriendColumnController.ColumnState.Empty)
            {
                string createError;
                if (!service.TryCreateFriend(rawName, out createError))
                {
                    // On failure the column stays Empty with the typed text still in place.
                    SetError(createError);
                    return;
                }
                // OnFriendsChanged refresca esta columna a View.
            }
            else
            {
                // CurrentFriend no debería ser null en este estado, pero se protege igual para no
                // confiar en un invariante implícito del flujo de estados.
                string renameError;
                // Submits from View are ignored, and only Edit with a known friend triggers a
                // rename.
                if (column.CurrentState == FriendColumnController.ColumnState.Edit && column.CurrentFriend != null)
                {
                    // After a successful rename the column stays in Edit here until
                    // OnFriendsChanged triggers Refresh.
                    if (!service.TryRenameFriend(column.CurrentFriend.friendId, rawName, out renameError))
                        SetError(renameError);
                }
            }
        }

        private void OnColumnEditRequested(FriendColumnController column)
        {
            // Empty columns have no friend, so edit requests from them are ignored.
            if (column.CurrentFriend == null) return;
            column.SetEditing(column.CurrentFriend);
        }

        private void OnColumnDeleteRequested(FriendColumnController column)
        {
            if (column.CurrentFriend == null) return;
            // Without a confirmation popup, delete requests do nothing.
            if (deleteConfirmationPopup == null) return;

            // Only one delete can be pending, and a second request overwrites the first id.
            _pendingDeleteFriendId = column.CurrentFriend.friendId;
            deleteConfirmationPopup.Show(OnConfirmDelete);
        }

        private void OnConfirmDelete()
        {
            // Guards against a confirmation that arrives after Hide cleared the id.
            if (string.IsNullOrEmpty(_pendingDeleteFriendId)) return;
            var service = GetFriendsService();
            // The delete result is ignored, and the pending id is cleared even when the service is
            // missing.
            service?.TryDeleteFriend(_pendingDeleteFriendId);
            _pendingDeleteFriendId = null;
        }

        // -------------------- Botón Aplicar --------------------

        private void OnClickAplicar()
        {
            // Aplicar only closes the popup, because creates, renames and deletes were already
            // applied when submitted.
            if (AppRoot.Exists)
                AppRoot.Instance.MenuFlow.CloseFriendsPopup();
        }

        /// <summary>
        /// Returns null when AppRoot is missing or has no friends service, and callers treat null
        /// as the service being down.
        /// </summary>
        private FriendsService GetFriendsService()
        {
            if (!AppRoot.Exists) return null;
            return AppRoot.Instance.Friends;
        }
    }
}
