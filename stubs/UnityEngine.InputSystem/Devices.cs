// Stand-in for the Unity engine (not the engine): Input System Mouse, Keyboard, Key, and the per-frame latching.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum MouseButton
    {
        Left,
        Right,
        Middle
    }

    // Only the keys the game reads.
    public enum Key
    {
        Escape,
        F5,
        F9
    }

    public sealed class Mouse
    {
        private Vector2 _pendingScroll;

        /// <summary>
        /// Never null in this stub, unlike the Input System, where Mouse.current is null while no
        /// mouse is connected.
        /// </summary>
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

        /// <summary>
        /// Likewise never null here, whereas the Input System gives null when no keyboard is
        /// present.
        /// </summary>
        public static Keyboard current { get; private set; } = new Keyboard();

        private Keyboard()
        {
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                _keys[key] = new KeyControl();
            }
        }

        public KeyControl this[Key key] => _keys.TryGetValue(key, out KeyControl control) ? control : throw new ArgumentOutOfRangeException(nameof(key));

        public KeyControl escapeKey => this[Key.Escape];
        public KeyControl f5Key => this[Key.F5];
        public KeyControl f9Key => this[Key.F9];

        // Host member (stand-in only).
        public void SetKey(Key key, bool pressed)
        {
            this[key].SetRaw(pressed);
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
        }

        internal static void Reset()
        {
            Mouse.Replace();
            Keyboard.Replace();
        }
    }
}
