/*
 * Stores which worker upgrades are unlocked in a JSON file in the persistent data folder.
 * SaveUpgrades copies every upgrade asset into serializable records grouped by worker type and
 * overwrites the file. LoadUpgrades reads the file back and copies only isUnlocked onto matching
 * assets. Awake must run before either call, since it sets the singleton and the save path.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UpgradeSaveManager : MonoBehaviour
{
    public static UpgradeSaveManager Instance;
    private string savePath;

    private void Awake()
    {
        // A second instance destroys itself and leaves the first one as Instance.
        if (Instance == null)
        {
            Instance = this;
            savePath = Application.persistentDataPath + "/upgrades.json";
            return;
        }
        Debug.LogError("WTF");
        Destroy(gameObject);
    }

    public void SaveUpgrades(List<WorkerUpgradesSO> allWorkerUpgrades)
    {
        UpgradeSaveData saveData = new UpgradeSaveData
        {
            allWorkersUpgrades = new List<WorkerUpgradeData>()
        };

        foreach (WorkerUpgradesSO worker in allWorkerUpgrades)
        {
            WorkerUpgradeData workerData = new WorkerUpgradeData
            {
                workerType = worker.workerType,
                upgrades = new List<Upgrade>()
            };

            foreach (UpgradeSO upgrade in worker.upgrades)
            {
                workerData.upgrades.Add(new Upgrade
                {
                    upgradeId = upgrade.upgradeId,
                    name = upgrade.upgradeName,
                    cost = upgrade.cost,
                    description = upgrade.description,
                    isUnlocked = upgrade.isUnlocked
                });
            }

            saveData.allWorkersUpgrades.Add(workerData);
        }

        // The output is pretty-printed, and each save replaces the whole file.
        string json = JsonUtility.ToJson(saveData, true);
        File.WriteAllText(savePath, json);
        Debug.Log("Upgrades saved to: " + savePath);
    }

    public void LoadUpgrades(List<WorkerUpgradesSO> allWorkerUpgrades)
    {
        // Without a save file, the assets keep their current unlocked flags.
        if (!File.Exists(savePath))
        {
            return;
        }

        UpgradeSaveData saveData = JsonUtility.FromJson<UpgradeSaveData>(File.ReadAllText(savePath));

        foreach (WorkerUpgradeData savedWorker in saveData.allWorkersUpgrades)
        {
            // Saved workers are matched by type and upgrades by upgradeId. Entries without a
            // matching asset are skipped, and assets that are missing from the file stay
            // unchanged.
            WorkerUpgradesSO worker = allWorkerUpgrades.Find(w => w.workerType == savedWorker.workerType);
            if (worker == null)
            {
                continue;
            }

            foreach (Upgrade savedUpgrade in savedWorker.upgrades)
            {
                UpgradeSO upgrade = worker.upgrades.Find(u => u.upgradeId == savedUpgrade.upgradeId);
                if (upgrade != null)
                {
                    upgrade.isUnlocked = savedUpgrade.isUnlocked;
                }
            }
        }

        Debug.Log("Upgrades loaded from: " + savePath);
    }
}
