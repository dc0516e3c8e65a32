/*
 * Shows one friend's name in a list slot and lets a click make that friend active through the
 * app's friends service. The owner pushes data with SetData, which highlights the slot and
 * disables its button when it is the active friend. SetData with null, or Clear, hides the whole
 * slot and forgets the id.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NORDERIA.Save;
using NORDERIA.Bootstrap;

namespace NORDERIA.Friends.UI
{
    public sealed class FriendListItem : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private TMP_Text label;
        [SerializeField] private Image background;
        [SerializeField] private Color normalColor = Color.white;
        [SerializeField] private Color activeColor = new Color(0.8f, 0.95f, 1f, 1f);

        private string _friendId;

        /// <summary>
        /// True only after SetData with a friend whose friendId is non-empty.
        /// </summary>
        public bool HasFriend => !string.IsNullOrEmpty(_friendId);

        private void Awake()
        {
            if (button != null) button.onClick.AddListener(OnClick);
        }

        private void OnDestroy()
        {
            if (button != null) button.onClick.RemoveListener(OnClick);
        }

        public void SetData(FriendProfileData data, bool isActive)
        {
            if (data == null)
            {
                Clear();
                return;
            }

            // The id is kept only so OnClick can name this friend to the service.
            _friendId = data.friendId;
            if (label != null) label.text = data.displayName;
            // The object is re-shown here because Clear deactivates it.
            gameObject.SetActive(true);
            if (background != null) background.color = isActive ? activeColor : normalColor;
            // The active friend's slot is not clickable, since selecting it again would change
            // nothing.
            if (button != null) button.interactable = !isActive;
        }

        public void Clear()
        {
            _friendId = null;
            if (label != null) label.text = "";
            // Deactivating the object keeps the Awake listener attached, so the slot works again
            // after the next SetData.
            gameObject.SetActive(false);
        }

        private void OnClick()
        {
            if (string.IsNullOrEmpty(_friendId)) return;
            // Clicks are ignored while the app root is absent.
            if (!AppRoot.Exists) return;
            AppRoot.Instance.Friends.TrySetActiveFriend(_friendId);
        }
    }
}
