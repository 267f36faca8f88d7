/*
 * Keeps one AchievementsManager alive across scene loads and uses it to unlock or clear Steam
 * achievements by their API name. Both public methods stop early when SteamManager reports that
 * Steam is not initialized. Unlocking reads the current state first, so an achievement that is
 * already unlocked is left alone. Each change is followed by StoreStats so that it is sent on to
 * Steam.
 */
using UnityEngine;
using Steamworks;

public class AchievementsManager : MonoBehaviour
{
    private void Awake()
    {
        // The first instance claims the static slot and survives scene changes; any later copy
        // destroys its own GameObject and returns.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }
    public static AchievementsManager Instance { get; private set; }


    public void UnlockSteamAchievement(string achievementId)
    {
        if (!SteamManager.Initialized)
        {
            Debug.LogWarning("Steam is not initialized. Cannot unlock achievement.");
            return;
        }

        bool isCompleted;
        // GetAchievement returns false when Steam does not know the name, which leads to the error
        // branch; isCompleted is only meaningful when the call returns true.
        if (SteamUserStats.GetAchievement(achievementId, out isCompleted))
        {
            if (isCompleted)
            {
                Debug.Log($"Achievement '{achievementId}' is already unlocked.");
                return;
            }

            SteamUserStats.SetAchievement(achievementId);
            // SetAchievement changes only the local state; StoreStats uploads it.
            SteamUserStats.StoreStats();
            Debug.Log($"Achievement '{achievementId}' unlocked successfully!");
        }
        else
        {
            // If this triggers, the API Name 'achievementId' is wrong.
            Debug.LogError($"Failed to fetch status for achievement '{achievementId}'. Check your API Name.");
        }
    }

    /// <summary>
    /// Resets an achievement so it can be re-earned. Use this for testing.
    /// </summary>
    public void ResetAchievement(string achievementId)
    {
        // Unlike unlocking, this returns without logging a warning.
        if (!SteamManager.Initialized) return;

        SteamUserStats.ClearAchievement(achievementId);
        SteamUserStats.StoreStats();
        Debug.Log($"Achievement '{achievementId}' reset.");
    }
}
