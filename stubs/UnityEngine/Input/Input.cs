// Stand-in for UnityEngine's legacy Input (Unity engine, not available here): keys, mouse, axes and buttons fed by the host; edges last one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition, rawPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axisOverride = new Dictionary<string, float>();
        static readonly Dictionary<string, float> smoothed = new Dictionary<string, float>();
        static Vector3 mousePos, mouseDelta;
        static float scroll;
        static string typed = "";
        static readonly List<Touch> touchList = new List<Touch>();

        static Input()
        {
            Engine.BeforeUpdate += Smooth;
            Engine.BeforeUpdate += SendMouseEvents;
            Engine.EndOfFrame += ClearEdges;
        }

        // ---- host-facing setters ----
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
            {
                if (held.Add(key))
                {
                    down.Add(key);
                    char c = CharOf(key);
                    if (c != '\0') typed += c;
                }
            }
            else if (held.Remove(key)) up.Add(key);
        }
        public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }
        public static void SetMousePosition(Vector3 position) { mouseDelta += position - mousePos; mousePos = position; }
        public static void SetScroll(float delta) { scroll += delta; }
        // A named axis value that overrides the keys (a stick, say); 0 gives the axis back to the keys.
        public static void SetAxis(string axisName, float value) { if (value == 0f) axisOverride.Remove(axisName); else axisOverride[axisName] = value; }
        public static void SetTouches(Touch[] t) { touchList.Clear(); if (t != null) touchList.AddRange(t); }
        public static void ReleaseAll() { foreach (KeyCode k in new List<KeyCode>(held)) SetKey(k, false); axisOverride.Clear(); }

        /// <summary>
        /// Only letters (upper case when a Shift key is held, with Caps Lock ignored), digits,
        /// Space, Backspace, Return and KeypadEnter add to inputString in this stub. Unity's
        /// inputString also carries punctuation and any other typed character.
        /// </summary>
        static char CharOf(KeyCode k)
        {
            bool shift = held.Contains(KeyCode.LeftShift) || held.Contains(KeyCode.RightShift);
            if (k >= KeyCode.A && k <= KeyCode.Z) return (char)((shift ? 'A' : 'a') + (k - KeyCode.A));
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return (char)('0' + (k - KeyCode.Alpha0));
            if (k == KeyCode.Space) return ' ';
            if (k == KeyCode.Backspace) return '\b';
            if (k == KeyCode.Return || k == KeyCode.KeypadEnter) return '\n';
            return '\0';
        }

        static void ClearEdges()
        {
            down.Clear(); up.Clear(); scroll = 0f; mouseDelta = Vector3.zero; typed = "";
        }

        // GetAxis eases towards the raw value (sensitivity and gravity 3 per second, snapping through zero).
        static void Smooth()
        {
            float dt = Time.unscaledDeltaTime;
            foreach (string n in new[] { "Horizontal", "Vertical" })
            {
                float target = GetAxisRaw(n), cur;
                smoothed.TryGetValue(n, out cur);
                if (target != 0f && Math.Sign(target) != Math.Sign(cur)) cur = 0f;
                smoothed[n] = Mathf.MoveTowards(cur, target, 3f * dt);
            }
        }

        // Unity's mouse messages: the collider under the mouse (a ray from the main camera) gets OnMouseEnter when the
        // mouse reaches it and OnMouseExit when it leaves.
        static GameObject mouseOver;
        /// <summary>
        /// Only OnMouseEnter and OnMouseExit are sent here. Unity also sends OnMouseOver,
        /// OnMouseDown, OnMouseDrag, OnMouseUp and OnMouseUpAsButton.
        /// </summary>
        static void SendMouseEvents()
        {
            RaycastHit hit;
            var cam = Camera.main;
            var now = cam != null && Physics.Raycast(cam.ScreenPointToRay(mousePos), out hit) ? hit.collider.gameObject : null;
            if (now == mouseOver) return;
            if (mouseOver != null) mouseOver.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
            mouseOver = now;
            if (now != null) now.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
        }

        // ---- Unity API ----
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return held.Contains(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return down.Contains(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return up.Contains(KeyFromName(name)); }

        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        public static Vector3 mousePosition { get { return mousePos; } }
        public static Vector3 mousePositionDelta { get { return mouseDelta; } }
        /// <summary>
        /// The x part is always 0 in this stub, because only vertical scroll is fed in. Unity also
        /// reports horizontal scrolling there.
        /// </summary>
        public static Vector2 mouseScrollDelta { get { return new Vector2(0f, scroll); } }
        /// <summary>
        /// Always true in this stub, whereas Unity reports whether a mouse device is actually
        /// present.
        /// </summary>
        public static bool mousePresent { get { return true; } }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static string inputString { get { return typed; } }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        /// <summary>
        /// Always false in this stub, whereas Unity reports whether the device supports touch.
        /// </summary>
        public static bool touchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; }
        /// <summary>
        /// Always zero in this stub, whereas Unity reports the device's accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }
        /// <summary>
        /// Held keys are dropped outright, so they read as released until the host calls SetKey
        /// again, which also gives a fresh down edge. SetAxis overrides, the mouse and touches are
        /// left as they are. Unity instead returns every axis and button to 0 for a single frame.
        /// </summary>
        public static void ResetInputAxes() { smoothed.Clear(); held.Clear(); down.Clear(); up.Clear(); }

        public static float GetAxisRaw(string axisName)
        {
            float v;
            if (axisOverride.TryGetValue(axisName, out v)) return v;
            switch (axisName)
            {
                case "Horizontal": return Pad(Dir(KeyCode.D, KeyCode.RightArrow) - Dir(KeyCode.A, KeyCode.LeftArrow), Stick().x);
                case "Vertical": return Pad(Dir(KeyCode.W, KeyCode.UpArrow) - Dir(KeyCode.S, KeyCode.DownArrow), Stick().y);
                case "Mouse X": return mouseDelta.x * 0.1f;
                case "Mouse Y": return mouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return scroll * 0.1f;
                case "Fire1": case "Fire2": case "Fire3": case "Jump": case "Submit": case "Cancel": return GetButton(axisName) ? 1f : 0f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
        public static float GetAxis(string axisName)
        {
            float v;
            if (axisOverride.TryGetValue(axisName, out v)) return v;
            if (axisName == "Horizontal" || axisName == "Vertical") { smoothed.TryGetValue(axisName, out v); return v; }
            return GetAxisRaw(axisName);
        }
        static float Dir(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1f : 0f; }
        // Unity's default Input Manager also maps "Horizontal"/"Vertical" to a joystick's X/Y axes: the stronger entry wins.
        static float Pad(float keys, float stick) { return Math.Abs(stick) > Math.Abs(keys) ? stick : keys; }
        static Vector2 Stick() { var g = InputSystem.Gamepad.current; return g != null ? (Vector2)g.Read("leftStick") : Vector2.zero; }

        static KeyCode[] ButtonKeys(string name)
        {
            switch (name)
            {
                case "Fire1": return new[] { KeyCode.Mouse0, KeyCode.LeftControl, KeyCode.JoystickButton0 };
                case "Fire2": return new[] { KeyCode.Mouse1, KeyCode.LeftAlt, KeyCode.JoystickButton1 };
                case "Fire3": return new[] { KeyCode.Mouse2, KeyCode.LeftShift, KeyCode.JoystickButton2 };
                case "Jump": return new[] { KeyCode.Space, KeyCode.JoystickButton3 };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 };
                case "Cancel": return new[] { KeyCode.Escape, KeyCode.JoystickButton1 };
                case "Horizontal": return new[] { KeyCode.A, KeyCode.D, KeyCode.LeftArrow, KeyCode.RightArrow };
                case "Vertical": return new[] { KeyCode.W, KeyCode.S, KeyCode.UpArrow, KeyCode.DownArrow };
            }
            throw new ArgumentException("Input Button " + name + " is not setup.");
        }
        static bool AnyIn(HashSet<KeyCode> set, string name) { foreach (KeyCode k in ButtonKeys(name)) if (set.Contains(k)) return true; return false; }
        public static bool GetButton(string buttonName) { float v; if (axisOverride.TryGetValue(buttonName, out v)) return true; return AnyIn(held, buttonName); }
        public static bool GetButtonDown(string buttonName) { return AnyIn(down, buttonName); }
        public static bool GetButtonUp(string buttonName) { return AnyIn(up, buttonName); }

        // Unity's key names ("a", "space", "left shift", "up", "1", "[1]", "f1", "mouse 0", ...).
        public static KeyCode KeyFromName(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Input Key named: " + name + " is unknown");
            string n = name.ToLowerInvariant();
            if (n.Length == 1)
            {
                char c = n[0];
                if (c >= 'a' && c <= 'z') return KeyCode.A + (c - 'a');
                if (c >= '0' && c <= '9') return KeyCode.Alpha0 + (c - '0');
            }
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            if (n.StartsWith("mouse ")) return KeyCode.Mouse0 + int.Parse(n.Substring(6));
            switch (n)
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.KeypadEnter;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                case "delete": return KeyCode.Delete;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
            }
            if (n.Length >= 2 && n[0] == 'f') { int f; if (int.TryParse(n.Substring(1), out f) && f >= 1 && f <= 15) return KeyCode.F1 + (f - 1); }
            KeyCode k;
            if (Enum.TryParse(name.Replace(" ", ""), true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
