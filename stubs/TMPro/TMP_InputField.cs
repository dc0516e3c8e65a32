// Stand-in for the Unity engine (not the engine): TextMeshPro input field (focus, typed text, submit and edit events).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string _text = "";
        private bool _focused;
        private int _anchor;
        private int _focus;

        public TMP_Text textComponent { get; set; }
        public int characterLimit { get; set; }
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get => _text;
            set => SetText(value, true);
        }

        public bool isFocused => _focused;

        public int caretPosition
        {
            get => _focus;
            set
            {
                _focus = ClampPosition(value);
                _anchor = _focus;
            }
        }

        public int selectionAnchorPosition
        {
            get => _anchor;
            set => _anchor = ClampPosition(value);
        }

        public int selectionFocusPosition
        {
            get => _focus;
            set => _focus = ClampPosition(value);
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        // Takes the keyboard focus and selects the whole text.
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            _focused = true;
            _anchor = 0;
            _focus = _text.Length;
        }

        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!_focused)
            {
                return;
            }
            _focused = false;
            if (clearSelection)
            {
                _anchor = _focus;
            }
            onEndEdit.Invoke(_text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (eventData.button == PointerEventData.InputButton.Left && !_focused)
            {
                ActivateInputField();
            }
        }

        protected virtual void Update()
        {
            Keyboard keyboard = Keyboard.current;
            if (!_focused || keyboard == null)
            {
                return;
            }
            foreach (char c in keyboard.TextThisFrame)
            {
                if (!char.IsControl(c))
                {
                    ReplaceSelection(c.ToString());
                }
            }
            if (keyboard.backspaceKey.wasPressedThisFrame)
            {
                if (_anchor == _focus && _focus > 0)
                {
                    _anchor = _focus - 1;
                }
                ReplaceSelection("");
            }
            if (keyboard.enterKey.wasPressedThisFrame || keyboard.numpadEnterKey.wasPressedThisFrame)
            {
                onSubmit.Invoke(_text);
                DeactivateInputField();
            }
            else if (keyboard.escapeKey.wasPressedThisFrame)
            {
                DeactivateInputField();
            }
        }

        protected virtual void OnDisable()
        {
            DeactivateInputField();
        }

        private void ReplaceSelection(string insert)
        {
            int start = Math.Min(_anchor, _focus);
            int end = Math.Max(_anchor, _focus);
            string value = _text.Substring(0, start) + insert + _text.Substring(end);
            if (characterLimit > 0 && value.Length > characterLimit)
            {
                return;
            }
            SetText(value, true);
            _anchor = _focus = ClampPosition(start + insert.Length);
        }

        private void SetText(string value, bool notify)
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit)
            {
                value = value.Substring(0, characterLimit);
            }
            if (value == _text)
            {
                return;
            }
            _text = value;
            _anchor = ClampPosition(_anchor);
            _focus = ClampPosition(_focus);
            if (textComponent != null)
            {
                textComponent.text = value;
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }

        private int ClampPosition(int position)
        {
            return Math.Max(0, Math.Min(position, _text.Length));
        }
    }
}
