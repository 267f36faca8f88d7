// Stand-in for UnityEngine's ParticleSystem and its main/emission modules (Unity engine, not available here): play state over game time, no particles.
namespace UnityEngine
{
    /// <summary>
    /// No particles exist. Play, stop and pause flags and a time are kept, and a single particle
    /// count stands in for the simulation.
    /// </summary>
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    /// <summary>
    /// Play starts it (and its child systems); it stays playing for duration + the longest start lifetime
    /// (or forever when looping) of game time, counted by its own Update, or until Stop/Clear.
    /// playOnAwake (default true) plays it when it is enabled.
    /// </summary>
    public class ParticleSystem : Component
    {
        [System.Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin, constantMax;
            public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [System.Serializable]
        public struct MinMaxGradient
        {
            public Color color, colorMin, colorMax;
            public MinMaxGradient(Color color) { this.color = colorMin = colorMax = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
            public bool loop { get { return ps.m_Loop; } set { ps.m_Loop = value; } }
            public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
            public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps.m_StartSpeed; } set { ps.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.m_StartSize; } set { ps.m_StartSize = value; } }
            public MinMaxGradient startColor { get { return ps.m_StartColor; } set { ps.m_StartColor = value; } }
            public float simulationSpeed { get { return ps.m_SimulationSpeed; } set { ps.m_SimulationSpeed = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.m_RateOverTime; } set { ps.m_RateOverTime = value; } }
        }

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        [SerializeField] MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
        [SerializeField] MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        [SerializeField] MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] float m_SimulationSpeed = 1f;
        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);
        bool m_Playing, m_Paused, m_Emitting;
        float m_Time;
        int m_Particles;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused; } }
        public bool isEmitting { get { return m_Emitting && !m_Paused; } }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public int particleCount { get { return m_Playing ? m_Particles : 0; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Targets(withChildren)) p.PlayOne(); }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Targets(withChildren))
            {
                p.m_Emitting = false; p.m_Paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.ClearOne();
                else if (p.m_Playing) p.m_Time = Mathf.Max(p.m_Time, p.m_Duration); // particles live out their lifetime
            }
        }
        public void Pause(bool withChildren = true) { foreach (var p in Targets(withChildren)) if (p.m_Playing) p.m_Paused = true; }
        public void Clear(bool withChildren = true) { foreach (var p in Targets(withChildren)) p.ClearOne(); }
        /// <summary>
        /// In Unity, Emit spawns particles without starting emission. Here it marks the system
        /// playing and sets its time to duration, so Advance clears it once the start lifetime has
        /// passed.
        /// </summary>
        public void Emit(int count) { if (!m_Playing) { m_Playing = true; m_Time = m_Duration; } m_Particles += count; }
        /// <summary>
        /// Advance returns at once for a system that is not playing, so Simulate here does not
        /// start a stopped system. Afterwards the system is not left paused, unlike Unity, where
        /// Simulate starts the system and then pauses it.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true) { foreach (var p in Targets(withChildren)) { if (restart) p.m_Time = 0f; p.Advance(t); } }
        public bool IsAlive(bool withChildren = true) { foreach (var p in Targets(withChildren)) if (p.m_Playing) return true; return false; }

        ParticleSystem[] Targets(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        void PlayOne() { if (m_Paused) { m_Paused = false; return; } if (!m_Emitting) m_Time = 0f; m_Playing = true; m_Emitting = true; }
        void ClearOne() { m_Playing = false; m_Emitting = false; m_Paused = false; m_Time = 0f; m_Particles = 0; }

        void Advance(float dt)
        {
            if (!m_Playing || m_Paused) return;
            m_Time += dt * m_SimulationSpeed;
            // The count is rate times elapsed time, capped at the start lifetime and never below
            // 1, instead of particles with their own lifetimes. For example, rate 10 at time 0.3
            // gives 3, and at time 8 with lifetime 5 it gives 50.
            if (m_Emitting && m_EmissionEnabled) m_Particles = Mathf.Max(1, (int)(m_RateOverTime.constantMax * Mathf.Min(m_Time, m_StartLifetime.constantMax)));
            if (m_Loop && m_Emitting) { if (m_Time >= m_Duration) m_Time -= m_Duration; return; }
            if (m_Time >= m_Duration) m_Emitting = false;
            if (m_Time >= m_Duration + m_StartLifetime.constantMax) ClearOne();
        }

        void OnEnable() { if (m_PlayOnAwake) PlayOne(); }
        void Update() { Advance(Time.deltaTime); }
    }
}
