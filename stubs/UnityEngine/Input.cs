// Stand-in of the Unity engine, not the engine: keyboard and mouse, the screen and the application.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { W, A, S, D, Space, LeftShift, G, E, R, Escape, Mouse0 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        /// <summary>Settable by the host, as the mouse would move it.</summary>
        public static Vector3 mousePosition;

        /// <summary>Stand-in only: the host presses or releases a key; a press is down for the next frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed) held.Remove(key);
            else if (held.Add(key)) down.Add(key);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && GetKeyDown(KeyCode.Mouse0);

        public static float GetAxisRaw(string axisName) =>
            axisName == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : Axis(KeyCode.W, KeyCode.S);

        static float Axis(KeyCode positive, KeyCode negative) => (GetKey(positive) ? 1f : 0f) - (GetKey(negative) ? 1f : 0f);

        internal static void ClearDown() => down.Clear();
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        public static bool isPlaying = true;
        public static void Quit() => isPlaying = false;
    }
}
