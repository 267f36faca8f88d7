// Stand-in for the Input System's actions (UnityEngine.InputSystem, package not available here): actions bound to control paths read the host-fed input each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        public struct CallbackContext
        {
            internal InputAction act;
            internal InputActionPhase ph;
            public InputAction action => act;
            public InputActionPhase phase => ph;
            public bool started => ph == InputActionPhase.Started;
            public bool performed => ph == InputActionPhase.Performed;
            public bool canceled => ph == InputActionPhase.Canceled;
            public TValue ReadValue<TValue>() where TValue : struct { return act.ReadValue<TValue>(); }
        }

        /// <summary>A 2D vector made of up/down/left/right parts, as the "2DVector" composite.</summary>
        public class CompositeSyntax
        {
            internal readonly Dictionary<string, string> parts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public CompositeSyntax With(string name, string binding) { parts[name] = binding; return this; }
        }

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public event Action<CallbackContext> started, performed, canceled;

        readonly List<string> bindings = new List<string>();
        readonly List<CompositeSyntax> composites = new List<CompositeSyntax>();
        object value;               // float or Vector2
        bool wasPressed, pressedThisFrame, releasedThisFrame;

        static readonly List<InputAction> enabledActions = new List<InputAction>();
        static bool hooked;

        /// <summary>
        /// This stub ignores the interactions, processors and expectedControlType arguments, so no
        /// interaction or processor ever shapes the value or the phases. The Input System applies
        /// the interactions and processors strings to the binding it creates.
        /// </summary>
        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null,
            string interactions = null, string processors = null, string expectedControlType = null)
        {
            this.name = name;
            this.type = type;
            if (!string.IsNullOrEmpty(binding)) bindings.Add(binding);
        }

        public InputAction AddBinding(string path) { bindings.Add(path); return this; }

        /// <summary>
        /// This stub ignores the composite name and always builds an up/down/left/right vector from
        /// the parts. The Input System picks the composite type by that name, such as "1DAxis" or
        /// "2DVector". Its AddBinding also returns a binding syntax, not the action.
        /// </summary>
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            var c = new CompositeSyntax();
            composites.Add(c);
            return c;
        }

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            phase = InputActionPhase.Waiting;
            if (!hooked) { hooked = true; Engine.BeforeUpdate += PollAll; }
            enabledActions.Add(this);
        }

        public void Disable()
        {
            if (!enabled) return;
            enabled = false;
            enabledActions.Remove(this);
            if (wasPressed || Magnitude(value) > 0f) Raise(canceled, InputActionPhase.Canceled);
            value = null; wasPressed = pressedThisFrame = releasedThisFrame = false;
            phase = InputActionPhase.Disabled;
        }

        /// <summary>
        /// In this stub, a float read from a Vector2 value gives its magnitude, and a Vector2 read
        /// from a float gives (f, 0). The Input System throws InvalidOperationException when the
        /// requested type does not match the control's value type.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            object v = value;
            if (v is TValue t) return t;
            if (typeof(TValue) == typeof(float)) return (TValue)(object)(v is Vector2 v2 ? v2.magnitude : 0f);
            if (typeof(TValue) == typeof(Vector2) && v is float f) return (TValue)(object)new Vector2(f, 0f);
            return default(TValue);
        }

        public bool WasPressedThisFrame() { return enabled && pressedThisFrame; }
        public bool WasReleasedThisFrame() { return enabled && releasedThisFrame; }
        public bool IsPressed() { return enabled && wasPressed; }
        public bool triggered => WasPressedThisFrame();

        static void PollAll()
        {
            foreach (var a in enabledActions.ToArray()) if (a.enabled) a.Poll();
        }

        void Poll()
        {
            object prev = value;
            value = Evaluate();
            float mag = Magnitude(value), prevMag = Magnitude(prev);
            bool pressed = mag >= 0.5f;
            pressedThisFrame = pressed && !wasPressed;
            releasedThisFrame = !pressed && wasPressed;
            wasPressed = pressed;

            if (type == InputActionType.Button)
            {
                if (pressedThisFrame) { Raise(started, InputActionPhase.Started); Raise(performed, InputActionPhase.Performed); }
                else if (releasedThisFrame) Raise(canceled, InputActionPhase.Canceled);
                return;
            }
            bool changed = !Equals(prev, value) && !(prev == null && mag == 0f);
            if (type == InputActionType.PassThrough) { if (changed) Raise(performed, InputActionPhase.Performed); return; }
            if (mag > 0f && prevMag == 0f) { Raise(started, InputActionPhase.Started); Raise(performed, InputActionPhase.Performed); }
            else if (mag > 0f && changed) Raise(performed, InputActionPhase.Performed);
            else if (mag == 0f && prevMag > 0f) Raise(canceled, InputActionPhase.Canceled);
        }

        void Raise(Action<CallbackContext> handler, InputActionPhase p)
        {
            phase = p == InputActionPhase.Canceled ? InputActionPhase.Waiting : p;
            handler?.Invoke(new CallbackContext { act = this, ph = p });
        }

        // The binding with the strongest actuation wins, as in the Input System's conflict resolution.
        object Evaluate()
        {
            object best = null; float bestMag = -1f;
            foreach (var b in bindings)
            {
                object v = InputControls.Read(b);
                float m = Magnitude(v);
                if (m > bestMag) { bestMag = m; best = v; }
            }
            foreach (var c in composites)
            {
                Vector2 v = new Vector2(Part(c, "right") - Part(c, "left"), Part(c, "up") - Part(c, "down"));
                if (v.magnitude > 1f) v = v.normalized;
                if (v.magnitude > bestMag) { bestMag = v.magnitude; best = v; }
            }
            return best;
        }

        static float Part(CompositeSyntax c, string part)
        {
            string path;
            return c.parts.TryGetValue(part, out path) ? Magnitude(InputControls.Read(path)) : 0f;
        }

        static float Magnitude(object v)
        {
            if (v is float f) return Math.Abs(f);
            if (v is Vector2 v2) return v2.magnitude;
            return 0f;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action)
        {
            return new InputActionReference { action = action };
        }
    }
}
