// Stand-in for the Unity engine's immediate-mode GUI, not the engine: nothing is drawn; each call adds a line
// to GUI.drawn, the record of what the last frame drew, in screen pixels from the top left.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>Host: what the last frame drew.</summary>
        public static readonly List<string> drawn = new List<string>();
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static Vector2 offset;
        static string nextName, keyboard;
        static int controls;

        public static void DrawTexture(Rect position, Texture2D image) => Add("texture " + image.name, position, true);

        public static void Label(Rect position, Texture2D image) => Add("label " + image.name, position, true);

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Color c = style.normal.textColor;
            Add($"label \"{text}\"", position, false, $" #{Byte(c.r)}{Byte(c.g)}{Byte(c.b)}");
        }

        /// <summary>Positions inside the group are offset by its corner.</summary>
        public static void BeginGroup(Rect position)
        {
            Add("group", position, true);
            groups.Push(offset);
            offset.x += position.x;
            offset.y += position.y;
        }

        public static void EndGroup()
        {
            offset = groups.Pop();
            drawn.Add("end group");
        }

        /// <summary>True on a left click inside it.</summary>
        public static bool Button(Rect position, string text)
        {
            Control();
            Add($"button \"{text}\"", position, true);
            return Clicked(position);
        }

        /// <summary>A left click inside gives it the keyboard; while it has it, typed text is added and a backspace deletes.</summary>
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            string id = Control();
            if (Clicked(position))
                keyboard = id;
            if (keyboard == id)
                foreach (char ch in Input.inputString)
                    text = ch != '\b' ? text + ch : text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
            if (text.Length > maxLength)
                text = text.Substring(0, maxLength);
            Add($"textfield \"{text}\"", position, true, keyboard == id ? " editing" : "");
            return text;
        }

        public static void SetNextControlName(string name) => nextName = name;

        public static void FocusControl(string name)
        {
            keyboard = name;
            drawn.Add("focus " + name);
        }

        internal static void BeginFrame()
        {
            drawn.Clear();
            groups.Clear();
            offset = default;
            controls = 0;
        }

        static string Control()
        {
            string id = nextName ?? "#" + controls++;
            nextName = null;
            return id;
        }

        static bool Clicked(Rect position)
        {
            Vector2 mouse;
            mouse.x = Input.mousePosition.x - offset.x;
            mouse.y = Screen.height - Input.mousePosition.y - offset.y;
            return Input.GetMouseButtonDown(0) && position.Contains(mouse);
        }

        static void Add(string what, Rect r, bool withSize, string tail = "") =>
            drawn.Add($"{what} {Px(r.x + offset.x)},{Px(r.y + offset.y)}" + (withSize ? $" {Px(r.width)}x{Px(r.height)}" : "") + tail);

        static int Px(float v) => (int)Math.Round(v, MidpointRounding.AwayFromZero);

        static string Byte(float v) => ((int)Math.Round(Mathf.Clamp(v, 0, 1) * 255)).ToString("X2");
    }
}
