// A plain stand-in for the Unity engine's input: a key or the left mouse button is down for the
// one frame in which the example presses it, and the pointer is where the example puts it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space,
        A,
        D,
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool mouseDown;

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class Mouse
    {
        public static Mouse current = new Mouse();
        public Pointer position = new Pointer();
    }

    // The pointer in screen pixels, origin at the bottom left.
    public class Pointer
    {
        public Vector3 value;

        public Vector3 ReadValue()
        {
            return value;
        }
    }
}
