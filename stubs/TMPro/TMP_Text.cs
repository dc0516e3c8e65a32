// Stand-in for the Unity engine (not the engine): TextMeshPro text components (TMP_Text, TextMeshProUGUI).
using System;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        private string _text = "";

        public virtual string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        // The font size (36) is never changed here.
        private const float FontSize = 36f;

        // Measured with a fixed glyph width (half the font size) and line height (1.2 times it), plus 10 of padding.
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * FontSize * 0.5f + 10f;
            }
        }

        public float preferredHeight => Lines().Length * FontSize * 1.2f + 10f;

        private string[] Lines()
        {
            return _text.Replace("\r\n", "\n").Split('\n');
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
