// Stand-in for UnityEngine's Animator and AnimatorStateInfo (Unity engine, not available here): parameters kept, placeholder clips played with their events.
//
// The plain rule that stands in for an animator controller's state machine:
//  - Play(name) / CrossFade(name) starts the controller's clip of that name ("Layer.Name" also matches "Name").
//  - SetTrigger(p) or SetBool(p, true) starts the clip bound to p (RuntimeAnimatorController.Bind), else the clip named p;
//    a trigger is used up when it starts a clip. SetBool(p, false) while p's clip plays goes back to the default clip.
//  - SetInteger(p, v) starts the clip bound to p's value v (RuntimeAnimatorController.Bind(p, v, clip)); another value while it
//    plays goes back to the default clip.
//  - While the default clip plays (or nothing), a bound bool that is true, or a bound int at its value, starts its clip.
//  - GetFloat of a parameter never set gives the controller's starting value (RuntimeAnimatorController.Float), else 0.
//  - The clip advances by Time.deltaTime * speed (times the float parameter that is its multiplier, if any:
//    RuntimeAnimatorController.SpeedParameter) in Update; events whose time passes are called by name on the
//    Animator's GameObject (every MonoBehaviour with that method, taking none or the event's string/int/float/Object/AnimationEvent).
//  - The clip's curves are sampled at its time after each advance.
//  - A looping clip repeats; another one ends at its length and the default clip follows (it holds its end if it is the default).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string n) { return name != null && (n == name || n == "Base Layer." + name); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();

        [SerializeField] RuntimeAnimatorController m_Controller;
        AnimationClip m_Clip;
        string m_StartedBy;
        float m_Time;
        bool m_Started;

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; m_Clip = null; m_Started = false; } }
        public AnimationClip currentClip { get { return m_Clip; } }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) || (m_Controller != null && m_Controller.floats.TryGetValue(name, out v)) ? v : 0f; }
        public void SetInteger(string name, int value)
        {
            m_Ints[name] = value;
            KeyValuePair<int, string> b;
            if (m_Controller == null || !m_Controller.intBindings.TryGetValue(name, out b)) return;
            if (value == b.Key) { if (m_StartedBy != name) Begin(m_Controller.Find(b.Value), name); }
            else if (m_StartedBy == name) Begin(DefaultClip(), null);
        }
        public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            m_Bools[name] = value;
            if (value && !was) { var c = BoundClip(name); if (c != null) Begin(c, name); }
            else if (!value && was && m_StartedBy == name) Begin(DefaultClip(), null);
        }
        public void SetTrigger(string name) { m_Triggers.Add(name); var c = BoundClip(name); if (c != null) { m_Triggers.Remove(name); Begin(c, name); } }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var c = m_Controller != null ? m_Controller.Find(stateName) : null;
            if (c == null) return; // no placeholder clip of that name: nothing plays
            Begin(c, null);
            if (!float.IsNegativeInfinity(normalizedTime) && normalizedTime > 0f) m_Time = normalizedTime * c.length;
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) { Play(stateName, layer, normalizedTimeOffset); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureStarted();
            var s = new AnimatorStateInfo { speed = speed };
            if (m_Clip != null)
            {
                s.name = m_Clip.name; s.length = m_Clip.length; s.loop = m_Clip.isLooping;
                s.normalizedTime = m_Clip.length > 0f ? m_Time / m_Clip.length : 1f;
            }
            return s;
        }

        AnimationClip DefaultClip() { return m_Controller != null ? m_Controller.Find(m_Controller.defaultClip) : null; }
        AnimationClip BoundClip(string parameter)
        {
            if (m_Controller == null) return null;
            string clip;
            return m_Controller.Find(m_Controller.bindings.TryGetValue(parameter, out clip) ? clip : parameter);
        }

        float Multiplier() { string p; return m_Clip != null && m_Controller.speedParameters.TryGetValue(m_Clip.name, out p) ? GetFloat(p) : 1f; }
        void Begin(AnimationClip clip, string startedBy) { m_Started = true; m_Clip = clip; m_StartedBy = startedBy; m_Time = 0f; }
        void EnsureStarted() { if (!m_Started && m_Controller != null) { Begin(DefaultClip(), null); PickBound(); } }

        // While idle in the default clip, a bound bool that is true (or a pending trigger) starts its clip.
        void PickBound()
        {
            if (m_Controller == null || m_StartedBy != null) return;
            foreach (var kv in m_Controller.bindings)
            {
                if (GetBool(kv.Key)) { Begin(m_Controller.Find(kv.Value), kv.Key); return; }
                if (m_Triggers.Remove(kv.Key)) { Begin(m_Controller.Find(kv.Value), kv.Key); return; }
            }
            foreach (var kv in m_Controller.intBindings)
                if (GetInteger(kv.Key) == kv.Value.Key) { Begin(m_Controller.Find(kv.Value.Value), kv.Key); return; }
        }

        void Update() { Advance(Time.deltaTime * speed * Multiplier()); if (m_Clip != null) m_Clip.SampleAnimation(gameObject, m_Time); }

        void Advance(float dt)
        {
            EnsureStarted();
            if (m_Clip == null || dt <= 0f) return;
            float len = m_Clip.length, from = m_Time, to = m_Time + dt;
            var clip = m_Clip;
            if (len <= 0f) { if (m_Time > 0f) return; m_Time = 1f; Fire(clip, -1f, 0f, true); if (m_Clip == clip) Finish(clip); return; } // a zero-length clip plays once
            if (clip.isLooping)
            {
                float t = from % len, rest = dt;
                for (int guard = 0; rest > 0f && guard < 16 && m_Clip == clip; guard++)
                {
                    float end = t + rest;
                    if (end < len) { Fire(clip, t, end, false); break; }
                    Fire(clip, t, len, true);
                    rest = end - len; t = 0f;
                }
                if (m_Clip == clip) m_Time = to;
                return;
            }
            if (from >= len) return; // held at its end
            Fire(clip, from, Mathf.Min(to, len), to >= len);
            if (m_Clip != clip) return;
            m_Time = Mathf.Min(to, len);
            if (to >= len) Finish(clip);
        }

        void Finish(AnimationClip clip)
        {
            var def = DefaultClip();
            if (def != null && def != clip) { Begin(def, null); PickBound(); }
            else if (def == clip) { m_StartedBy = null; PickBound(); }
        }

        // Events with from <= time < to (time <= to when inclusiveEnd); a clip change by an event stops the rest.
        void Fire(AnimationClip clip, float from, float to, bool inclusiveEnd)
        {
            foreach (var e in clip.events)
            {
                if (m_Clip != clip || this == null) return;
                if (e.time >= from && (e.time < to || (inclusiveEnd && e.time <= to))) Call(e);
            }
        }

        void Call(AnimationEvent e)
        {
            if (gameObject == null) return;
            bool found = false;
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = null;
                    foreach (var cand in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (cand.Name == e.functionName && cand.GetParameters().Length <= 1) { m = cand; break; }
                    if (m == null) continue;
                    var ps = m.GetParameters();
                    object[] args = new object[0];
                    if (ps.Length == 1)
                    {
                        var pt = ps[0].ParameterType;
                        if (pt == typeof(string)) args = new object[] { e.stringParameter };
                        else if (pt == typeof(int)) args = new object[] { e.intParameter };
                        else if (pt == typeof(float)) args = new object[] { e.floatParameter };
                        else if (pt == typeof(AnimationEvent)) args = new object[] { e };
                        else if (typeof(Object).IsAssignableFrom(pt)) args = new object[] { e.objectReferenceParameter };
                        else if (pt.IsEnum) args = new object[] { Enum.ToObject(pt, e.intParameter) };
                        else continue;
                    }
                    found = true;
                    try { m.Invoke(mb, args); }
                    catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
                    break;
                }
            }
            if (!found) Debug.LogError("'" + gameObject.name + "' AnimationEvent '" + e.functionName + "' has no receiver!");
        }
    }
}
