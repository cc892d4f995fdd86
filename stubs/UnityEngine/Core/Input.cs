// Stand-in for UnityEngine.Input (working: the host gives the touches, keys and mouse of the next frame; the first
// touch also drives the mouse, as on a device).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum TouchType
    {
        Direct,
        Indirect,
        Stylus
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        R = 114,
        V = 118,
        W = 119,
        X = 120,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 rawPosition;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
        public TouchType type;
    }

    /// <summary>
    /// Host-facing additions (call them before EngineLoop.Frame; what they give lasts that one frame, except
    /// the mouse's position and held state): SetTouches(touches), PressKey(key) (down and held that frame, up
    /// the next), SetMouse(position, down) (the left button; "Fire1" reads it), SetAcceleration(value).
    /// </summary>
    public static class Input
    {
        static Touch[] frameTouches = new Touch[0];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static Vector3 mouse;
        static Vector3 mouseDelta;
        static bool mouseHeld;
        static bool mouseDown;
        static bool mouseUp;

        public static int touchCount
        {
            get { return frameTouches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])frameTouches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return frameTouches[index];
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        // A phone held upright and still.
        public static Vector3 acceleration { get; private set; } = new Vector3(0f, -1f, 0f);

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetButton(string buttonName)
        {
            return buttonName == "Fire1" && mouseHeld;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonName == "Fire1" && mouseDown;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return buttonName == "Fire1" && mouseUp;
        }

        // "Mouse X" and "Mouse Y": the mouse's movement this frame, times Unity's default sensitivity 0.1.
        public static float GetAxisRaw(string axisName)
        {
            return axisName == "Mouse X" ? mouseDelta.x * 0.1f : axisName == "Mouse Y" ? mouseDelta.y * 0.1f : 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        // The first touch also moves and presses the mouse, as Unity simulates the mouse with touches on a device.
        public static void SetTouches(params Touch[] touches)
        {
            frameTouches = touches ?? new Touch[0];
            if (frameTouches.Length > 0)
            {
                SetMouse(frameTouches[0].position, frameTouches[0].phase != TouchPhase.Ended && frameTouches[0].phase != TouchPhase.Canceled);
            }
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetMouse(Vector3 position, bool down)
        {
            mouseDelta += position - mouse;
            mouse = position;
            mouseDown |= down && !mouseHeld;
            mouseUp |= !down && mouseHeld;
            mouseHeld = down;
        }

        public static void SetAcceleration(Vector3 value)
        {
            acceleration = value;
        }

        internal static void EndFrame()
        {
            frameTouches = new Touch[0];
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
            mouseDelta = Vector3.zero;
            mouseDown = false;
            mouseUp = false;
        }

        internal static void Reset()
        {
            EndFrame();
            keysUp.Clear();
            mouse = Vector3.zero;
            mouseHeld = false;
            acceleration = new Vector3(0f, -1f, 0f);
        }
    }
}
