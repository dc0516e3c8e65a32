// Stand-in for the Unity engine (not the engine): Input System controls (buttons, keys, 2D values).

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        private bool _raw;
        private bool _pressedSinceBegin;
        private bool _releasedSinceBegin;
        private bool _isPressed;
        private bool _wasPressed;
        private bool _wasReleased;

        public bool isPressed => _isPressed;
        public bool wasPressedThisFrame => _wasPressed;
        public bool wasReleasedThisFrame => _wasReleased;

        internal void SetRaw(bool pressed)
        {
            if (pressed == _raw)
            {
                return;
            }
            _raw = pressed;
            if (pressed)
            {
                _pressedSinceBegin = true;
            }
            else
            {
                _releasedSinceBegin = true;
            }
        }

        // Latches the state for the frame: a press and a release between two frames both count.
        internal void Latch()
        {
            _isPressed = _raw;
            _wasPressed = _pressedSinceBegin;
            _wasReleased = _releasedSinceBegin;
            _pressedSinceBegin = false;
            _releasedSinceBegin = false;
        }
    }

    public class KeyControl : ButtonControl
    {
        internal KeyControl()
        {
        }
    }

    public class Vector2Control
    {
        private Vector2 _value;

        public Vector2 ReadValue()
        {
            return _value;
        }

        internal void Set(Vector2 value)
        {
            _value = value;
        }
    }
}
