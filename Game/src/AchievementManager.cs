/*
 * Keeps one persistent manager that unlocks entries of a shared ScriptableObject list by id,
 * raises OnGetAchievemont on each new unlock and saves the unlocked ids as JSON under the
 * persistent data path. Awake sets the save path and loads the file before any trigger runs, so
 * TriggerAchievement, ResetAchievements and explosiveKill all write back to the same file. Loading
 * only sets the unlocked flags of entries already in the list. A separate path reports an id to
 * Steam when the Steam API initializes.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class AchievementManager : MonoBehaviour
{
    public static AchievementManager Instance;
    /// <summary>
    /// Compared with &gt;= in explosiveKill: with 3, a blast that kills 3 or more enemies unlocks
    /// the achievement.
    /// </summary>
    public int numberEnemyKillInExplosive = 3;
    
    [Header("All Achievements (ScriptableObject)")]
    public AchievementObject achievementList;
    private string savePath;
    public UnityEvent OnGetAchievemont;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        // The path is set and the file loaded for every instance that wakes, so the shared asset's
        // flags are refreshed from disk each time.
        savePath = Path.Combine(Application.persistentDataPath, "achievements.json");
        LoadAchievements();
    }


    public void TriggerAchievement(string id)
    {
       var achievement = findAchievement(id);
        if(achievement == null)
        {
            print("schievement not found");
            return;
        }

        // Already unlocked ids return here, so the event fires and the file is written only on the
        // first unlock.
        if (achievement.unlocked) return;

        achievement.unlocked = true;
        Debug.Log("Achievement Unlocked" + achievement.title);
        OnGetAchievemont?.Invoke();

        SaveAchievements();
    }

    /// <summary>
    /// JsonUtility cannot serialize a bare list at top level, so the ids are wrapped in this
    /// serializable class.
    /// </summary>
    [System.Serializable]
    private class AchievementSaveData
    {
        public System.Collections.Generic.List<string> unlockedIDs = new System.Collections.Generic.List<string>();
    }

    public void SaveAchievements()
    {
        AchievementSaveData data = new AchievementSaveData();

        foreach (AchievementData ach in achievementList.achievementList)
        {
            if (ach.unlocked)
            {
                data.unlockedIDs.Add(ach.id);
            }
        }

        string json = JsonUtility.ToJson(data, true);
        File.WriteAllText(savePath, json);
        print("Achievement Saved");
    }

    public void LoadAchievements()
    {
        // With no file yet, the flags stay as they are stored in the asset.
        if (!File.Exists(savePath)) return;

        string json = File.ReadAllText(savePath);
        AchievementSaveData data = JsonUtility.FromJson<AchievementSaveData>(json);

        foreach (AchievementData ach in achievementList.achievementList)
        {
            // This assigns rather than adds, so entries missing from the file are locked again;
            // ids in the file with no matching entry are ignored.
            ach.unlocked = data.unlockedIDs.Contains(ach.id);
        }
    }


    public void ResetAchievements()
    {
        foreach (var ach in achievementList.achievementList)
        {
            ach.unlocked = false;
        }

        SaveAchievements();
        print("All Achievements Reset!");
    }

    /// <summary>
    /// Linear search by exact id: the first matching entry wins, and null is returned when none
    /// matches.
    /// </summary>
    private AchievementData findAchievement(string id)
    {
        foreach (var ach in achievementList.achievementList)
        {
            if (ach.id == id)
                return ach;
        }

        return null;
    }

    public void explosiveKill(int numberKill)
    {
        if (numberKill >= numberEnemyKillInExplosive)
        {
            TriggerAchievement("The Big Boom");
            UnlockSteamAchievement("NEW_ACHIEVEMENT_1_4");
        }
    }

    public void UnlockSteamAchievement(string id)
    {
        // Init runs on every call; if it fails, nothing is sent and the local unlock is
        // unaffected.
        if (Steamworks.SteamAPI.Init())
        {
            Steamworks.SteamUserStats.SetAchievement(id);
            Steamworks.SteamUserStats.StoreStats();
            Debug.Log("Achievement Unlocked: " + id);
        }
    }
}
