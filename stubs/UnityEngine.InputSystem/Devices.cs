// Stand-in for the Unity engine (not the engine): Input System Mouse, Keyboard, Key, and the per-frame latching.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum MouseButton
    {
        Left,
        Right,
        Middle
    }

    public enum Key
    {
        None,
        Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash,
        LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl,
        Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End,
        Insert, Delete, NumpadEnter,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public sealed class Mouse
    {
        private Vector2 _pendingScroll;

        public static Mouse current { get; private set; } = new Mouse();

        public ButtonControl leftButton { get; } = new ButtonControl();
        public ButtonControl rightButton { get; } = new ButtonControl();
        public ButtonControl middleButton { get; } = new ButtonControl();
        public Vector2Control position { get; } = new Vector2Control();
        public Vector2Control scroll { get; } = new Vector2Control();

        // Host members (stand-in only): what the player does with the mouse between frames.
        public void SetPosition(Vector2 screenPosition)
        {
            position.Set(screenPosition);
        }

        public void SetButton(MouseButton button, bool pressed)
        {
            GetButton(button).SetRaw(pressed);
        }

        public void AddScroll(Vector2 delta)
        {
            _pendingScroll += delta;
        }

        internal ButtonControl GetButton(MouseButton button)
        {
            switch (button)
            {
                case MouseButton.Right:
                    return rightButton;
                case MouseButton.Middle:
                    return middleButton;
                default:
                    return leftButton;
            }
        }

        internal static void Replace()
        {
            current = new Mouse();
        }

        internal void BeginFrame()
        {
            leftButton.Latch();
            rightButton.Latch();
            middleButton.Latch();
            scroll.Set(_pendingScroll);
            _pendingScroll = Vector2.zero;
        }

        internal void EndFrame()
        {
            scroll.Set(Vector2.zero);
        }
    }

    public sealed class Keyboard
    {
        private readonly Dictionary<Key, KeyControl> _keys = new Dictionary<Key, KeyControl>();
        private readonly StringBuilder _pendingText = new StringBuilder();

        public static Keyboard current { get; private set; } = new Keyboard();

        private Keyboard()
        {
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                if (key != Key.None)
                {
                    _keys[key] = new KeyControl(key);
                }
            }
        }

        public KeyControl this[Key key] => _keys.TryGetValue(key, out KeyControl control) ? control : throw new ArgumentOutOfRangeException(nameof(key));

        public KeyControl escapeKey => this[Key.Escape];
        public KeyControl enterKey => this[Key.Enter];
        public KeyControl numpadEnterKey => this[Key.NumpadEnter];
        public KeyControl spaceKey => this[Key.Space];
        public KeyControl tabKey => this[Key.Tab];
        public KeyControl backspaceKey => this[Key.Backspace];
        public KeyControl deleteKey => this[Key.Delete];
        public KeyControl leftArrowKey => this[Key.LeftArrow];
        public KeyControl rightArrowKey => this[Key.RightArrow];
        public KeyControl upArrowKey => this[Key.UpArrow];
        public KeyControl downArrowKey => this[Key.DownArrow];
        public KeyControl leftShiftKey => this[Key.LeftShift];
        public KeyControl leftCtrlKey => this[Key.LeftCtrl];
        public KeyControl f1Key => this[Key.F1];
        public KeyControl f2Key => this[Key.F2];
        public KeyControl f3Key => this[Key.F3];
        public KeyControl f4Key => this[Key.F4];
        public KeyControl f5Key => this[Key.F5];
        public KeyControl f6Key => this[Key.F6];
        public KeyControl f7Key => this[Key.F7];
        public KeyControl f8Key => this[Key.F8];
        public KeyControl f9Key => this[Key.F9];
        public KeyControl f10Key => this[Key.F10];
        public KeyControl f11Key => this[Key.F11];
        public KeyControl f12Key => this[Key.F12];

        // Text typed during the current frame (read by focused input fields).
        internal string TextThisFrame { get; private set; } = "";

        // Host members (stand-in only).
        public void SetKey(Key key, bool pressed)
        {
            this[key].SetRaw(pressed);
        }

        public void TypeText(string text)
        {
            _pendingText.Append(text);
        }

        internal static void Replace()
        {
            current = new Keyboard();
        }

        internal void BeginFrame()
        {
            foreach (KeyControl control in _keys.Values)
            {
                control.Latch();
            }
            TextThisFrame = _pendingText.ToString();
            _pendingText.Clear();
        }

        internal void EndFrame()
        {
            TextThisFrame = "";
        }
    }

    internal static class InputState
    {
        internal static void BeginFrame()
        {
            Mouse.current.BeginFrame();
            Keyboard.current.BeginFrame();
        }

        internal static void EndFrame()
        {
            Mouse.current.EndFrame();
            Keyboard.current.EndFrame();
        }

        internal static void Reset()
        {
            Mouse.Replace();
            Keyboard.Replace();
        }
    }
}
