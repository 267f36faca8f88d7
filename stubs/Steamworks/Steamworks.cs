// Stand-in for Steamworks.NET (Steamworks, package not available here): the Steam client is not running unless a test or the host says so; achievements kept in memory while it runs.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        static bool clientRunning;
        internal static bool initialized;

        /// <summary>Host/test switch: whether a Steam client is running on this machine (false by default).</summary>
        public static void SetClientRunning(bool running)
        {
            clientRunning = running;
            if (!running) initialized = false;
        }

        public static bool IsSteamRunning() { return clientRunning; }

        /// <summary>Succeeds only while the client runs.</summary>
        public static bool Init()
        {
            initialized = clientRunning;
            return initialized;
        }

        public static void Shutdown() { initialized = false; }
        public static void RunCallbacks() { }
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return false; }
    }

    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public static explicit operator AppId_t(uint value) { return new AppId_t(value); }
        public override string ToString() { return m_AppId.ToString(); }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public override string ToString() { return m_SteamID.ToString(); }
    }

    public enum EOverlayToStoreFlag { k_EOverlayToStoreFlag_None = 0, k_EOverlayToStoreFlag_AddToCart = 1, k_EOverlayToStoreFlag_AddToCartAndShow = 2 }

    public static class SteamFriends
    {
        /// <summary>The local user's name; empty when Steam isn't initialized.</summary>
        public static string GetPersonaName() { return SteamAPI.initialized ? "LocalPlayer" : ""; }

        /// <summary>Records the last store page asked for (there is no overlay here).</summary>
        public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag)
        {
            if (SteamAPI.initialized) LastStoreOverlay = nAppID;
        }

        public static AppId_t? LastStoreOverlay { get; private set; }
    }

    public static class SteamUser
    {
        /// <summary>A fixed local id while initialized, 0 otherwise.</summary>
        public static CSteamID GetSteamID() { return new CSteamID(SteamAPI.initialized ? 76561197960265728UL : 0UL); }
    }

    public static class SteamUserStats
    {
        static readonly HashSet<string> unlocked = new HashSet<string>();
        static int storeCount;

        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.initialized || string.IsNullOrEmpty(pchName)) return false;
            unlocked.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = SteamAPI.initialized && pchName != null && unlocked.Contains(pchName);
            return SteamAPI.initialized && !string.IsNullOrEmpty(pchName);
        }

        public static bool ClearAchievement(string pchName)
        {
            if (!SteamAPI.initialized || string.IsNullOrEmpty(pchName)) return false;
            unlocked.Remove(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamAPI.initialized) return false;
            storeCount++;
            return true;
        }

        /// <summary>Test helper: how many times stats were stored.</summary>
        public static int StoredCount => storeCount;
    }
}
