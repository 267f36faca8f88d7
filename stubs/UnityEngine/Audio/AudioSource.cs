// Stand-in for UnityEngine's AudioSource, AudioClip, AudioListener and UnityEngine.Audio's AudioMixer(+Group) (Unity engine, not available here): play state over game time, no sound.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    /// <summary>A placeholder clip: a name and a length in seconds. AudioClip.Create(name, length) makes one.</summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public int samples { get { return (int)(length * frequency); } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var c = new AudioClip { length = frequency > 0 ? (float)lengthSamples / frequency : 0f, frequency = frequency, channels = channels };
            c.name = name;
            return c;
        }

        /// <summary>Host-facing: a blank clip of that name lasting length seconds.</summary>
        public static AudioClip Create(string name, float length)
        {
            var c = new AudioClip { length = Mathf.Max(0f, length), frequency = 44100, channels = 1 };
            c.name = name;
            return c;
        }
    }

    /// <summary>
    /// isPlaying is true from Play until the clip's length of game time has passed (scaled by pitch; never ends
    /// when looping) or Stop. PlayOneShot plays alongside without changing isPlaying. playOnAwake plays on enable.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [SerializeField] float m_Volume = 1f;
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public bool ignoreListenerPause;
        public float spatialBlend;
        public float minDistance = 1f, maxDistance = 500f;
        public AudioRolloffMode rolloffMode;
        public int priority = 128;
        public AudioMixerGroup outputAudioMixerGroup;

        bool m_Playing, m_Paused;
        float m_Time;
        readonly List<float> m_OneShots = new List<float>();

        /// <summary>Host-facing: names of the clips this source started (Play and PlayOneShot), oldest first.</summary>
        public readonly List<string> playedClips = new List<string>();

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public float time { get { return m_Time; } set { m_Time = value; } }

        public void Play() { m_Time = 0f; m_Paused = false; m_Playing = clip != null; if (clip != null) playedClips.Add(clip.name); }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { if (oneShot == null) return; m_OneShots.Add(oneShot.length); playedClips.Add(oneShot.name); }
        public void Stop() { m_Playing = false; m_Paused = false; m_Time = 0f; m_OneShots.Clear(); }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() { m_Paused = false; }

        /// <summary>Records a one-shot at a point (no object is made).</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { if (clip != null) clipsPlayedAtPoint.Add(clip.name); }
        /// <summary>Host-facing: names of the clips given to PlayClipAtPoint.</summary>
        public static readonly List<string> clipsPlayedAtPoint = new List<string>();

        void OnEnable() { if (playOnAwake && clip != null && !m_Playing) Play(); }
        void OnDisable() { m_Playing = false; m_Paused = false; m_OneShots.Clear(); }

        void Update()
        {
            if (AudioListener.pause && !ignoreListenerPause) return;
            float dt = Time.deltaTime * Mathf.Abs(pitch);
            for (int i = m_OneShots.Count - 1; i >= 0; i--) { m_OneShots[i] -= dt; if (m_OneShots[i] <= 0f) m_OneShots.RemoveAt(i); }
            if (!m_Playing || m_Paused || clip == null) return;
            m_Time += dt;
            if (m_Time < clip.length) return;
            if (loop && clip.length > 0f) m_Time %= clip.length;
            else { m_Playing = false; m_Time = 0f; }
        }
    }

    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;
        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer placeholder: exposed parameters are kept (SetFloat then GetFloat returns it).</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_Params.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return m_Params.Remove(name); }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) { return new AudioMixerGroup[0]; }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
