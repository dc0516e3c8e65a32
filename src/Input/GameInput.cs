/*
 * Maps game actions to mouse buttons and scroll from the Input System. The button checks return
 * false and the scroll returns 0 when no mouse is connected, and a button check is true only on
 * the frame of the press.
 */
using UnityEngine.InputSystem;

namespace NORDERIA.Input
{
    public static class GameInput
    {
        public static bool ToggleInventoryPressed()
        {
            return Mouse.current != null && Mouse.current.rightButton.wasPressedThisFrame;
        }
        public static bool ToggleNotebookPressed()
        {
            return Mouse.current != null && Mouse.current.middleButton.wasPressedThisFrame;
        }
        public static float CursorScrollDelta()
        {
            if (Mouse.current == null)
                return 0f;

            return Mouse.current.scroll.ReadValue().y;
        }
    }
}
