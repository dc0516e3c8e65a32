// Stand-in for the Unity engine (not the engine): TextMeshPro input field (text and submit event; the host sets the text).
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string _text = "";

        public TMP_Text textComponent { get; set; }
        public SubmitEvent onSubmit { get; } = new SubmitEvent();

        // Only stored: nothing types into the selection here.
        public int selectionAnchorPosition { get; set; }
        public int selectionFocusPosition { get; set; }

        public string text
        {
            get => _text;
            set => SetTextWithoutNotify(value);
        }

        public void SetTextWithoutNotify(string input)
        {
            string value = input ?? "";
            if (value == _text)
            {
                return;
            }
            _text = value;
            if (textComponent != null)
            {
                textComponent.text = value;
            }
        }

        // No keyboard typing reaches a field here (the host sets the text), so focus does nothing.
        public void ActivateInputField()
        {
        }
    }
}
