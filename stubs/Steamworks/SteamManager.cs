// Stand-in for Steamworks.NET's SteamManager helper script (global namespace, not available here): starts Steam on wake; asking Initialized creates it if none exists.
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    static SteamManager instance;
    bool initialized;

    static SteamManager Instance
    {
        get { return instance != null ? instance : new GameObject("SteamManager").AddComponent<SteamManager>(); }
    }

    /// <summary>True while the Steam client runs and SteamAPI.Init succeeded (retried here if the client started after this helper woke).</summary>
    public static bool Initialized
    {
        get
        {
            var m = Instance;
            if (!m.initialized && SteamAPI.IsSteamRunning()) m.initialized = SteamAPI.Init();
            return m.initialized && SteamAPI.IsSteamRunning();
        }
    }

    void Awake()
    {
        if (instance != null) { Destroy(gameObject); return; }
        instance = this;
        DontDestroyOnLoad(gameObject);
        initialized = SteamAPI.Init();
        if (!initialized) Debug.LogWarning("[Steamworks.NET] SteamAPI.Init() failed: the Steam client is not running.");
    }

    void Update() { if (initialized) SteamAPI.RunCallbacks(); }

    void OnDestroy()
    {
        if (instance != this) return;
        instance = null;
        if (initialized) SteamAPI.Shutdown();
    }
}
