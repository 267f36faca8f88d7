/*
 * Decides which towers the player may build, using a level table asset and a JSON save of towers
 * already unlocked. Awake marks the current level's towers as unlocked and stores a static
 * instance. Start writes level labels, each tower's unlock level and its name from the turret
 * stats. ChickTowerUnloked first checks the save file. Failing that, it accepts towers of the
 * current level and saves them, so they stay unlocked in later levels.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
public class TowerLockSSystem :MonoBehaviour
{
    public int levelIndex;
    public towerUnlockObject unlockList;

    /// <summary>
    /// Set in Awake; a later instance replaces it.
    /// </summary>
    public static TowerLockSSystem instance;
    string path;
    private void Awake()
    {
        instance = this;
        foreach (var tower in unlockList.levelsUnlock[levelIndex].towers)
        {
            tower.towerBase.isUnlocked = true;
        }
    }
    void Start()
    {
        getLevelIndex();
    }
    void getLevelIndex()
    {
        foreach (var level  in unlockList.levelsUnlock)
        { 
            // Labels are 1-based ("Level 1") while unlockInLevel stores the 0-based index.
            level.name = $"Level {unlockList.levelsUnlock.IndexOf(level)+1}";
            foreach (var tower in level.towers) {
                tower.towerBase.unlockInLevel = unlockList.levelsUnlock.IndexOf(level);
                // The saved and checked names come from turretStats, so any name typed into the
                // asset is overwritten at Start.
                tower.towerName = tower.towerBase.turretStats.name;
            }
        }
    }

    /// <summary>
    /// Chick if the tower can build or not 
    /// </summary>
    /// <param name="building"></param>
    public bool ChickTowerUnloked(Building building)
    {
        // The file is read again on every call.
        foreach(var savedTower in LoadData().towers)
        {
            if(savedTower.TowerName == building.TowerName)
            {
                return true;
            }
        }
        return CheckNewTower(building);
    }

    bool CheckNewTower(Building building)
    {
        foreach (var tower in unlockList.levelsUnlock[levelIndex].towers)
        {
            if (tower.towerName == building.TowerName)
            {
                // Each new unlock reloads the file, appends one entry and writes the whole list
                // back.
                var data = LoadData();
                var towerData = new TowerUnlocker();
                towerData.TowerName = building.TowerName;
                towerData.Unlock = true;
                data.towers.Add(towerData);
                SaveData(data);
                return true;
            }
        }
        return false;

    }


    //data

   

    /// <summary>
    /// save tower data
    /// </summary>
    /// <param name="dataList"></param>
    public void SaveData(TowersUnlockList dataList)
    {

        // The save lives in the platform's persistent data folder as towers.json.
        path = Path.Combine(Application.persistentDataPath+"/towers.json");
            string json = JsonUtility.ToJson(dataList, true);
            File.WriteAllText(path, json);
            Debug.Log(" saved  "+path);

    }

    /// <summary>
    /// load tower data
    /// </summary>
    /// <returns></returns>
    public TowersUnlockList LoadData()
    {
        path = Path.Combine(Application.persistentDataPath + "/towers.json");
        if (File.Exists(path))
        {
            string json = File.ReadAllText(path);
            return JsonUtility.FromJson<TowersUnlockList>(json);
        }
        else
        {
            // With no file yet, an empty list is returned, so only the current level's towers pass
            // the check.
            return new TowersUnlockList();
        }
    }
}
/// <summary>
/// The root object written to and read from towers.json.
/// </summary>
public class TowersUnlockList
{
    public List<TowerUnlocker> towers = new List<TowerUnlocker> { };
}
[System.Serializable]
public class TowerUnlocker
{
    public string TowerName;
    public bool Unlock;
}
