/*
 * Persistent singleton that owns the game's music, ambient loop and effect audio. Awake keeps the
 * first instance alive across scene loads and builds a lookup from SoundKey to clip arrays out of
 * the inspector's sound groups, and every play method reads that lookup. Volume sliders handed in
 * through SetUIReferences drive mixer parameters and PlayerPrefs, and LoadSettings restores both
 * when the sliders are hooked up. Update runs the timer for random ambient effects started by
 * StartAmbientRandomSFX, while countdown ticks are scheduled with Invoke.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using TMPro;

public class AudioManager : MonoBehaviour
{
    public TMP_FontAsset englishFont;
    public TMP_FontAsset arabicFont;
    public TMP_FontAsset scFont;
    public TMP_FontAsset tcFont;
    public TMP_FontAsset japaneseFont;
    public TMP_FontAsset koreanFont;
    public TMP_FontAsset thaiFont;


    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static AudioManager Instance;

    [Header("Audio Mixer")]
    public AudioMixer audioMixer;

    [Header("Audio Sources")]
    public AudioSource musicSource;
    public AudioSource sfxSource;
    public AudioSource ambientSource;

    [Header("Sound Groups")]
    public SoundGroup[] soundGroups;
    /// <summary>
    /// Filled in Awake; if two groups share a key, the later group's clips win.
    /// </summary>
    private Dictionary<SoundKey, AudioClip[]> soundDict = new Dictionary<SoundKey, AudioClip[]>();
    /// <summary>
    /// Remembers the last random pick per key, so PlaySFX with index -1 never plays the same clip
    /// twice in a row.
    /// </summary>
    private Dictionary<SoundKey, int> lastPlayedIndices = new Dictionary<SoundKey, int>();

    [System.Serializable]
    public class SoundGroup
    {
        public string name;
        public SoundKey key;
        public AudioClip[] clips;
    }

    // Ambient / Random SFX
    private float ambientMinInterval = 10f;
    private float ambientMaxInterval = 20f;
    private float nextAmbientTime;
    private SoundKey ambientSFXKey;
    private bool ambientEnabled;

    // === SETTINGS UI REFERENCES ===
    private Slider masterSlider;
    private Slider musicSlider;
    private Slider sfxSlider;
    /// <summary>
    /// -80 dB is the level written for muted channels; it is also what the smallest clamped value,
    /// 0.0001, maps to in SetVolume.
    /// </summary>
    private const float muteVolume = -80f;

    /// <summary>
    /// Must be called before any mute toggle, because the toggles read these slider values. It
    /// subscribes the volume setters and then loads the stored settings.
    /// </summary>
    public void SetUIReferences(Slider master, Slider music, Slider sfx)
    {
        masterSlider = master;
        musicSlider = music;
        sfxSlider = sfx;

        masterSlider.onValueChanged.AddListener(SetMasterVolume);
        musicSlider.onValueChanged.AddListener(SetMusicVolume);
        sfxSlider.onValueChanged.AddListener(SetSFXVolume);

        LoadSettings();
    }

    /// <summary>
    /// Start runs after Awake, so soundDict is already filled for these lookups.
    /// </summary>
    void Start()
    {
        // Start with MainMenu music
        PlayMusic(SoundKey.MainMenu_Music);
        PlayAmbientLoop(SoundKey.mbn_sound);
    }

    // === VOLUME CONTROLS ===
    private void SetVolume(string parameter, float value)
    {
        // Converts a 0..1 slider value to decibels: 1 gives 0 dB, 0.5 gives about -6 dB, and 0 is
        // clamped to 0.0001, which gives -80 dB, so Log10 never sees zero.
        float volume = Mathf.Log10(Mathf.Clamp(value, 0.0001f, 1f)) * 20f;
        audioMixer.SetFloat(parameter, volume);
    }

    public void SetMasterVolume(float value)
    {
        SetVolume("MasterVolume", value);
        // The raw slider value is stored, not decibels, to match what LoadSettings reads back.
        PlayerPrefs.SetFloat("MasterVolume", value);
    }

    public void SetMusicVolume(float value)
    {
        SetVolume("MusicVolume", value);
        PlayerPrefs.SetFloat("MusicVolume", value);
    }

    public void SetSFXVolume(float value)
    {
        SetVolume("SFXVolume", value);
        PlayerPrefs.SetFloat("SFXVolume", value);
    }

    // === MUTE TOGGLES ===
    public void ToggleMasterMute(bool isMuted)
    {
        // Unmuting restores the level from the current slider value.
        audioMixer.SetFloat("MasterVolume", isMuted ? muteVolume : Mathf.Log10(masterSlider.value) * 20f);
        PlayerPrefs.SetInt("MasterMuted", isMuted ? 1 : 0);
    }

    public void ToggleMusicMute(bool isMuted)
    {
        audioMixer.SetFloat("MusicVolume", isMuted ? muteVolume : Mathf.Log10(musicSlider.value) * 20f);
        PlayerPrefs.SetInt("MusicMuted", isMuted ? 1 : 0);
    }

    public void ToggleSFXMute(bool isMuted)
    {
        audioMixer.SetFloat("SFXVolume", isMuted ? muteVolume : Mathf.Log10(sfxSlider.value) * 20f);
        PlayerPrefs.SetInt("SFXMuted", isMuted ? 1 : 0);
    }

    // === LOAD SETTINGS ===
    private void LoadSettings()
    {
        float master = PlayerPrefs.GetFloat("MasterVolume", 1f);
        float music = PlayerPrefs.GetFloat("MusicVolume", 1f);
        float sfx = PlayerPrefs.GetFloat("SFXVolume", 1f);

        // Mute flags are stored as 1 or 0. A missing key counts as unmuted, and a missing volume
        // counts as 1.
        bool masterMuted = PlayerPrefs.GetInt("MasterMuted", 0) == 1;
        bool musicMuted = PlayerPrefs.GetInt("MusicMuted", 0) == 1;
        bool sfxMuted = PlayerPrefs.GetInt("SFXMuted", 0) == 1;

        // Assigning a slider value that differs from the current one fires onValueChanged, so the
        // setters run and write the same values back to PlayerPrefs.
        masterSlider.value = master;
        musicSlider.value = music;
        sfxSlider.value = sfx;

        // The toggles apply the stored mute flags first; the block below then writes the mixer
        // again after treating a zero volume as muted.
        ToggleMasterMute(masterMuted);
        ToggleMusicMute(musicMuted);
        ToggleSFXMute(sfxMuted);

        // Check if slider volume is 0, and mute if so
        if (master == 0)
            masterMuted = true;
        if (music == 0)
            musicMuted = true;
        if (sfx == 0)
            sfxMuted = true;

        // Final mixer write: a stored volume of exactly 0 is forced to -80 dB even when its mute
        // flag is off, and the flag in PlayerPrefs stays unchanged.
        audioMixer.SetFloat("MasterVolume", masterMuted ? muteVolume : Mathf.Log10(masterSlider.value) * 20f);
        audioMixer.SetFloat("MusicVolume", musicMuted ? muteVolume : Mathf.Log10(musicSlider.value) * 20f);
        audioMixer.SetFloat("SFXVolume", sfxMuted ? muteVolume : Mathf.Log10(sfxSlider.value) * 20f);
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
           
            // Only the surviving instance builds the lookup; a duplicate is destroyed without
            // filling its dictionary.
            foreach (var group in soundGroups)
            {
                soundDict[group.key] = group.clips;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // Time.time is scaled time, so the ambient timer does not advance while timeScale is 0.
        if (ambientEnabled && Time.time >= nextAmbientTime)
        {
            PlaySFX(ambientSFXKey);
            ScheduleNextAmbient();
        }
    }

    // one time sfx play
    public void PlaySFX(SoundKey key, int index = 0, Vector3? position = null)
    {
        // Index rules: -1 picks a random clip that differs from the last random pick for this key,
        // and an index in range picks that clip. An index past the end logs an error and plays a
        // random clip instead.
        if (soundDict.TryGetValue(key, out var clips) && clips.Length > 0)
        {
            AudioClip chosenClip;

            if (index == -1)
            {
                if (clips.Length > 1)
                {
                    int randIndex;
                    int lastIndex = -1;
                    if (lastPlayedIndices.ContainsKey(key))
                        lastIndex = lastPlayedIndices[key];

                    // With two or more clips the loop always ends, because some index differs from
                    // lastIndex; for example, with 3 clips and a last pick of 1, only 0 or 2 are
                    // accepted.
                    do
                    {
                        randIndex = Random.Range(0, clips.Length);
                    } while (randIndex == lastIndex);

                    lastPlayedIndices[key] = randIndex;
                    chosenClip = clips[randIndex];
                }
                else
                {
                    chosenClip = clips[0];
                }
            }
            else if (index < clips.Length)
            {
                chosenClip = clips[index];
            }
            else
            {
                chosenClip = clips[Random.Range(0, clips.Length)];
                Debug.LogError("error: the index is more than the array length! play random sound");
            }

            // Given a position, the clip plays from a temporary 3D source at that point; without
            // one it plays flat through the shared sfxSource.
            if (position != null)
            {
                // Create temporary 3D audio source
                GameObject sfxObject = new GameObject($"3D_SFX_{key}");
                sfxObject.transform.position = position.Value;

                AudioSource audioSource = sfxObject.AddComponent<AudioSource>();
                // Routed to sfxSource's mixer group, so the SFX slider also controls positioned
                // sounds.
                audioSource.outputAudioMixerGroup = sfxSource.outputAudioMixerGroup;
                audioSource.clip = chosenClip;
                audioSource.spatialBlend = 1f;  // 3D sound
                audioSource.minDistance = 1f;
                // Linear rolloff: full volume within 1 unit, fading to silence at 23 units.
                audioSource.maxDistance = 23f;
                audioSource.rolloffMode = AudioRolloffMode.Linear;
                audioSource.Play();

                // The object is removed after one clip length, which is when a single play at the
                // default pitch ends.
                Destroy(sfxObject, chosenClip.length);
            }
            else
            {
                // Local 2D SFX
                sfxSource.PlayOneShot(chosenClip);
            }
        }
        else
        {
            Debug.LogError("can't get the clips from dic");
        }
    }

    // music play
    public void PlayMusic(SoundKey key, int index = 0)
    {
        // An unknown key or out-of-range index is ignored with no log, and the current music keeps
        // playing.
        if (soundDict.TryGetValue(key, out var clips) && index < clips.Length)
        {
            musicSource.clip = clips[index];
            musicSource.loop = true;
            musicSource.Play();

           Debug.Log($"[music] player music: {key}");
        }
    }

    public void StopMusic()
    {
        musicSource.Stop();
       Debug.Log("[music] stop music");
    }

    public void PauseMusic()
    {
        musicSource.Pause();
        Debug.Log("[music] pause music");
    }

    public void ResumeMusic()
    {
        musicSource.UnPause();
        Debug.Log("[music] unpause music");
    }

    // ambient loop

    public void PlayAmbientLoop(SoundKey key)
    {
        // Always uses the first clip of the group.
        if (soundDict.TryGetValue(key, out var clips) && clips.Length > 0)
        {
            ambientSource.clip = clips[0];
            ambientSource.loop = true;
            ambientSource.Play();

            Debug.Log($"[ambientSource] player ambientSource: {key}");
        }
    }

    public void StopAmbientLoop()
    {
        ambientSource.Stop();
    }

    //phases

    public void StartCountdownTicks()
    {
        // Cancelling first stops a second call from stacking two tick repeaters. Ticks start at
        // once and repeat every second until StopCountdownTicks runs five seconds later.
        CancelInvoke(nameof(PlayCountdownTick));
        InvokeRepeating(nameof(PlayCountdownTick), 0f, 1f);

        Invoke(nameof(StopCountdownTicks), 5f);
    }

    private void PlayCountdownTick()
    {
        PlaySFX(SoundKey.Phase_Tick);
    }

    private void StopCountdownTicks()
    {
        CancelInvoke(nameof(PlayCountdownTick));
    }

    //random ambients
    public void StartAmbientRandomSFX(SoundKey key, float minTime, float maxTime)
    {
        // The timer starts from now, so the first random effect plays between minTime and maxTime
        // seconds after this call.
        ambientSFXKey = key;
        ambientMinInterval = minTime;
        ambientMaxInterval = maxTime;
        ambientEnabled = true;
        ScheduleNextAmbient();
    }

    public void StopAmbientRandomSFX()
    {
        // Only disables the timer; an effect that is already playing is not stopped.
        ambientEnabled = false;
    }

    private void ScheduleNextAmbient()
    {
        // Random.Range with floats includes both ends, so 10 and 20 give a delay anywhere from 10
        // to 20 seconds.
        nextAmbientTime = Time.time + Random.Range(ambientMinInterval, ambientMaxInterval);
    }

    //attached loop sound (cold in dragon mouth)
    public AudioSource PlaySFXAttachedLoop(SoundKey key, Transform targetTransform, int index = -1)
    {
        // Returns null for an unknown key, an empty group or an index past the end, so callers
        // must check the result.
        if (!soundDict.TryGetValue(key, out var clips) || clips.Length == 0)
            return null;

        AudioClip chosenClip;
        if (index == -1)
        {
            // Unlike PlaySFX, index -1 here is a plain random pick with no repeat avoidance.
            chosenClip = clips[Random.Range(0, clips.Length)];
        }
        else if (index < clips.Length)
        {
            chosenClip = clips[index];
        }
        else
        {
            Debug.LogWarning($"Index out of range for {key}");
            return null;
        }


        GameObject loopObj = new GameObject($"AttachedLoopSFX_{key}");
        // Parented to the target, so the sound follows it and is destroyed with it. The caller
        // owns the returned source and must stop or destroy it to end the loop.
        loopObj.transform.SetParent(targetTransform);
        loopObj.transform.localPosition = Vector3.zero;


        AudioSource audioSource = loopObj.AddComponent<AudioSource>();
        audioSource.clip = chosenClip;
        audioSource.outputAudioMixerGroup = sfxSource.outputAudioMixerGroup;
        audioSource.spatialBlend = 1f;
        audioSource.minDistance = 1f;
        audioSource.maxDistance = 23f;
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        audioSource.loop = true;
        audioSource.Play();

        return audioSource;  
    }
}
