/*
 * Keeps the upgrade groups of every worker type in a scene singleton. Start loads their unlocked
 * state through UpgradeSaveManager, and every unlock saves all groups again. GetUpgradesForWorker
 * returns the matching group's own list, or a new empty list when no group matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeManager : MonoBehaviour
{
    public static UpgradeManager Instance;

    public List<WorkerUpgradesSO> allWorkerUpgrades;

    private void Start()
    {
        UpgradeSaveManager.Instance.LoadUpgrades(allWorkerUpgrades);
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogError("WTF");
            Destroy(gameObject);
        }
    }

    public void UnlockUpgrade(UpgradeSO upgrade)
    {
        upgrade.isUnlocked = true;
        UpgradeSaveManager.Instance.SaveUpgrades(allWorkerUpgrades);
        Debug.Log("Unlocked upgrade:" + upgrade.upgradeName);
    }

    public List<UpgradeSO> GetUpgradesForWorker(CollectorBase.WorkerType type)
    {
        WorkerUpgradesSO group = allWorkerUpgrades.Find(w => w.workerType == type);
        return group != null ? group.upgrades : new List<UpgradeSO>();
    }
}
