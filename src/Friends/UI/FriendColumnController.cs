/*
 * Drives one friend column through three states (Empty for entering a new name, View for showing a
 * saved name, Edit for renaming or deleting) by showing exactly one of three UI roots. The owner
 * picks the state by calling SetEmpty, SetFriend or SetEditing. Each one sets CurrentState and
 * CurrentFriend and then calls ApplyStateVisibility. User input never changes the state here. The
 * thumbs-up buttons and Enter raise OnSubmitName with the text of the input that matches the
 * state, the name and edit buttons raise OnEditRequested, and the broken heart raises
 * OnDeleteRequested, so the listener decides what the column shows next.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NORDERIA.Save;

namespace NORDERIA.Friends.UI
{
    public sealed class FriendColumnController : MonoBehaviour
    {
        /// <summary>
        /// Each value matches one root in ApplyStateVisibility, and only that root stays active.
        /// </summary>
        public enum ColumnState { Empty, View, Edit }

        [Header("Raíces de estado")]
        [SerializeField] private GameObject stateEmptyRoot;
        [SerializeField] private GameObject stateViewRoot;
        [SerializeField] private GameObject stateEditRoot;

        [Header("State Empty")]
        [SerializeField] private TMP_InputField emptyInput;
        [SerializeField] private Button emptyThumbsUp;

        [Header("State View")]
        [SerializeField] private TMP_Text viewNameText;
        [SerializeField] private Button viewNameButton;
        [SerializeField] private Button viewEditButton;

        [Header("State Edit")]
        [SerializeField] private TMP_InputField editInput;
        [SerializeField] private Button editThumbsUp;
        [SerializeField] private Button editBrokenHeart;

        private Coroutine _focusRoutine;

        public event Action<string, FriendColumnController> OnSubmitName;
        public event Action<FriendColumnController> OnEditRequested;
        public event Action<FriendColumnController> OnDeleteRequested;
        /// <summary>
        /// The column reports Empty before any setter runs, but the roots keep their scene state
        /// until a setter calls ApplyStateVisibility.
        /// </summary>
        public ColumnState CurrentState { get; private set; } = ColumnState.Empty;
        public FriendProfileData CurrentFriend { get; private set; }

        public string CurrentInputText
        {
            get
            {
                // Edit reads editInput, while Empty and View both read emptyInput. In View, a
                // submit therefore carries whatever text emptyInput last held, and a missing field
                // yields an empty string.
                return CurrentState switch
                {
                    ColumnState.Edit => editInput != null ? editInput.text : "",
                    _ => emptyInput != null ? emptyInput.text : ""
                };
            }
        }

        /// <summary>
        /// Listeners are added once for the component's lifetime and removed in OnDestroy, so
        /// disabling and re-enabling the object does not duplicate them.
        /// </summary>
        private void Awake()
        {
            // Los clicks en 👍 llaman directamente (no dependemos de UnityEvents configurados en el Inspector).
            if (emptyThumbsUp != null) emptyThumbsUp.onClick.AddListener(() => SubmitCurrentInput());
            if (editThumbsUp != null) editThumbsUp.onClick.AddListener(() => SubmitCurrentInput());
            if (viewNameButton != null) viewNameButton.onClick.AddListener(() => RaiseEditRequested());
            if (viewEditButton != null) viewEditButton.onClick.AddListener(() => RaiseEditRequested());
            // Delete needs no text, so it raises the event with only this column.
            if (editBrokenHeart != null) editBrokenHeart.onClick.AddListener(() => OnDeleteRequested?.Invoke(this));

            // Enter / submit en los inputFields -> mismo submit.
            if (emptyInput != null) emptyInput.onSubmit.AddListener(_ => SubmitCurrentInput());
            if (editInput != null) editInput.onSubmit.AddListener(_ => SubmitCurrentInput());
        }

        private void OnDestroy()
        {
            // RemoveAllListeners drops every runtime listener on these controls, including any
            // added by other components.
            if (emptyThumbsUp != null) emptyThumbsUp.onClick.RemoveAllListeners();
            if (editThumbsUp != null) editThumbsUp.onClick.RemoveAllListeners();
            if (viewNameButton != null) viewNameButton.onClick.RemoveAllListeners();
            if (viewEditButton != null) viewEditButton.onClick.RemoveAllListeners();
            if (editBrokenHeart != null) editBrokenHeart.onClick.RemoveAllListeners();
            if (emptyInput != null) emptyInput.onSubmit.RemoveAllListeners();
            if (editInput != null) editInput.onSubmit.RemoveAllListeners();
        }

        public void SetEmpty()
        {
            CurrentState = ColumnState.Empty;
            CurrentFriend = null;
            // Clearing without notify avoids firing the input's change listeners while switching
            // state.
            if (emptyInput != null) emptyInput.SetTextWithoutNotify("");
            ApplyStateVisibility();
        }

        public void SetFriend(FriendProfileData data)
        {
            // A null friend falls back to Empty, so SetFriend and SetEditing never leave View or
            // Edit with a null CurrentFriend.
            if (data == null) { SetEmpty(); return; }
            CurrentState = ColumnState.View;
            CurrentFriend = data;
            if (viewNameText != null) viewNameText.text = data.displayName;
            ApplyStateVisibility();
        }

        public void SetEditing(FriendProfileData data)
        {
            if (data == null) { SetEmpty(); return; }
            CurrentState = ColumnState.Edit;
            CurrentFriend = data;
            if (editInput != null)
            {
                // The field is prefilled with the current name, so a submit without typing sends
                // the unchanged name.
                editInput.SetTextWithoutNotify(data.displayName);
                // The Edit root is activated first so the input is active by the time the
                // coroutine tries to focus it.
                ApplyStateVisibility();
                // El estado Edit se activa en el mismo frame en que el usuario clickea el texto del
                // nombre (estado View). El foco y la selección se aplican en los frames siguientes
                // mediante una coroutine.
                if (_focusRoutine != null) StopCoroutine(_focusRoutine);
                // Keeping the handle lets a repeated SetEditing stop the earlier routine, so two
                // routines never fight over focus and selection.
                _focusRoutine = StartCoroutine(FocusAndSelectAllNextFrame());
            }
            else
            {
                ApplyStateVisibility();
            }
        }

        /// <summary>
        /// Works across two frames: the first activates and selects the field, and the second sets
        /// the selection over the whole text and re-activates the field so it keeps focus.
        /// </summary>
        private IEnumerator FocusAndSelectAllNextFrame()
        {
            yield return null; // deja que el frame actual termine
            // The input can be destroyed between frames, so it is checked again after each yield.
            if (editInput == null) yield break;
            editInput.ActivateInputField();
            editInput.Select();
            // Paso extra: selecciona todo el contenido para reemplazarlo de una sola vez.
            yield return null;
            if (editInput != null)
            {
                editInput.selectionAnchorPosition = 0;
                // For a name "Ana", the anchor is 0 and the focus is 3, so the whole name is
                // selected and the first keystroke replaces it.
                editInput.selectionFocusPosition = editInput.text.Length;
                editInput.ActivateInputField();
            }
        }

        /// <summary>
        /// Clears both inputs but leaves CurrentState and CurrentFriend unchanged.
        /// </summary>
        public void ClearInput()
        {
            if (emptyInput != null) emptyInput.SetTextWithoutNotify("");
            if (editInput != null) editInput.SetTextWithoutNotify("");
        }

        private void SubmitCurrentInput()
        {
            // The raw text is passed as typed, so any trimming or validation is up to the
            // listener.
            OnSubmitName?.Invoke(CurrentInputText, this);
        }

        private void RaiseEditRequested()
        {
            OnEditRequested?.Invoke(this);
        }

        /// <summary>
        /// Each root is set on its own and a missing root is skipped, so partially wired prefabs
        /// still toggle the roots that exist.
        /// </summary>
        private void ApplyStateVisibility()
        {
            if (stateEmptyRoot != null) stateEmptyRoot.SetActive(CurrentState == ColumnState.Empty);
            if (stateViewRoot != null) stateViewRoot.SetActive(CurrentState == ColumnState.View);
            if (stateEditRoot != null) stateEditRoot.SetActive(CurrentState == ColumnState.Edit);
        }
    }
}
