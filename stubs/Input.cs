// Stand-in for the Unity engine, not the engine: input, time, screen, application, log, events and raycasts.
// The members marked "Host" are set by the example host, which plays the part of the engine's player.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum KeyCode { None, Tab, Return, Escape, A, D, S, W, UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0, Mouse1 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>Pixels from the bottom left; settable by the host.</summary>
        public static Vector3 mousePosition;
        /// <summary>Text typed this frame; settable by the host.</summary>
        public static string inputString = "";

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;

        /// <summary>Host: presses or releases a key for the next frame.</summary>
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown ? held.Add(key) : held.Remove(key))
                (isDown ? down : up).Add(key);
        }

        /// <summary>Host: the axis keeps this value until set again.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static KeyCode KeyWentDown()
        {
            foreach (KeyCode k in down)
                if (k < KeyCode.Mouse0)
                    return k;
            return KeyCode.None;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            inputString = "";
        }
    }

    public class Event
    {
        KeyCode keyDown;

        /// <summary>The key that went down this frame, as a key-down event.</summary>
        public static Event current => new Event { keyDown = Input.KeyWentDown() };

        public static Event KeyboardEvent(string key) => new Event { keyDown = Enum.Parse<KeyCode>(key, true) };

        public override bool Equals(object o) => o is Event e && e.keyDown == keyDown && keyDown != KeyCode.None;
        public override int GetHashCode() => (int)keyDown;
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Screen
    {
        /// <summary>Host: the screen's size in pixels.</summary>
        public static int width = 1024, height = 768;
        public static bool lockCursor;
    }

    public static class Application
    {
        /// <summary>Host: the level asked for this frame, -1 when none; set when Quit was called.</summary>
        public static int levelToLoad = -1;
        public static bool quit;

        public static void LoadLevel(int index) => levelToLoad = index;
        public static void Quit() => quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Convert.ToString(message, CultureInfo.InvariantCulture));

        /// <summary>Draws nothing: there is no renderer.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Physics
    {
        /// <summary>
        /// True where the ray meets, within distance, the bounds of a collider that is not a trigger; as in the
        /// engine, a collider whose bounds hold the origin is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            direction.Normalize();
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            foreach (Collider c in Engine.Colliders())
            {
                Bounds b = c.bounds;
                if (c.isTrigger || b.Contains(origin))
                    continue;
                float[] lo = { b.center.x - b.extents.x, b.center.y - b.extents.y, b.center.z - b.extents.z };
                float[] hi = { b.center.x + b.extents.x, b.center.y + b.extents.y, b.center.z + b.extents.z };
                float enter = 0, exit = distance;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    if (d[i] == 0)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i])
                            exit = -1;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter <= exit)
                    return true;
            }
            return false;
        }
    }
}
