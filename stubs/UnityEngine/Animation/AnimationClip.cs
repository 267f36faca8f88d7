// Stand-in for UnityEngine's AnimationClip, AnimationEvent and RuntimeAnimatorController (Unity engine, not available here): placeholder clips with a length, a loop flag, events and rotation curves.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public string stringParameter = "";
        public int intParameter;
        public float floatParameter;
        public Object objectReferenceParameter;
    }

    /// <summary>A placeholder clip: name, length in seconds, isLooping, and its events. AnimationClip.Create makes one.</summary>
    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public float length { get; private set; }
        public bool isLooping { get; set; }
        public float frameRate = 60f;
        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); }
        }
        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); }

        // Curves on the local Euler angles ("localEulerAngles.x", .y, .z) of the object at relativePath ("" the animated one).
        readonly List<(string path, int axis, AnimationCurve curve)> m_Curves = new List<(string, int, AnimationCurve)>();
        public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
        {
            m_Curves.Add((relativePath, "xyz".IndexOf(propertyName[propertyName.Length - 1]), curve));
        }
        public void SampleAnimation(GameObject go, float time)
        {
            foreach (var c in m_Curves)
            {
                Transform t = c.path == "" ? go.transform : go.transform.Find(c.path);
                if (t == null) continue;
                Vector3 e = t.localEulerAngles;
                e[c.axis] = c.curve.Evaluate(isLooping && length > 0f ? time % length : time);
                t.localEulerAngles = e;
            }
        }

        /// <summary>Host-facing: a blank clip of that name and length, looping or not, with events.</summary>
        public static AnimationClip Create(string name, float length, bool loop = false, params AnimationEvent[] events)
        {
            var c = new AnimationClip { length = Mathf.Max(0f, length), isLooping = loop };
            c.name = name;
            c.events = events;
            return c;
        }

        /// <summary>Host-facing: an event calling functionName at time (seconds into the clip).</summary>
        public static AnimationEvent Event(string functionName, float time)
        {
            return new AnimationEvent { functionName = functionName, time = time };
        }
    }

    /// <summary>
    /// A placeholder controller: its clips, a default clip (played when the Animator is enabled and when a
    /// bound clip ends or its bool turns false), and bindings parameter -> clip name (see Animator for the rule).
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        readonly List<AnimationClip> m_Clips = new List<AnimationClip>();
        internal readonly Dictionary<string, string> bindings = new Dictionary<string, string>();
        public string defaultClip;

        public AnimationClip[] animationClips { get { return m_Clips.ToArray(); } }

        /// <summary>Host-facing: a controller with these clips; the first is the default.</summary>
        public static RuntimeAnimatorController Create(string name, params AnimationClip[] clips)
        {
            var r = new RuntimeAnimatorController();
            r.name = name;
            foreach (var c in clips) r.AddClip(c);
            return r;
        }

        public RuntimeAnimatorController AddClip(AnimationClip clip)
        {
            m_Clips.Add(clip);
            if (defaultClip == null) defaultClip = clip.name;
            return this;
        }

        /// <summary>Host-facing: a bool or trigger parameter that starts the named clip (Unity's transition, plainly).</summary>
        public RuntimeAnimatorController Bind(string parameter, string clipName) { bindings[parameter] = clipName; return this; }

        /// <summary>Host-facing: the named clip plays at the float parameter's value times the Animator's speed (a state's speed multiplier parameter).</summary>
        public RuntimeAnimatorController SpeedParameter(string clipName, string parameter) { speedParameters[clipName] = parameter; return this; }
        internal readonly Dictionary<string, string> speedParameters = new Dictionary<string, string>();

        /// <summary>Host-facing: the named clip plays while the int parameter holds this value (a transition on an int condition).</summary>
        public RuntimeAnimatorController Bind(string parameter, int value, string clipName) { intBindings[parameter] = new KeyValuePair<int, string>(value, clipName); return this; }
        internal readonly Dictionary<string, KeyValuePair<int, string>> intBindings = new Dictionary<string, KeyValuePair<int, string>>();

        /// <summary>Host-facing: a float parameter's starting value (the default an authored controller gives it).</summary>
        public RuntimeAnimatorController Float(string parameter, float value) { floats[parameter] = value; return this; }
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        internal AnimationClip Find(string stateName)
        {
            if (stateName == null) return null;
            foreach (var c in m_Clips) if (c != null && c.name == stateName) return c;
            int dot = stateName.IndexOf('.');
            if (dot >= 0) { var shortName = stateName.Substring(dot + 1); foreach (var c in m_Clips) if (c != null && c.name == shortName) return c; }
            return null;
        }
    }
}
