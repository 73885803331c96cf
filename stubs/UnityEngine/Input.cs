// Stand-in for the Unity engine: Input (mouse, touch and keys), fed by the start and tests.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32, R = 114, UpArrow = 273
    }

    public static class Input
    {
        static bool wantDown, held, downEdge, upEdge;
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;
        // Desktop player: the mouse does not report touches.
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");

        public static bool GetMouseButtonDown(int button) => button == 0 && downEdge;
        public static bool GetMouseButtonUp(int button) => button == 0 && upEdge;
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        // Driver hooks: the button state takes effect (with its down/up edge) at the next frame.
        public static void SetMouse(Vector3 screenPos, bool down)
        {
            mousePosition = screenPos;
            wantDown = down;
        }

        // The key counts as pressed down during the next frame only.
        public static void PressKey(KeyCode key) => pending.Add(key);

        internal static void BeginFrame()
        {
            downEdge = wantDown && !held;
            upEdge = !wantDown && held;
            held = wantDown;
            pressed.Clear();
            pressed.UnionWith(pending);
            pending.Clear();
        }

        internal static void EndFrame()
        {
            downEdge = upEdge = false;
            pressed.Clear();
        }

        internal static void Reset()
        {
            wantDown = held = downEdge = upEdge = false;
            pending.Clear();
            pressed.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
