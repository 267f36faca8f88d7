// Stand-in for the Input System's devices and control paths (UnityEngine.InputSystem, package not available here): keyboard and mouse read the host-fed legacy Input; a gamepad exists only when the host connects one.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class Gamepad
    {
        /// <summary>Null unless the host connected a gamepad.</summary>
        public static Gamepad current { get; private set; }

        readonly Dictionary<string, Vector2> sticks = new Dictionary<string, Vector2>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> buttons = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Host-facing: plugs in a gamepad and makes it current.</summary>
        public static Gamepad Connect() { current = new Gamepad(); return current; }

        /// <summary>Host-facing: unplugs the current gamepad.</summary>
        public static void Disconnect() { current = null; }

        /// <summary>Host-facing: sets a stick ("leftStick", "rightStick", "dpad").</summary>
        public void SetStick(string control, Vector2 value) { sticks[control] = value; }

        /// <summary>Host-facing: presses or releases a button ("buttonSouth", "start", "rightTrigger"...).</summary>
        public void SetButton(string control, bool pressed) { if (pressed) buttons.Add(control); else buttons.Remove(control); }

        internal object Read(string control)
        {
            Vector2 v;
            if (sticks.TryGetValue(control, out v)) return v;
            if (control.Equals("leftStick", StringComparison.OrdinalIgnoreCase) || control.Equals("rightStick", StringComparison.OrdinalIgnoreCase)
                || control.Equals("dpad", StringComparison.OrdinalIgnoreCase)) return Vector2.zero;
            return buttons.Contains(control) ? 1f : 0f;
        }
    }

    internal static class InputControls
    {
        /// <summary>Reads a control path such as "&lt;Keyboard&gt;/space", "&lt;Mouse&gt;/leftButton" or "&lt;Gamepad&gt;/leftStick".</summary>
        public static object Read(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            int slash = path.IndexOf('/');
            if (slash < 0) return null;
            string device = path.Substring(0, slash).Trim('<', '>');
            string control = path.Substring(slash + 1);
            switch (device.ToLowerInvariant())
            {
                case "keyboard":
                    KeyCode key;
                    return TryKey(control, out key) && Input.GetKey(key) ? 1f : 0f;
                case "mouse":
                case "pointer":
                    switch (control)
                    {
                        case "leftButton": case "press": return Input.GetMouseButton(0) ? 1f : 0f;
                        case "rightButton": return Input.GetMouseButton(1) ? 1f : 0f;
                        case "middleButton": return Input.GetMouseButton(2) ? 1f : 0f;
                        case "position": { Vector3 p = Input.mousePosition; return new Vector2(p.x, p.y); }
                        case "scroll": return Input.mouseScrollDelta;
                    }
                    return null;
                case "gamepad":
                    return Gamepad.current != null ? Gamepad.current.Read(control) : null;
            }
            return null;
        }

        static bool TryKey(string control, out KeyCode key)
        {
            if (control.Length == 1 && char.IsDigit(control[0])) { key = KeyCode.Alpha0 + (control[0] - '0'); return true; }
            switch (control)
            {
                case "enter": key = KeyCode.Return; return true;
                case "numpadEnter": key = KeyCode.KeypadEnter; return true;
                case "leftCtrl": key = KeyCode.LeftControl; return true;
                case "rightCtrl": key = KeyCode.RightControl; return true;
                case "leftMeta": key = KeyCode.LeftCommand; return true;
            }
            return Enum.TryParse(control, true, out key);
        }
    }
}
