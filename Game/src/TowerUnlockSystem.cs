using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TowerUnlockSystem : MonoBehaviour
{
    public static TowerUnlockSystem instance;

    [Header("Configuration")]
    [SerializeField] public towerUnlockObject globalUnlockConfig;

    [Header("Default Unlocks")]

    private List<string> starterTowers =new List<string>()
        { 
            "junkTower",            
            "canonTower",        
            "guardDwarfTower"        
        };

    // The actual data
    private PlayerSaveData currentSaveData;
    private string savePath;

    /// <summary>
    /// Duplicates destroy themselves yet still continue to set the path and load below.
    /// </summary>
    private void Awake()
    {
        // Singleton Pattern
        if (instance == null) { instance = this; }
        else { Destroy(gameObject); }

        // Define where to save the file
        // Application.persistentDataPath works on Mac, Windows, Android, and iOS
        savePath = Path.Combine(Application.persistentDataPath, "player_progress.json");

        LoadGame(); // Load data immediately on startup
    }

    /// <summary>
    /// The function your UI Buttons will use
    /// </summary>
    public bool IsTowerUnlocked(string towerName)
    {
        // Null only before Awake has loaded data; every tower reads as locked then.
        if (currentSaveData == null) return false;

        return currentSaveData.unlockedTowerNames.Contains(towerName);
    }

    /// <summary>
    /// Call this when the player beats a level!
    /// </summary>
    /// <param name="levelIndex">The level number (0-indexed)</param>
    public void UnlockTowersForLevel(int levelIndex)
    {
        // Index is zero-based; an out-of-range value changes nothing.
        if (levelIndex < 0 || levelIndex >= globalUnlockConfig.levelsUnlock.Count)
        {
            Debug.LogError("Level Index out of range!");
            return;
        }

        // 1. Get the Unlock Config for this level
        towerUnlock unlockConfig = globalUnlockConfig.levelsUnlock[levelIndex];

        bool newUnlockMade = false;

        // 2. Loop through towers in that level
        foreach (var t in unlockConfig.towers)
        {
            string towerName = t.towerName;

            // 3. Check if we already have it
            if (!currentSaveData.unlockedTowerNames.Contains(towerName))
            {
                currentSaveData.unlockedTowerNames.Add(towerName);
                Debug.Log($"<color=green>UNLOCKED NEW TOWER:</color> {towerName}");
                newUnlockMade = true;
            }
        }      
        
        // 4. Save to disk if something changed
        if (newUnlockMade)
        {
            SaveGame();
        }
    }

    // --- JSON HELPERS ---

    private void SaveGame()
    {
        string json = JsonUtility.ToJson(currentSaveData, true); // 'true' makes it pretty
        File.WriteAllText(savePath, json);
        Debug.Log("Game Saved to: " + savePath);
    }

    private void LoadGame()
    {
        if (File.Exists(savePath))
        {
            try
            {
                string json = File.ReadAllText(savePath);
                // Malformed JSON throws and falls back to defaults, which overwrites the file on
                // disk.
                currentSaveData = JsonUtility.FromJson<PlayerSaveData>(json);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Save file corrupted, creating new. Error: " + e.Message);
                CreateDefaultSave();
            }
        }
        else
        {
            CreateDefaultSave();
        }
    }

    /// <summary>
    /// Saves immediately, so a missing or unreadable file is replaced with the starter set.
    /// </summary>
    private void CreateDefaultSave()
    {
        currentSaveData = new PlayerSaveData();

        // Add the starter towers so the player isn't empty handed
        foreach (var towerName in starterTowers)
        {
            if (!currentSaveData.unlockedTowerNames.Contains(towerName))
            {
                currentSaveData.unlockedTowerNames.Add(towerName);
            }
        }

        SaveGame();
    }
}
